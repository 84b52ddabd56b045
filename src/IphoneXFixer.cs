/*
 * On Start, and after each orientation change that UIRoot announces, insets screenControllerRect's
 * anchors when the screen's long-to-short side ratio is within 0.01 of 2.165. Other screens are
 * left as they are.
 */
using UnityEngine;

public class IphoneXFixer : MonoBehaviour {

    [SerializeField]
    private RectTransform thisRect;
    [SerializeField]
    private RectTransform screenControllerRect;

    [SerializeField]
    private RectTransform leftBlackZone;
    [SerializeField]
    private RectTransform rightBlackZone;

    private float screenAspectRatio = 2.165f;

    // Use this for initialization
    void Start() {
        UIRoot.OnPostChangeOrientation += OnChangeOrientation;
        OnChangeOrientation(Orientation.Landscape);
    }

    /// <summary>
    /// The orientation argument is not read; the branch is chosen from Screen dimensions only.
    /// </summary>
    void OnChangeOrientation(Orientation _newOrientatio)
    {
        if (screenControllerRect == null)
        {
            return;
        }


        // If height over width matches, the screen is in portrait, for example 1000 wide by 2165
        // tall. The rect then loses 5.5% at the bottom and 4.5% at the top.
        if (Mathf.Abs((float)Screen.height / (float)Screen.width - screenAspectRatio) < 0.01f)
        {
            Logger.Log("iphoneX detected");
            screenControllerRect.anchorMin = new Vector2(0, 0.055f);
            screenControllerRect.anchorMax = new Vector2(1, 0.955f);
        }
        else if (Mathf.Abs((float)Screen.width / (float)Screen.height - screenAspectRatio) < 0.01f)
        {
            Logger.Log("iphoneX detected");
            screenControllerRect.anchorMin = new Vector2(0.055f, 0);
            screenControllerRect.anchorMax = new Vector2(0.955f, 1);
        }
    }

}
