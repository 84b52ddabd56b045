/*
 * Cycles a TextMeshPro label through the localized loading word followed by zero to three dots,
 * changing frames every frameTime seconds while the label is shown. Init builds the four frames
 * and the shared wait object only once, so ShowLoading still works if it runs before Awake.
 * HideLoading stops the animation and hides the label.
 */
using System.Collections;

using TMPro;

using UnityEngine;

public class AnimationLoadingText : MonoBehaviour
{
    /// <summary>
    /// Seconds each frame stays on screen. Init reads this value only once, so changing it later
    /// has no effect on the cached wait.
    /// </summary>
    [SerializeField, Range(0.1f, 3f)] private float frameTime = 0.3f;

    [SerializeField] private TextMeshProUGUI loadText;

    private string[] loadingArray;
    private WaitForSeconds waitForSeconds;
    private bool init;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!init)
        {
            init = true;
            // This single WaitForSeconds is reused for every frame instead of creating a new one
            // on each yield.
            waitForSeconds = new WaitForSeconds(frameTime);

            string loadingValue = LocalizationProvider.GetString(StringKey.LOADING);
            loadingArray = new string[4];
            loadingArray[0] = $"{loadingValue}";
            loadingArray[1] = $"{loadingValue}.";
            loadingArray[2] = $"{loadingValue}..";
            loadingArray[3] = $"{loadingValue}...";
        }
    }

    public void ShowLoading()
    {
        Init();

        loadText.gameObject.SetActive(true);
        // Each call starts another coroutine and does not stop an earlier one; only HideLoading
        // ends them.
        StartCoroutine(LoadTextAnimation());
    }

    public void HideLoading()
    {
        // Stops every coroutine on this component, including all animations started by repeated
        // ShowLoading calls.
        StopAllCoroutines();
        loadText.gameObject.SetActive(false);
    }

    private IEnumerator LoadTextAnimation()
    {
        int index = 0;

        while (true)
        {
            if (loadText != null)
            {
                loadText.text = loadingArray[index];
            }

            // The index wraps 0, 1, 2, 3, then back to 0.
            index++;
            if (index >= loadingArray.Length)
            {
                index = 0;
            }

            yield return waitForSeconds;
        }
    }
}
