/*
 * Holds a reel item's display name and reports the item's height. ElementHeight fetches the
 * RectTransform itself when it is read before Awake has cached it.
 */
using UnityEngine;

public class RollItemElementView : MonoBehaviour
{
    private RectTransform           cachedRectTransform;
    private string                  itemName;
    public string ItemName
    {
        get
        {
            return itemName;
        }
        set
        {
            itemName = value;
        }
    }
    public float ElementHeight
    {
        get
        {
            if (cachedRectTransform == null)
            {
                cachedRectTransform = GetComponent<RectTransform>();
            }

            return cachedRectTransform.rect.height;
        }
    }

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }
}
