/*
 * A map object drawn with its own copy of a material whose shader selects an atlas cell through a
 * vector property. Awake clones the serialized material onto the renderer and reads the material's
 * current vector into imageSettings. It then replaces that vector's z and w with the rounded-up
 * imageId and writes it back. Subclasses later change z and w and call UpdateImagePosition. This
 * Awake does its own reparenting and depth setup instead of calling the base Awake.
 */
using UnityEngine;

public class BaseMeshFieldComponent : BaseFieldComponent
{
    [SerializeField] protected Vector2 logicalSize = new Vector2(1f, 1f);
    [SerializeField] protected Vector2 imageId = new Vector2(0f, 0f);
    [SerializeField] protected Transform MaterialHolder;
    [SerializeField] protected Material cachedMaterial;

    private int IMAGE_ID_KEY;
    private int TEXTURE_KEY;

    protected Vector4 imageSettings;
    protected Material material;

    public Vector2 LogicalSize
    {
        get { return logicalSize; }
    }

    /// <summary>
    /// Editor Reset hook: defaults the holder to this transform and takes its renderer's material
    /// as the template.
    /// </summary>
    protected virtual void Reset()
    {
        MaterialHolder = transform;
        cachedMaterial = MaterialHolder.GetComponent<MeshRenderer>().material;
    }

    protected override void Awake()
    {
        cachedTr = transform;

        if (cachedMaterial != null)
        {
            // Each object gets its own material instance, so later SetVector calls do not change
            // other objects built from the same template.
            MaterialHolder.GetComponent<MeshRenderer>().material = Instantiate(cachedMaterial);
            // sharedMaterial now returns the clone that was just assigned.
            material = MaterialHolder.GetComponent<MeshRenderer>().sharedMaterial;
            CacheMaterial();

            // Ceil turns fractional inspector values up to whole cell indices, so 1.2 becomes 2.
            imageSettings.z = Mathf.Ceil(imageId.x);
            imageSettings.w = Mathf.Ceil(imageId.y);
        }

        // This runs even without a template; UpdateImagePosition then returns early because
        // material is null.
        UpdateImagePosition(imageSettings);

        transform.SetParent(GameManager.Instance.MapsObjectsHolder);
        // Depth follows local y, matching the base Awake, which this override does not call.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y);
    }

    private void CacheMaterial()
    {
        IMAGE_ID_KEY = Shader.PropertyToID("_BodySize");
        TEXTURE_KEY = Shader.PropertyToID("_BodyTex");
        // Starts from the vector already set on the material, so its x and y carry over.
        imageSettings = material.GetVector(IMAGE_ID_KEY);
    }

    /// <summary>
    /// Needs the material created in Awake; with no template, material is null here.
    /// </summary>
    public virtual void Init(Sprite _atlas, Vector4 _imageSettings)
    {
        material.SetVector(IMAGE_ID_KEY, _imageSettings);
        material.SetTexture(TEXTURE_KEY, _atlas.texture);
    }

    public virtual void UpdateImagePosition(Vector4 _imageSettings)
    {
        if (material == null)
            return;

        material.SetVector(IMAGE_ID_KEY, _imageSettings);
    }

}
