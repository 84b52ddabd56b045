using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys UI images out (disabled look) and restores them, by swapping the Image material.
/// </summary>
public static class UIMaterialController
{
    private static Material grayscaleMaterial;

    /// <summary>
    /// Made once, on first use.
    /// </summary>
    public static Material GrayscaleMaterial
    {
        get
        {
            if (grayscaleMaterial == null)
            {
                grayscaleMaterial = new Material(Shader.Find("UI/Grayscale"));
            }
            return grayscaleMaterial;
        }
    }

    /// <summary>
    /// _normal true restores the default material, false greys out; the images of the children
    /// change too when _includeChildren is set. Text keeps its font material.
    /// </summary>
    public static void SetGrayscaleMaterial(bool _normal, GameObject _target, bool _includeChildren)
    {
        Material material = _normal ? null : GrayscaleMaterial;
        if (_includeChildren)
        {
            Image[] images = _target.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < images.Length; i++)
            {
                images[i].material = material;
            }
        }
        else
        {
            Image image = _target.GetComponent<Image>();
            if (image != null)
            {
                image.material = material;
            }
        }
    }

    public static void SetGrayscaleMaterial(GameObject _target)
    {
        SetGrayscaleMaterial(false, _target, true);
    }

    public static void SetNoneMaterial(GameObject _target)
    {
        SetGrayscaleMaterial(true, _target, true);
    }
}
