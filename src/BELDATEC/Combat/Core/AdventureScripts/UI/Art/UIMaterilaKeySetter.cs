/*
 * The same atlas-driven material control for a UI Image. Awake clones the Image's material so this
 * component owns a private copy, and uses _Transparency in place of _FlatTransparency. Before each
 * texture push and each LateUpdate it re-reads image.materialForRendering, since UI modifiers such
 * as masks can render with a derived material, and writes go to that one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BELDATEC.Combat.Core.AdventureScripts.UI.Art
{
    [RequireComponent(typeof(Image))]
    public class UIMaterilaKeySetter : MaterilaKeySetter
    {
        private Image image;

        /// <summary>
        /// Does not call the base Awake, so every property ID is resolved here.
        /// </summary>
        protected override void Awake()
        {
            ANIMATION_BODY_KEY = Shader.PropertyToID("_BodySize");
            ANIMATION_HEAD_KEY = Shader.PropertyToID("_HeadSize");
            TEXTURE_BODY_KEY = Shader.PropertyToID("_BodyTex");
            TEXTURE_HEAD_KEY = Shader.PropertyToID("_HeadTex");
            ANIMATION_PALETTE_BODY_KEY = Shader.PropertyToID("_Palette");
            ANIMATION_PALETTE_HEAD_KEY = Shader.PropertyToID("_Palette2");
            TRANSPARENCY_KEY = Shader.PropertyToID("_Transparency");
            image = GetComponent<Image>();
            // Without the clone, the writes would change the shared material asset for every Image
            // using it.
            material = Object.Instantiate(image.material);
            image.material = material;

            // The starting vectors are read from the material actually used for rendering, which
            // may differ from the clone assigned above.
            initialBodyAnimation = image.materialForRendering.GetVector(ANIMATION_BODY_KEY);
            initialHeadAnimation = image.materialForRendering.GetVector(ANIMATION_HEAD_KEY);
        }

        protected override void SetTextureAtlases()
        {
            if(image != null)
            {
                material = image.materialForRendering;
            }

            base.SetTextureAtlases();
        }

        protected override void LateUpdate()
        {
            material = image.materialForRendering;

            base.LateUpdate();
        }
    }
}
