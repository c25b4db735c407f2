/*
 * Describes one load for LoadMgr and carries its outcome. Callers set the resource, type, source,
 * weight, caching and callbacks; LoadMgr writes data, error and isDone. Wait starts a coroutine
 * through Utils.StartConroutine that yields each frame until isDone turns true.
 */
using System.Collections;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.Load
{
    /// <summary>
    /// 一个加载请求：由 LoadMgr 加载，完成后回调 onLoaded(resource, data, context) 或 onError
    /// </summary>
    public class LoadTask
    {
        /// <summary>
        /// LoadMgr opens Asset, and any value it does not handle separately, as an asset bundle
        /// file at resource, so data is an AssetBundle.
        /// </summary>
        public enum ResType
        {
            Asset,      // Resources 下的资源（prefab、贴图、音效...）
            Text,       // 文本 → string
            Binary,     // 二进制 → byte[]
            URLText,    // 网址上的文本 → string
            Scene,      // 场景名
        }

        /// <summary>
        /// Only read for Text and Binary; other types ignore it.
        /// </summary>
        public enum LoadFrom
        {
            Inside,     // 包内 Resources
            Outside,    // 可写目录 persistentDataPath
        }

        public delegate void OnLoaded(string path, object data, object context);
        public delegate void OnError(string path, string error, object context);

        public string resource;
        public ResType type = ResType.Asset;
        public LoadFrom loadFrom = LoadFrom.Inside;
        public float percent = 1;       // 在组加载进度中的权重
        public bool cache;              // 结果留在 LoadMgr 的缓存里
        public object context;
        public OnLoaded onLoaded;
        public OnError onError;

        public object data;
        public string error;
        public bool isDone;

        /// <summary>
        /// Pending URL request and start frame, set and cleared by LoadMgr.
        /// </summary>
        internal WWW www;
        internal int beginFrame;

        public Coroutine Wait()
        {
            return Utils.StartConroutine(DoWait());
        }

        private IEnumerator DoWait()
        {
            while (!isDone)
            {
                yield return null;
            }
        }
    }
}
