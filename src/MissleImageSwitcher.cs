/*
 * Animates a UI Image by overriding its sprite. On each enable it first plays initialImages at 0.1
 * s per frame, then loops through images, waiting a random time between delay.x and delay.y
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MissleImageSwitcher : MonoBehaviour
{
    [SerializeField]
    private Image imageToUpdate;

    [SerializeField]
    private Sprite[] initialImages;

    [SerializeField]
    private Sprite[] images;

    [SerializeField]
    private Vector2 delay;

    private void OnEnable()
    {
        StartCoroutine(ImageChanger());
    }

    private IEnumerator ImageChanger()
    {
        foreach (Sprite sprite in initialImages)
        {
            imageToUpdate.overrideSprite = sprite;

            yield return new WaitForSeconds(0.1f);
        }

        int index = 0;

        while (gameObject.activeInHierarchy)
        {
            imageToUpdate.overrideSprite = images[index];

            index++;

            // Wraps back to the start; with three sprites the order runs 0, 1, 2, 0.
            if (index >= images.Length)
            {
                index = 0;
            }

            yield return new WaitForSeconds(Random.Range(delay.x, delay.y));
        }
    }
}
