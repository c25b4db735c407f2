/*
 * Turns a sprite gray by swapping its material. While IsGray is set, material returns a
 * gray-shader material built from the atlas texture, shared through a static cache by every gray
 * sprite on that atlas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
	public class UIGraySprite : UISprite
	{
        [HideInInspector]
        [SerializeField]
        private bool mIsGray = true;

        public bool IsGray
        {
            get { return mIsGray; }
            set
            {
                if (mIsGray != value)
                {
                    mIsGray = value;
                    // Removing the widget from its panel makes it get redrawn with the material
                    // that matches the new state.
                    RemoveFromPanel();
                }
            }
        }

        static readonly Dictionary<UIAtlas, Material> grayMatCache = new Dictionary<UIAtlas, Material>();

        public override Material material
        {
            get
            {
                if (!mIsGray)
                    return base.material;

                UIAtlas atlas_ = atlas;
                if (atlas_ == null)
                    return null;

                Material mat = null;
                grayMatCache.TryGetValue(atlas_, out mat);
                // Also true when a cached material has been destroyed, so a fresh one replaces it.
                if (mat == null)
                {
                    mat = new Material(Shader.Find("Unlit/Transparent Grey (AlphaClip)"));
                    mat.mainTexture = atlas_.texture;

                    grayMatCache[atlas_] = mat;
                }
                return mat;
            }
        }
	}
}
