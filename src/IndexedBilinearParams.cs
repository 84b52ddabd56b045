using UnityEngine;

/// <summary> 
/// Setup bilinear params to materials of indexed textures (that is, their color is computed)
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class IndexedBilinearParams : MonoBehaviour
{
    void Parameterize()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        // The texture comes from the renderer's property block. renderer.material makes a
        // per-renderer material copy. The size is set once in Awake, so a later sprite change is
        // not picked up.
        renderer.GetPropertyBlock(block);

        Texture tex = block.GetTexture("_MainTex");
        renderer.material.SetFloat("_Width", tex.width);
        renderer.material.SetFloat("_Height", tex.height);
    }

    void Awake()
    {
        Parameterize();
    }
}
