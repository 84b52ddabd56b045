/*
 * Endlessly swaps the Image's sprite, waiting a random time between delay.x and delay.y seconds
 * before each random pick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;
public class ImageSwitcher : MonoBehaviour
{
    [SerializeField]
    private UI.Image imageToUpdate;
    [SerializeField]
    private Sprite[] images;
    [SerializeField]
    private Vector2 delay;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(ImageChanger());
    }

    IEnumerator ImageChanger()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(delay.x, delay.y));
            // Integer Random.Range excludes its upper bound, so the index stays within images.
            imageToUpdate.overrideSprite = images[Random.Range(0, images.Length)];
        }
    }
}
