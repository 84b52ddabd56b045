/*
 * On start, shows the category header background only when the featured block is active.
 */
using UnityEngine;

public class ShopHeaderVisibilityController : MonoBehaviour
{
    [SerializeField]
    private ShopCategoryBlockView shopCategoryBlockView = null;

    [SerializeField]
    private GameObject featuredBlock = null;

    private void Start()
    {
        // Without a featured block assigned, the category keeps its serialized header setting.
        if (featuredBlock != null)
        {
            shopCategoryBlockView.UpdateHeaderVisibility(featuredBlock.activeSelf);
        }
    }
}
