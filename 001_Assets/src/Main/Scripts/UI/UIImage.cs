/*
 * Draws a textured quad widget whose texture is loaded by path through LoadMgr and shared among
 * instances. SetImagePath updates a static per-path reference count and calls SetPath. SetPath
 * picks or creates a shared material, keyed by path and grey flag or by path and mask. If that
 * material already holds a texture it is used at once; otherwise a load is queued. OnTextureLoaded
 * stores the texture in an 80-entry LRU and assigns it to the material, and an evicted path's
 * texture is destroyed and released only when no instance still references it.
 */
using UnityEngine;
using Assets.Scripts.Load;
using static Assets.Scripts.Public.Utils;
using System.Collections.Generic;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Simple sprite class.
    /// </summary>
    public class UIImage : UIWidget
    {
        /// <summary>
        /// Materials without a mask, shared by every UIImage and keyed by path plus grey flag, so a
        /// picture shown both normal and grey uses two materials.
        /// </summary>
        static readonly Dictionary<KeyValuePair<string,bool>, Material> cachedMaterials = new Dictionary<KeyValuePair<string,bool>, Material>();

        /// <summary>
        /// Mask to be used for this icon.
        /// </summary>
        public Texture mask;
        /// <summary>
        /// Loaded textures keyed by path, holding at most 80; eviction goes through
        /// OnRemoveCacheEntry.
        /// </summary>
        static readonly LRU<string, Texture2D> picCache = new LRU<string, Texture2D>(80);
        /// <summary>
        /// Masked materials keyed by path, a bar and the mask's instance ID, so each distinct mask
        /// texture gets its own material per picture.
        /// </summary>
        static readonly Dictionary<string, Material> maskCachedMaterials = new Dictionary<string, Material>();
        string mPath = string.Empty;

        /// <summary>
        /// Number of UIImage instances currently set to each path; paths with no holders are
        /// removed rather than kept at zero.
        /// </summary>
        static readonly Dictionary<string, int> referenced = new Dictionary<string, int>();

        bool mGrey;
        Material mMat;

        /// <summary>
        /// Eviction hook of the texture cache: returns false without destroying anything while any
        /// instance still references the path, otherwise destroys the texture, releases the path in
        /// LoadMgr and returns true.
        /// </summary>
        static bool OnRemoveCacheEntry(string path, Texture2D texture)
        {
            if (CheckRef(path))
                return false;
            Main.DestroyImmediate1(texture, true);
            Singleton<LoadMgr>.Instance.ReleaseResource(path);
            return true;
        }
        #region
        /// <summary>
        /// Empty or null paths are never counted, so clearing an image needs no matching entry.
        /// </summary>
        static void AddRef(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                int referenceCount = 0;
                if (referenced.TryGetValue(path, out referenceCount))
                {
                    referenced[path] = referenceCount + 1;
                }
                else
                {
                    referenced.Add(path, 1);
                }
            }
        }

        /// <summary>
        /// Decrements the count and drops the key when it reaches zero; a path with no entry is
        /// logged as an error and left alone.
        /// </summary>
        static void ReduceRef(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                int referenceCount = 0;
                if (!referenced.TryGetValue(path, out referenceCount))
                {
                    Debug.LogError("[UIImage]reduce ref not exist:path=" + path);
                    return;
                }
                referenceCount--;
                if (referenceCount <= 0)
                {
                    referenced.Remove(path);
                }
                else
                {
                    referenced[path] = referenceCount;
                }
            }
        }

        /// <summary>
        /// A path absent from the table reads as count zero, so it counts as unreferenced.
        /// </summary>
        static bool CheckRef(string path)
        {
            int referenceCount = 0;
            referenced.TryGetValue(path, out referenceCount);
            return referenceCount > 0;
        }
 
        #endregion
        /// <summary>
        /// Hooks eviction once for all instances, before any texture can be cached.
        /// </summary>
        static UIImage()
        {
            picCache.onRemoveEntry = OnRemoveCacheEntry;
        }

        public string Path
        {
            get { return mPath; }
        }

        /// <summary>
        /// Material used by the renderer.
        /// </summary>

        public override Material material { get { return mMat; } }

        /// <summary>
        /// Drawing dimensions of the widget, based on the size of the texture.
        /// </summary>
        public override Vector4 drawingDimensions
        {
            get
            {
                Texture tex = mainTexture;
                // Casting to object compares the raw reference rather than using Unity's
                // overloaded equality. With no texture the widget size itself is used.
                var uv = ((object)tex == null) ? new Rect(0f, 0f, mWidth, mHeight) : new Rect(0f, 0f, tex.width, tex.height);

                Vector2 pivotOffset = this.pivotOffset;

                // Ensure that half of the pixel is left empty for proper interpolation.
                int sizeX = Mathf.RoundToInt(uv.width);
                int sizeY = Mathf.RoundToInt(uv.height);
                // Odd pixel sizes are rounded up to even for the divisor: a 101-pixel texture
                // gives 101/102, about 0.990, so the quad stops just short of the full widget
                // edge; even sizes give exactly 1.
                float sizeX2 = ((sizeX & 1) != 0) ? sizeX + 1 : sizeX;
                float sizeY2 = ((sizeY & 1) != 0) ? sizeY + 1 : sizeY;
                Vector4 v = new Vector4(0f, 0f, sizeX / sizeX2, sizeY / sizeY2);

                // Shift the 0..1 rectangle by the pivot, then scale to widget size: with pivot
                // offset (0.5, 0.5), width 100 and that 101-pixel texture, x becomes -50 and z
                // about 49.02.
                v.x -= pivotOffset.x;
                v.y -= pivotOffset.y;

                v.z -= pivotOffset.x;
                v.w -= pivotOffset.y;

                v.x *= mWidth;
                v.y *= mHeight;
                v.z *= mWidth;
                v.w *= mHeight;
                return v;
            }
        }

        /// <summary>
        /// Emits one quad in the order bottom-left, top-left, top-right, bottom-right, with UVs
        /// covering the whole texture and the same colour on all four corners.
        /// </summary>
        public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
        {
            Color c = color;
            // Widget alpha is multiplied by the panel alpha, so a panel at 0.5 halves the alpha of
            // every image in it.
            c.a *= panel.alpha;
            Color32 col = c;
            Vector4 v = drawingDimensions;

            verts.Add(new Vector3(v.x, v.y));
            verts.Add(new Vector3(v.x, v.w));
            verts.Add(new Vector3(v.z, v.w));
            verts.Add(new Vector3(v.z, v.y));

            uvs.Add(new Vector2(0f, 0f));
            uvs.Add(new Vector2(0f, 1f));
            uvs.Add(new Vector2(1f, 1f));
            uvs.Add(new Vector2(1f, 0f));

            cols.Add(col);
            cols.Add(col);
            cols.Add(col);
            cols.Add(col);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // A non-unit local scale is turned into widget size and the scale reset to 1: scale
            // (200, 50, 1) becomes width 200, height 50. The int cast truncates fractions.
            var scale = transform.localScale;
            if (scale.x != 1 || scale.y != 1)
            {
                width = (int)scale.x;
                height = (int)scale.y;
                scale.x = 1;
                scale.y = 1;
                transform.localScale = scale;
            }
        }

        void OnDestroy()
        {
            // Clearing the path drops this instance's reference so the cached texture can later be
            // evicted.
            SetImagePath(string.Empty, false);
        }

        /// <summary>
        /// Notification triggered when the image changes.
        /// </summary>

        void NotifyChanged()
        {
            // Every material change, whether to a new material or to null, passes through here.
            RemoveFromPanel();
        }
        /// <summary>
        /// Loader callback. The texture is cached even if this instance has since switched paths;
        /// the material is only updated while mPath still matches. The context carries the grey
        /// flag set in SetPath, used to rebuild the same material key.
        /// </summary>
        void OnTextureLoaded(string strPath, object ab, object context)
        {
            Texture2D tex;
            if(!picCache.TryGetValue(strPath, out tex))
            {
                tex = (ab as AssetBundle).mainAsset as Texture2D;
                picCache.Set(strPath, tex);
            }

            if (mPath == strPath)
            {
                Material mat;
                if (mask == null)
                {
                    var key = new KeyValuePair<string, bool>(strPath, (bool)context);
                    cachedMaterials.TryGetValue(key, out mat);
                }
                else
                {
                    maskCachedMaterials.TryGetValue(strPath + "|" + mask.GetInstanceID(), out mat);
                }
                // Setting the texture on the shared material also updates every other instance
                // using that material.
                mat.mainTexture = tex;
                mMat = mat;
                NotifyChanged();
            }
        }

        void OnTextureLoadError(string strPath, string strError, object context)
        {           
            UnityEngine.Debug.LogError("[UIImage]load image " + mPath + " failed.");
        }

        /// <summary>
        /// Set the image path and whether it is drawn grey.
        /// </summary>
        public void SetImagePath(string path, bool grey)
        {
            // Nothing happens when both path and grey flag are unchanged. The old path is released
            // before the new one is counted; for an unchanged path with a new grey flag the count
            // goes down and back up to the same value.
            if (path != mPath || mGrey != grey)
            {
                mGrey = grey;
                ReduceRef(mPath);
                mPath = path;
                AddRef(mPath);
                SetPath(path);
            }
        }

        /// <summary>
        /// Resolves the material for the current path and mask, creating and caching it on first
        /// use; an empty path clears the material.
        /// </summary>
        void SetPath(string path)
        {            
            Material mat;
            if(!string.IsNullOrEmpty(path))
            {
                if (mask == null)
                {
                    var key = new KeyValuePair<string, bool>(path, mGrey);
                    if (!cachedMaterials.TryGetValue(key, out mat))
                    {
                        if (!mGrey)
                        {
                            mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                        }
                        else
                        {
                            mat = new Material(Shader.Find("Unlit/Transparent Grey"));
                        }
                        cachedMaterials.Add(key, mat);
                    }
                }
                else
                {
                    var maskKey = path + "|" + mask.GetInstanceID();
                    if(!maskCachedMaterials.TryGetValue(maskKey, out mat))
                    {
                        mat = new Material(Shader.Find("mask shader"));
                        mat.SetTexture("_Mask", mask);
                        maskCachedMaterials.Add(maskKey, mat);
                    }
                }

                Texture2D tex;
                picCache.TryGetValue(path, out tex);

                // A material that already holds a texture was loaded before, so it is used at once
                // with no load request; otherwise a LoadTask is queued and OnTextureLoaded
                // finishes the job.
                if (mat.mainTexture != null)
                {
                    mMat = mat;
                    NotifyChanged();
                }
                else
                {
                    var task = new LoadTask();
                    task.resource = path;
                    task.onLoaded = OnTextureLoaded;
                    task.onError = OnTextureLoadError;
                    task.context = mGrey;
                    Singleton<LoadMgr>.Instance.Load(task);
                }
            }
            else
            {
                mMat = null;
                NotifyChanged();
            }
        }
    }
}
