/*
 * Feeds an atlas-based shader. Awake resolves the shader property IDs and reads the material's
 * starting body and head size vectors, and Start pushes the body, head and palette textures. Every
 * LateUpdate writes Row and Column, rounded up, into the w and z of both vectors and writes
 * Transparency. Other code only needs to change Row, Column or Transparency. SetNewTextures swaps
 * atlases at runtime and keeps the current palettes when null palettes are passed.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.UI.Art
{
    [RequireComponent(typeof(MeshRenderer))]
    public class MaterilaKeySetter : MonoBehaviour
    {
        /// <summary>
        /// Rounded up with Mathf.Ceil before use, so 2.1 selects 3 while 2.0 stays 2.
        /// </summary>
        public float Row;
        public float Column;
        public bool HeadIsOverBody;
        public int width = 8;
        public int height = 4;

        public float Transparency = 1;

        protected Material material;
        protected int TEXTURE_BODY_KEY;
        protected int TEXTURE_HEAD_KEY;
        protected int ANIMATION_HEAD_KEY;
        protected int ANIMATION_BODY_KEY;
        protected int ANIMATION_PALETTE_HEAD_KEY;
        protected int ANIMATION_PALETTE_BODY_KEY;
        protected int TRANSPARENCY_KEY;

        protected Vector4 initialBodyAnimation;
        protected Vector4 initialHeadAnimation;

        [SerializeField]
        protected Texture bodyTexture;
        [SerializeField]
        protected Texture headTexture;
        [SerializeField]
        protected Texture bodyPaletteTexture;
        [SerializeField]
        protected Texture headPaletteTexture;

        [SerializeField]
        protected MeshRenderer meshRenderer;

        protected virtual void Awake()
        {
            ANIMATION_BODY_KEY = Shader.PropertyToID("_BodySize");
            ANIMATION_HEAD_KEY = Shader.PropertyToID("_HeadSize");
            TEXTURE_BODY_KEY = Shader.PropertyToID("_BodyTex");
            TEXTURE_HEAD_KEY = Shader.PropertyToID("_HeadTex");
            ANIMATION_PALETTE_BODY_KEY = Shader.PropertyToID("_Palette");
            ANIMATION_PALETTE_HEAD_KEY = Shader.PropertyToID("_Palette2");
            TRANSPARENCY_KEY = Shader.PropertyToID("_FlatTransparency");
            // Reading MeshRenderer.material gives this renderer its own material instance, so the
            // writes below affect only this object.
            material = GetComponent<MeshRenderer>().material;

            // x and y of these vectors keep the material's values; only z and w are overwritten
            // each frame.
            initialBodyAnimation = material.GetVector(ANIMATION_BODY_KEY);
            initialHeadAnimation = material.GetVector(ANIMATION_HEAD_KEY);
        }

        private void Start()
        {
            SetTextureAtlases();
        }

        protected virtual void SetTextureAtlases()
        {
            if (material != null)
            {
                material.SetTexture(TEXTURE_BODY_KEY, bodyTexture);
                material.SetTexture(TEXTURE_HEAD_KEY, headTexture);
                material.SetTexture(ANIMATION_PALETTE_BODY_KEY, bodyPaletteTexture);
                material.SetTexture(ANIMATION_PALETTE_HEAD_KEY, headPaletteTexture);
            }
        }

        public void SetNewTextures(ActorModel modelToSet)
        {
            // Transparency is stored in the field too, so LateUpdate keeps writing the model's
            // value afterwards.
            SetNewTextures(modelToSet.AnimationAtlasBody, modelToSet.AnimationAtlasHead, modelToSet.AtlasBodyPaletSwap, modelToSet.AtlasHeadPaletSwap);
            Transparency = modelToSet.Transparency;

            if (material != null)
            {
                material.SetFloat(TRANSPARENCY_KEY, Transparency);
            }
        }

        public void SetNewTextures(Sprite animationAtlasBody, Sprite animationAtlasHead, Sprite atlasBodyPaletteSwap, Sprite atlasHeadPaletteSwap)
        {
            // Null sprites become null textures; body and head then clear their atlases, while
            // null palettes leave the current ones in place.
            SetNewTextures(animationAtlasBody != null ? animationAtlasBody.texture : null,
                animationAtlasHead != null ? animationAtlasHead.texture : null,
                atlasBodyPaletteSwap != null ? atlasBodyPaletteSwap.texture : null,
                atlasHeadPaletteSwap != null ? atlasHeadPaletteSwap.texture : null);
        }

        public void SetNewTextures(Texture animationAtlasBody, Texture animationAtlasHead, Texture atlasBodyPaletteSwap, Texture atlasHeadPaletteSwap)
        {
            bodyTexture = animationAtlasBody;
            headTexture = animationAtlasHead;
            if (atlasBodyPaletteSwap != null)
            {
                bodyPaletteTexture = atlasBodyPaletteSwap;
            }
            if (atlasHeadPaletteSwap != null)
            {
                headPaletteTexture = atlasHeadPaletteSwap;
            }

            SetTextureAtlases();
        }

        protected virtual void LateUpdate()
        {
            // LateUpdate runs after Update and animation evaluation, so Row and Column values set
            // by an Animator this frame are the ones written.
            initialBodyAnimation.w = Mathf.Ceil(Row);
            initialBodyAnimation.z = Mathf.Ceil(Column);
            initialHeadAnimation.w = Mathf.Ceil(Row);
            initialHeadAnimation.z = Mathf.Ceil(Column);

            if (material != null)
            {
                material.SetVector(ANIMATION_BODY_KEY, initialBodyAnimation);
                material.SetVector(ANIMATION_HEAD_KEY, initialHeadAnimation);
                material.SetFloat(TRANSPARENCY_KEY, Transparency);
            }
        }

        public void Hide()
        {
            meshRenderer.enabled = false;
        }

        public void Show()
        {
            meshRenderer.enabled = true;
        }
    }
}
