/*
 * Loads resources by type and reports each result through callbacks a couple of frames later. Load
 * fills a task's data right away, from the cache, a file, Resources, an asset bundle or a scene
 * load, or it starts a WWW request, and then queues the task in mLoading. Update finishes queued
 * tasks no sooner than two frames after they start, caches results when asked, and invokes
 * onLoaded or onError. A group is a separate list of tasks that are started together. Update
 * raises OnGroupLoadFinished once every group task is done, and GetGroupLoadProgress weights
 * progress by each task's percent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Scripts.Public;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Load
{
    /// <summary>
    /// 资源加载：单个加载（Load）和组加载（AddGroupLoad + StartGroupLoad，带进度，全部完成后 OnGroupLoadFinished）。
    /// 每帧 Update 检查进行中的任务，完成的在那里回调。
    /// </summary>
    public class LoadMgr : Singleton<LoadMgr>
    {
        /// <summary>
        /// Raised from Update the first time every task of a started group has isDone set;
        /// ClearLoadGroup or StartGroupLoad rearm it.
        /// </summary>
        public event Action OnGroupLoadFinished;

        /// <summary>
        /// Tasks handed to Load that Update has not yet finished; Update removes each entry just
        /// before its callbacks run.
        /// </summary>
        private readonly List<LoadTask> mLoading = new List<LoadTask>();
        /// <summary>
        /// Tasks registered with AddGroupLoad; they only start when StartGroupLoad passes each one
        /// to Load.
        /// </summary>
        private readonly List<LoadTask> mGroup = new List<LoadTask>();
        /// <summary>
        /// Share of the overall bar for each loading stage, pushed in order; only the last entry is
        /// scaled by the current group's progress.
        /// </summary>
        private readonly List<float> mTaskPercents = new List<float>();
        /// <summary>
        /// Finished results keyed by resource string, filled only for tasks with cache set; a hit
        /// lets Load skip Begin entirely.
        /// </summary>
        private readonly Dictionary<string, object> mCache = new Dictionary<string, object>();
        /// <summary>
        /// mGroupStarted makes Update check the group at all; mGroupFinished stops
        /// OnGroupLoadFinished from firing again.
        /// </summary>
        private bool mGroupStarted;
        private bool mGroupFinished;

        public void Init()
        {
        }

        public void Release()
        {
            mLoading.Clear();
            ClearLoadGroup();
            mCache.Clear();
        }

        /// <summary>
        /// Resets the result fields first so a LoadTask object can be passed in again; even a cache
        /// hit or a failed Begin goes through mLoading, so callbacks never run inside Load itself.
        /// </summary>
        public void Load(LoadTask task)
        {
            task.isDone = false;
            task.data = null;
            task.error = null;
            object cached;
            if (mCache.TryGetValue(task.resource, out cached))
            {
                task.data = cached;
            }
            else
            {
                Begin(task);
            }
            // Frame stamp for Update's two-frame delay: a task loaded on frame 100 is finished no
            // earlier than the Update on frame 102.
            task.beginFrame = Time.frameCount;
            mLoading.Add(task);
        }

        public void ReleaseResource(string resource)
        {
            mCache.Remove(resource);
        }

        #region 组加载

        public void AddGroupLoad(LoadTask task)
        {
            mGroup.Add(task);
        }

        public void ClearLoadGroup()
        {
            mGroup.Clear();
            mGroupStarted = false;
            mGroupFinished = false;
        }

        public void StartGroupLoad()
        {
            mGroupStarted = true;
            mGroupFinished = false;
            foreach (LoadTask task in mGroup.ToArray())
            {
                Load(task);
            }
        }

        /// <summary>
        /// Starts the group and yields each frame until Update sets mGroupFinished; an empty group
        /// finishes on the first Update because TrueForAll on an empty list is true.
        /// </summary>
        public IEnumerator StartGroupLoadAsyc()
        {
            StartGroupLoad();
            while (!mGroupFinished)
            {
                yield return null;
            }
        }

        public Coroutine WaitGroupLoad()
        {
            // Only waits and starts nothing: if no group has been started, the returned coroutine
            // ends at once.
            return Utils.StartConroutine(DoWaitGroupLoad());
        }

        private IEnumerator DoWaitGroupLoad()
        {
            while (mGroupStarted && !mGroupFinished)
            {
                yield return null;
            }
        }

        /// <summary> 进度条分段：每段占总进度的比例，当前组的进度落在最后一段 </summary>
        public void PushLoadTaskPercent(float percent)
        {
            mTaskPercents.Add(percent);
        }

        public void ClearLoadTaskPercent()
        {
            mTaskPercents.Clear();
        }

        /// <summary> 0~1 </summary>
        public float GetGroupLoadProgress()
        {
            // Weighted completion: with percents 1, 2 and 1 and only the middle task done,
            // progress is 2 / 4 = 0.5; with zero total weight it is 1 once the group has finished,
            // else 0.
            float total = 0, done = 0;
            foreach (LoadTask task in mGroup)
            {
                total += task.percent;
                if (task.isDone) done += task.percent;
            }
            float progress = total > 0 ? done / total : (mGroupFinished ? 1 : 0);
            if (mTaskPercents.Count == 0)
            {
                return progress;
            }
            // Earlier stages count as complete: with stage shares 0.3 and 0.5 and group progress
            // 0.5, the result is 0.3 + 0.5 × 0.5 = 0.55.
            float before = 0;
            for (int i = 0; i < mTaskPercents.Count - 1; i++)
            {
                before += mTaskPercents[i];
            }
            return before + mTaskPercents[mTaskPercents.Count - 1] * progress;
        }

        #endregion

        public void Update()
        {
            for (int i = 0; i < mLoading.Count; i++)
            {
                LoadTask task = mLoading[i];
                //异步加载：最早在发起后的第二帧完成
                if (Time.frameCount - task.beginFrame < 2) continue;
                // Only URL tasks have www set; they stay queued until the request reports isDone,
                // then its bytes are decoded as UTF-8 text or its error is kept.
                if (task.www != null)
                {
                    if (!task.www.isDone) continue;
                    if (string.IsNullOrEmpty(task.www.error))
                        task.data = Encoding.UTF8.GetString(task.www.bytes);
                    else
                        task.error = task.www.error;
                    task.www = null;
                }
                // Decrementing i after RemoveAt keeps the loop on the element that slid into this
                // slot.
                mLoading.RemoveAt(i--);
                Finish(task);
            }
            // Runs after the task loop, so the group finishes in the same Update as its last task;
            // tasks that ended with an error count too, because Finish sets isDone either way.
            if (mGroupStarted && !mGroupFinished && mGroup.TrueForAll(t => t.isDone))
            {
                mGroupFinished = true;
                if (OnGroupLoadFinished != null)
                {
                    OnGroupLoadFinished();
                }
            }
        }

        /// <summary>
        /// Fills task.data synchronously for every type except URLText, which only starts a WWW
        /// request; a result or error set here is reported later by Update via Finish.
        /// </summary>
        private void Begin(LoadTask task)
        {
            try
            {
                switch (task.type)
                {
                    case LoadTask.ResType.URLText:
                        task.www = new WWW(task.resource);
                        break;
                    case LoadTask.ResType.Scene:
                        // The scene name itself is reported as the task's data.
                        Application.LoadLevel(task.resource);
                        task.data = task.resource;
                        break;
                    case LoadTask.ResType.Text:
                    case LoadTask.ResType.Binary:
                        task.data = LoadFile(task);
                        break;
                    default:    // 资源（模型、特效、贴图、音效）打成资源包，调用者取 mainAsset
                        // Asset, and any type not listed above, opens an asset bundle file at the
                        // resource path, so data is an AssetBundle rather than an object from
                        // Resources.
                        task.data = AssetBundle.CreateFromFile(task.resource);
                        break;
                }
                // A null result with no pending request counts as missing, for example an absent
                // file or a bundle that failed to open.
                if (task.data == null && task.www == null)
                {
                    task.error = "not found: " + task.resource;
                }
            }
            catch (Exception e)
            {
                // Exceptions from any branch become the task's error, so Finish reports them
                // through onError instead of letting them escape from Load.
                task.error = e.Message;
            }
        }

        /// <summary> 包内文件按 Unity 的规则去掉扩展名从 Resources 取；包外文件从 persistentDataPath 读 </summary>
        private static object LoadFile(LoadTask task)
        {
            // Text yields a string and Binary a byte array, from either source.
            bool text = task.type == LoadTask.ResType.Text;
            if (task.loadFrom == LoadTask.LoadFrom.Outside)
            {
                // Outside reads the path built by Utils.GetDataLocalFilePath; a missing file
                // returns null, which Begin turns into a not-found error.
                string path = Utils.GetDataLocalFilePath(task.resource);
                if (!File.Exists(path)) return null;
                return text ? (object)File.ReadAllText(path) : File.ReadAllBytes(path);
            }
            // Resources.Load takes names without an extension, so "cfg/item.txt" becomes
            // "cfg/item"; if the asset is not a TextAsset, null is returned.
            string name = Path.ChangeExtension(task.resource, null);
            var asset = Resources.Load(name) as TextAsset;
            if (asset == null) return null;
            return text ? (object)asset.text : asset.bytes;
        }

        private void Finish(LoadTask task)
        {
            // isDone is set before the callbacks, so Wait coroutines and the group check see the
            // task as finished even when it fails.
            task.isDone = true;
            // Failed tasks are logged and never cached, and onLoaded is skipped.
            if (task.error != null)
            {
                GameDebug.LogError("LoadMgr: " + task.resource + ", " + task.error);
                if (task.onError != null) task.onError(task.resource, task.error, task.context);
                return;
            }
            if (task.cache)
            {
                // Overwrites any earlier entry for the same resource; ReleaseResource removes it.
                mCache[task.resource] = task.data;
            }
            if (task.onLoaded != null)
            {
                task.onLoaded(task.resource, task.data, task.context);
            }
        }
    }
}
