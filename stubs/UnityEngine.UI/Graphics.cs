// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image,
// RawImage and Text keep their colour, material, sprite, texture and text; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultMaterial;

        [SerializeField] private Color tint = Color.white;
        [SerializeField] private Material assignedMaterial;

        /// <summary>The shared material of graphics that were given none.</summary>
        public static Material defaultGraphicMaterial => defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")));

        public virtual Color color
        {
            get { return tint; }
            set { tint = value; }
        }

        public virtual Material material
        {
            get { return assignedMaterial != null ? assignedMaterial : defaultGraphicMaterial; }
            set { assignedMaterial = value; }
        }

        /// <summary>No masks or mesh modifiers exist here, so it is the material itself.</summary>
        public virtual Material materialForRendering => material;

        public RectTransform rectTransform => (RectTransform)transform;

        [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.")]
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite assignedSprite;
        [SerializeField] private float fill = 1f;
        private Sprite spriteOverride;

        public Sprite sprite
        {
            get { return assignedSprite; }
            set { assignedSprite = value; }
        }

        /// <summary>Shown instead of sprite while set; reads back the sprite shown.</summary>
        public Sprite overrideSprite
        {
            get { return spriteOverride != null ? spriteOverride : assignedSprite; }
            set { spriteOverride = value; }
        }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rect to the shown sprite's pixel size (a sprite pixel per UI unit at
        /// 100 pixels per unit).</summary>
        public virtual void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null)
            {
                return;
            }
            float scale = 100f / shown.pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(shown.rect.width * scale, shown.rect.height * scale);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture image;

        public Texture texture
        {
            get { return image; }
            set { image = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string content = "";

        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }
    }
}
