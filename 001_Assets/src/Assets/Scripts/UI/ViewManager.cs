/*
 * Caches one view per type in an LRU of capacity VIEW_CACHE_CAPACITY, loads its prefab from
 * Resources when it is first shown or prepared, and tracks shown types in a separate set.
 * ShowChildView pushes parent and child types onto a chain, and hiding or destroying the type on
 * top pops it and reshows the one below. Destroy unloads the textures and atlases named in the
 * leaving view's hierarchy unless another cached view uses the same name. Init finds the UI root,
 * camera and panel and routes cache removals through OnCacheOverflow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Public;
using TypeDelegate = Assets.Scripts.Public.Utils.TypeDelegate;

namespace Assets.Scripts.UI
{
    public sealed class ViewManager
    {
        public const string ATLAS_PREFAB_PATH = "atlas";
        public const string VIEW_ASSET_PATH = "res/ui";
        /// <summary>
        /// Capacity handed to the view cache. Init makes OnCacheOverflow decide the fate of each
        /// view the cache removes.
        /// </summary>
        public const int VIEW_CACHE_CAPACITY = 10;

        
        //UI  路径
        public const string VIEW_PREFAB_PATH = "UI";

        /// <summary>
        /// Private, so the only instance is the static Ins, which Instance and GetInstance also
        /// return.
        /// </summary>
        private ViewManager()
        {
        }

        public static ViewManager Ins = new ViewManager();
        public static ViewManager Instance { get { return Ins; } }
        /// <summary>
        /// The global hide and show delegates run for every type, before the per-type delegates
        /// kept in the matching dictionaries.
        /// </summary>
        private TypeDelegate mOnHideEvent = null;
        private readonly Dictionary<Type, TypeDelegate> mDicOnHideEvent = new Dictionary<Type, TypeDelegate>();
        private TypeDelegate mOnShowEvent = null;
        private readonly Dictionary<Type, TypeDelegate> mDicOnShowEvent = new Dictionary<Type, TypeDelegate>();

        private readonly HashSet<Type> m_loading = new HashSet<Type>();
        /// <summary>
        /// Every loaded view, keyed by its runtime type. A type is absent until load or addView
        /// stores it.
        /// </summary>
        private readonly LRU<Type, View> m_views = new LRU<Type, View>(VIEW_CACHE_CAPACITY);
        /// <summary>
        /// Types marked as shown. DoShowView adds entries and DoHideView removes them whether or
        /// not the view is cached, and IsShow, WaitShow and WaitHide read only this set.
        /// </summary>
        private readonly HashSet<Type> m_visible = new HashSet<Type>();
        /// <summary>
        /// Stack of view types built by ShowChildView, with the top at the end. HideView and
        /// DestroyThenShowParent pop it only when the type they handle is on top.
        /// </summary>
        private readonly List<Type> ShowChains = new List<Type>();
        private UICamera m_uiCamera;
        private UIPanel m_uiPanel;
        private UIRoot m_uiRoot;
        public GameObject _gameDebugRoot;

        public void AddOnHideEvent(TypeDelegate func)
        {
            mOnHideEvent += func;
        }

        public void AddOnHideEvent<T>(TypeDelegate func) where T : View
        {
            Type viewType = typeof(T);

            // The key is seeded with null because the += below reads the entry first, and reading
            // a missing key through the indexer throws KeyNotFoundException. Combining null with
            // func yields func.
            if (!mDicOnHideEvent.ContainsKey(viewType))
            {
                mDicOnHideEvent[viewType] = null;
            }

            mDicOnHideEvent[viewType] += func;
        }

        public void AddOnShowEvent(TypeDelegate func)
        {
            mOnShowEvent += func;
        }

        public void AddOnShowEvent<T>(TypeDelegate func) where T : View
        {
            Type viewType = typeof(T);

            if (!mDicOnShowEvent.ContainsKey(viewType))
            {
                mDicOnShowEvent[viewType] = null;
            }

            mDicOnShowEvent[viewType] += func;
        }

        public void addView(View view)
        {
            // Keys by the view's runtime type, not a declared base type. DoShowView calls this
            // again when it reshows a cached view.
            m_views.Set(view.GetType(), view);
        }

        public void ClearShowChains()
        {
            ShowChains.Clear();
        }

        public void DestroyWithoutMainPanel()
        {
            // Only a view whose type is named exactly MainUIPanel is kept. Every other cached view
            // goes through Destroy(Type), including its resource unloading.
            foreach (var child in m_views.GetValues())
            {
                if (child.GetType().Name.Equals("MainUIPanel")) continue;
                Destroy(child.GetType());
            }
        }

        public void Destroy<T>()
        {
            Type viewType = typeof(T);
            Destroy(viewType);
        }


        /// <summary>
        /// 当某个界面被销毁的时候，释放掉当前界面所使用的所有资源（包括Texture、Atlas）
        /// </summary>
        /// <param name="viewType"></param>
        public void Destroy(Type viewType)
        {
            View entry;
            // The return value is ignored. For an uncached type, entry stays null, which skips the
            // unloading but still clears the type at the end.
            m_views.TryGetValue(viewType, out entry);
            if (entry != null)
            {
                var needUnloadResList = new List<string>();
                // Loops over each real ResType below the MaxType bound, so texture names and then
                // atlas names go into one list.
                for (int i = 0; i < (int)ResType.MaxType; ++i)
                {
                    this.GetViewResNames(entry, (ResType)i, ref needUnloadResList);
                }
                var viewResList = new List<string>();
                // Gathers the names used by every other cached view, hidden ones included, so that
                // shared resources survive.
                foreach (var v in m_views.GetValues())
                {
                    if (!entry.Equals(v))
                    {
                        for (int i = 0; i < (int)ResType.MaxType; ++i)
                        {
                            this.GetViewResNames(v, (ResType)i, ref viewResList);
                        }
                    }
                }

                // Example: the leaving view uses textures A and B and another cached view uses B,
                // so only A remains to unload.
                foreach (var res in viewResList)
                {
                    var tempRes = res;
                    if (needUnloadResList.Contains(tempRes))
                    {
                        needUnloadResList.RemoveAll(t => t.Equals(tempRes));
                    }
                }

                // The view is destroyed before its resources are unloaded by name.
                entry.DoDestroy();

                this.DestroyOldUiRes(needUnloadResList);
                needUnloadResList.Clear();
                needUnloadResList = null;
                viewResList.Clear();
                viewResList = null;
            }
            // Runs even for an uncached type, so neither the visible set nor the cache keeps a
            // destroyed type.
            m_visible.Remove(viewType);
            m_views.Remove(viewType);
        }

        /// <summary>
        /// 销毁界面。
        /// PS:感觉这个方法有点问题，销毁界面是没问题，但卸载Texture和atlas可能会卸载到其他的UI的图片
        /// </summary>
        /// <param name="resNames"></param>
        private void DestroyOldUiRes(List<string> resNames)
        {
            // Scans every loaded UITexture and unloads the texture and material of each one whose
            // texture name is in the list.
            UITexture[] uitextures = Resources.FindObjectsOfTypeAll<UITexture>();
            foreach (UITexture uit in uitextures)
            {
                if (uit != null && uit.gameObject != null && uit.mainTexture != null)
                {
                    if (IsUnloadResName(resNames, uit.mainTexture.name, ResType.Texure))
                    {
                        Resources.UnloadAsset(uit.mainTexture);
                        Resources.UnloadAsset(uit.material);
                    }
                }
            }

            UIAtlas[] uiAtlasts = Resources.FindObjectsOfTypeAll<UIAtlas>();
            foreach (UIAtlas ua in uiAtlasts)
            {
                if (ua != null && ua.gameObject != null)
                {
                    if (IsUnloadResName(resNames, ua.name, ResType.Atlas))
                    {
                        // The atlas texture and material are unloaded only in a player build. In
                        // the editor, a matching atlas stays loaded.
                        if (!Application.isEditor)
                        {
                            Resources.UnloadAsset(ua.texture);
                            Resources.UnloadAsset(ua.spriteMaterial);
                        }
                    }
                }
            }

            // After the explicit unloads, inactive draw calls are released, unreferenced assets
            // are unloaded, and a full garbage collection runs and waits for finalizers. This
            // happens on every Destroy of a cached view.
            UIDrawCall.ReleaseInactive();

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        private bool IsUnloadResName(List<string> viewRes, string resName, ResType resType)
        {
            // Matches on the name alone; resType is not consulted.
            return viewRes.Contains(resName);
        }

        private void GetViewResNames(View view, ResType resType, ref List<string> viewRes)
        {
            // Appends to the caller's list, so repeated calls accumulate names across both kinds
            // and across several views.
            switch (resType)
            {
                case ResType.Texure:
                    this.GetTexureNames(view.gameObject, ref viewRes);
                    break;
                case ResType.Atlas:
                    this.GetAtlasNames(view.gameObject, ref viewRes);
                    //忽略以下公共图集，不做卸载
                    viewRes.RemoveAll(s => s.Equals("CommonUIAtlas"));
                    // These RemoveAll calls act on the whole accumulated list. The shared atlas
                    // names are therefore dropped whichever view added them, including names added
                    // by earlier views.
                    viewRes.RemoveAll(s => s.Equals("XiaLa_Atlas"));
                    viewRes.RemoveAll(s => s.Equals("HuoBi"));
                    viewRes.RemoveAll(s => s.Equals("Head"));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 将父对象中的gameObject包含的Atlas加入到一个list中，用来作为当前界面需要销毁的资源，而不是所有Atlas都卸载。
        /// </summary>
        /// <param name="go"></param>
        /// <param name="atlasNameList"></param>
        private void GetAtlasNames(GameObject go, ref List<string> atlasNameList)
        {
            // Depth-first walk over the whole hierarchy, inactive children included. The Contains
            // check adds each atlas name only once.
            UISprite uis = go.GetComponent<UISprite>();
            if (uis != null && uis.atlas != null && !atlasNameList.Contains(uis.atlas.name))
            {
                atlasNameList.Add(uis.atlas.name);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GetAtlasNames(go.transform.GetChild(i).gameObject, ref atlasNameList);
            }
        }

        /// <summary>
        /// 将父对象中的gameObject包含的Texture加入到一个list中，用来作为当前界面需要销毁的资源，而不是所有Texture都卸载。
        /// </summary>
        /// <param name="go"></param>
        /// <param name="texureNameList"></param>
        private void GetTexureNames(GameObject go, ref List<string> texureNameList)
        {
            // Same walk as GetAtlasNames, but for UITexture main textures.
            UITexture uis = go.GetComponent<UITexture>();
            if (uis != null && uis.mainTexture != null && !texureNameList.Contains(uis.mainTexture.name))
            {
                texureNameList.Add(uis.mainTexture.name);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GetTexureNames(go.transform.GetChild(i).gameObject, ref texureNameList);
            }
        }

        public void DestroyThenShowParent(Type viewType)
        {
            // Destroys the view first. If it was on top of the chain, it is popped and the new top
            // is reshown, with viewType passed as the child being left. A view that is not on top
            // leaves the chain untouched.
            Destroy(viewType);
            if (ShowChains.Count > 0 && ShowChains[ShowChains.Count - 1] == viewType)
            {
                ShowChains.RemoveAt(ShowChains.Count - 1);
                if (ShowChains.Count > 0)
                {
                    DoShowView(ShowChains[ShowChains.Count - 1], viewType);
                }
            }
        }

        public void DestroyAll()
        {
            // Destroys each cached view without the per-resource unloading of Destroy(Type) and
            // clears all state, per-type listeners included. The global show and hide delegates
            // stay registered.
            ShowChains.Clear();
            foreach (var view in m_views.GetValues())
            {
                view.DoDestroy();
            }
            m_views.Clear();
            m_visible.Clear();
            m_loading.Clear();
            mDicOnShowEvent.Clear();
            mDicOnHideEvent.Clear();
            Resources.UnloadUnusedAssets();
        }

        private void DoHideView(Type viewType, Type childView)
        {
            // childView is passed through to View.DoHide. HideView passes null, and ShowChildView
            // passes the child being shown.
            m_visible.Remove(viewType);
            View view = null;
            if (m_views.TryGetValue(viewType, out view))
            {
                view.DoHide(childView);
            }
        }

        private void DoShowView(Type viewType, Type childView, int layer = -1, object param = null, bool modal = false)
        {
            // The type is marked visible before loading. An uncached type is loaded synchronously
            // with a show context, while a cached view is shown and stored again. The OnViewShow
            // event for the type name is then dispatched with param, unless load threw.
            m_visible.Add(viewType);
            View view = null;
            if (!m_views.TryGetValue(viewType, out view))
            {
                this.load(viewType, new LoadContext(childView, layer, viewType, param, modal));
            }
            else
            {
                view.DoShow(childView, layer, param, modal);
                this.addView(view);
            }

            string eventCode = EventCenter.GetEventCode(eCodeType.OnViewShow, viewType.Name);
            Singleton<EventCenter>.Instance.DispatchEvent(eventCode, param);
        }

        private IEnumerator DoWaitHide(Type viewType)
        {
            // Yields one frame at a time until the type leaves the visible set. It ends at once if
            // the type is already hidden.
            while (this.IsShow(viewType))
            {
                yield return null;
            }
        }

        private IEnumerator DoWaitShow(Type viewType)
        {
            while (!this.IsShow(viewType))
            {
                yield return null;
            }
        }

        public UIAtlas GetAtlas(string atlasName)
        {
            // Loads from the Resources path atlas/<atlasName>. The result is null when no UIAtlas
            // is found there.
            return Resources.Load(ATLAS_PREFAB_PATH + "/" + atlasName, typeof(UIAtlas)) as UIAtlas;
        }

        public static ViewManager GetInstance()
        {
            return Ins;
        }

        public LRU<Type, View> getLRU()
        {
            return m_views;
        }

        public T GetView<T>() where T : View
        {
            View view;
            Type viewType = typeof(T);
            // Returns null for an uncached type. The cast holds because addView keys each view by
            // its runtime type.
            m_views.TryGetValue(viewType, out view);
            return (T)view;
        }

        /// <summary>
        /// 获取最大的panel的深度，用来许技能，让技能的特效显示正确
        /// </summary>
        /// <returns></returns>
        internal int GetTopViewDepth()
        {
            // Reads only the UIPanel on each cached view's root, hidden views included. Because it
            // starts from 0, no panels or all-negative depths give 0.
            int depth = 0;
            foreach (View v in m_views.GetValues())
            {
                var panel = v.GetComponent<UIPanel>();
                if (panel == null)
                {
                    continue;
                }

                if (depth < panel.depth)
                {
                    depth = panel.depth;
                }
            }

            return depth;
        }

        internal int GetMaxPanelDepth<T>() where T : View
        {
            // Unlike GetTopViewDepth, this searches the whole hierarchy of the view of type T.
            // GetComponentsInChildren without includeInactive skips panels on inactive objects,
            // and the result is never below 0.
            int maxDepth = 0;
            View view = ViewManager.Ins.GetView<T>();

            if (view == null)
            {
                return maxDepth;
            }

            UIPanel[] panels = view.GetComponentsInChildren<UIPanel>();
            foreach (var panel in panels)
            {
                if (panel.depth > maxDepth)
                {
                    maxDepth = panel.depth;
                }
            }
            return maxDepth;
        }

        internal int GetMaxPanelDepth(View v)
        {
            // Same search as GetMaxPanelDepth<T>, but for a view instance passed in; null gives 0.
            int maxDepth = 0;

            if (v == null)
            {
                return maxDepth;
            }

            UIPanel[] panels = v.GetComponentsInChildren<UIPanel>();
            foreach (var panel in panels)
            {
                if (panel.depth > maxDepth)
                {
                    maxDepth = panel.depth;
                }
            }

            return maxDepth;
        }


        public View GetView(Type viewType)
        {
            View view;
            m_views.TryGetValue(viewType, out view);
            return view;
        }

        public void HideAll()
        {
            // The chain is cleared first, so HideView below does not reshow parents while
            // everything is being hidden.
            ShowChains.Clear();
            if (m_visible.Count > 0)
            {
                // HideView removes entries from m_visible, so the types are copied to a list
                // first; enumerating the set while it changes would throw.
                var all = new List<Type>(m_visible.Count);
                foreach (Type t in m_visible)
                {
                    all.Add(t);
                }
                foreach (Type t in all)
                {
                    HideView(t);
                }
            }
        }

        public void HideView<T>() where T : View
        {
            Type viewType = typeof(T);
            HideView(viewType);
        }

        /// <summary>
        /// 注意：hide一定要通过DoHideView和DoShowView去隐藏和显示一个界面，以处理界面Chain
        /// </summary>
        /// <param name="viewType"></param>
        public void HideView(Type viewType)
        {
            // Hides first, then pops the chain if this type is on top and reshows the entry
            // beneath. Example: with chain [A, B, C], HideView(C) hides C, leaves [A, B] and shows
            // B with C as the child view.
            DoHideView(viewType, null);
            if (ShowChains.Count > 0 && ShowChains[ShowChains.Count - 1] == viewType)
            {
                ShowChains.RemoveAt(ShowChains.Count - 1);
                if (ShowChains.Count > 0)
                {
                    DoShowView(ShowChains[ShowChains.Count - 1], viewType);
                }
            }
        }

        public void Init(GameObject root)
        {
            // Each lookup takes the first matching component under root, and each stays null if
            // none is found.
            m_uiRoot = root.GetComponentInChildren<UIRoot>();
            m_uiCamera = root.GetComponentInChildren<UICamera>();
            m_uiPanel = root.GetComponentInChildren<UIPanel>();
            UnityEngine.Object.DontDestroyOnLoad(m_uiRoot);

            // From here on, every entry the cache removes passes through OnCacheOverflow.
            m_views.onRemoveEntry = OnCacheOverflow;
        }

        public void SetBeiTelvarelVisible(bool visible)
        {
            // Looks among the UI camera's children for that instance name, and does nothing when
            // it is absent.
            Transform bjImage = m_uiCamera.transform.FindChild("BeiTelvarelTu(Clone)");
            if (bjImage != null)
            {
                bjImage.gameObject.SetActive(visible);
            }
        }

        public bool IsShow<T>()
        {
            Type viewType = typeof(T);
            return m_visible.Contains(viewType);
        }

        public bool IsShow(Type viewType)
        {
            return m_visible.Contains(viewType);
        }

        /// <summary>
        /// Load界面
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="loadContext"></param>
        private void load(Type viewType, LoadContext loadContext)
        {
            View instance = null;
            string name = viewType.Name;
            GameDebug.Log(Assets.Scripts.Public.Utils.GetColorLog("----------ViewManager.load Enter: " + name, Color.white));
            try
            {
                // The prefab path is UI/<type name>, so each View type needs a prefab named
                // exactly like its class.
                var viewAsset = Resources.Load(VIEW_PREFAB_PATH + "/" + (name), typeof(GameObject)) as GameObject;
                GameDebug.Log("----------ViewManager.Resources.Load done,View Name: " + name);

                GameObject viewGO = UnityEngine.Object.Instantiate(viewAsset) as GameObject;
                GameDebug.Log("----------ViewManager.Instantiate done,View Name: " + name);

                viewGO.name = viewType.Name;

                // A UIPanel is ensured before the View component is added, because its depth is
                // read next as primitiveLayer. LoadChildPrefabs later uses that value to rebase
                // widget depths.
                if (viewGO.GetComponent<UIPanel>() == null)
                {
                    viewGO.AddComponent<UIPanel>();
                }
                instance = viewGO.AddComponent(viewType) as View;
                instance.primitiveLayer = viewGO.GetComponent<UIPanel>().depth;
                // The new object starts inactive and is cached before DoShow or DoPrepare runs, so
                // GetView can find it during those calls.
                viewGO.SetActive(false);

                this.addView(instance);
                switch (loadContext.aim)
                {
                    case LoadContext.Aim.show:
                        instance.DoShow(loadContext.childView, loadContext.showLayer, loadContext.param, loadContext.modal);
                        break;
                    case LoadContext.Aim.prepare:
                        instance.DoPrepare(loadContext.param);
                        break;
                }
                // Unreferenced assets are unloaded after every load.
                Resources.UnloadUnusedAssets();
            }
            catch (System.Exception e)
            {
                // Logs and rethrows, so the caller sees the failure and DoShowView skips its event
                // dispatch.
                GameDebug.LogError("--->ViewManager.load.Error! ,View Name: " + name + ",Exception: " + e.ToString() + ",stackTrace: " + e.StackTrace + ", message: " + e.Message);
                throw;
            }
            catch
            {
                PublicFunExt.PrintStackTraces();
            }
            finally
            {
                GameDebug.Log(Assets.Scripts.Public.Utils.GetColorLog("----------ViewManager.load Exit: " + name, Color.white));
            }
        }

        private bool OnCacheOverflow(Type t, View v)
        {
            // Returns false without destroying when the view is null or reports IsShow. Otherwise
            // the type leaves the visible set, the view is destroyed and true is returned. Unlike
            // Destroy(Type), no textures or atlases are unloaded here.
            if (v != null)
            {
                if (v.IsShow)
                {
                    return false;
                }
                m_visible.Remove(t);
                v.DoDestroy();
                return true;
            }
            return false;
        }

        public void OnHideEvent(Type viewType)
        {
            // Global listeners run before the chain for the specific type. A per-type entry left
            // null by removals is skipped.
            if (mOnHideEvent != null)
            {
                mOnHideEvent.Invoke(viewType);
            }
            if (mDicOnHideEvent.ContainsKey(viewType) && mDicOnHideEvent[viewType] != null)
            {
                mDicOnHideEvent[viewType].Invoke(viewType);
            }
        }

        public void OnShowEvent(Type viewType)
        {
            if (mOnShowEvent != null)
            {
                mOnShowEvent.Invoke(viewType);
            }
            if (mDicOnShowEvent.ContainsKey(viewType) && mDicOnShowEvent[viewType] != null)
            {
                mDicOnShowEvent[viewType].Invoke(viewType);
            }
        }

        public void Prepare<T>(object param = null) where T : View
        {
            Type viewType = typeof(T);
            View view = null;
            // Never touches the visible set. An uncached type is loaded with a prepare context,
            // which makes load call DoPrepare instead of DoShow.
            if (m_views.TryGetValue(viewType, out view))
            {
                view.DoPrepare(param);
            }
            else
            {
                this.load(viewType, new LoadContext(viewType, param));
            }
        }

        public void RemoveOnHideEvent(TypeDelegate func)
        {
            mOnHideEvent -= func;
        }

        public void RemoveOnHideEvent(Type viewType, TypeDelegate func)
        {
            // A type that was never registered is ignored. Removing the last listener leaves the
            // key with a null value, which OnHideEvent skips.
            if (mDicOnHideEvent.ContainsKey(viewType))
            {
                mDicOnHideEvent[viewType] -= func;
            }
        }

        public void RemoveOnShowEvent(TypeDelegate func)
        {
            mOnShowEvent -= func;
        }

        public void RemoveOnShowEvent(Type viewType, TypeDelegate func)
        {
            if (mDicOnShowEvent.ContainsKey(viewType))
            {
                mDicOnShowEvent[viewType] -= func;
            }
        }

        public void ShowChildView<T>(Type parentType, int layer = -1, object param = null, bool modal = false, bool hideParent = true) where T : View
        {
            Type childViewType = typeof(T);
            // Does nothing when the child type equals the parent or is already marked shown.
            if (parentType != childViewType && !IsShow(childViewType))
            {
                // With hideParent false, the parent stays visible but is still pushed, so hiding
                // the child later shows the parent again.
                if (hideParent)
                {
                    DoHideView(parentType, childViewType);
                }
                // The parent is pushed only if it is not already on top, so nested calls grow one
                // chain. Example: ShowChildView<B>(A) gives [A, B], and ShowChildView<C>(B) then
                // gives [A, B, C].
                if (ShowChains.Count == 0 || ShowChains[ShowChains.Count - 1] != parentType)
                {
                    ShowChains.Add(parentType);
                }
                ShowChains.Add(childViewType);
                DoShowView(childViewType, null, layer, param, modal);
            }
        }

        public void ShowModalView<T>(int layer = -1, object param = null) where T : View
        {
            // Same as ShowView<T>, with modal set to true.
            ShowView<T>(layer, param, true);
        }

        public void ShowView<T>(int layer = -1, object param = null, bool modal = false) where T : View
        {
            Type viewType = typeof(T);
            // A plain show leaves ShowChains untouched.
            DoShowView(viewType, null, layer, param, modal);
        }

        public void ShowView(Type viewType, int layer = -1, object param = null, bool modal = false)
        {
            DoShowView(viewType, null, layer, param, modal);
        }

        #region ChildPrefabs
        public GameObject LoadChildPrefabs<T>(string childPrefabName, Transform parent, bool isShowView = true)
        {
            Type viewType = typeof(T);
            View view = null;
            // The main view must already be cached, because its layer and primitiveLayer are
            // needed to rebase depths.
            if (!m_views.TryGetValue(viewType, out view))
            {
                GameDebug.LogError("注意:此ChildPrefab的主界面还没被创建!");
                return null;
            }
            string viewName = viewType.Name;
            // Loads from UI/ChildPrefabs/<view type name>/<childPrefabName>.
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load("UI/ChildPrefabs/" + viewName + "/" + childPrefabName)) as GameObject;
            UIWidget[] uiwidgets = go.GetComponentsInChildren<UIWidget>();
            if (uiwidgets != null && uiwidgets.Length > 0)
            {
                for (int i = 0; i < uiwidgets.Length; i++)
                {
                    // Each widget keeps its offset from the prefab's base depth. Example:
                    // primitiveLayer 10, widget depth 12 and view.layer 50 give depth 52.
                    int depth = uiwidgets[i].depth;
                    int deltaDepth = depth - view.primitiveLayer;
                    uiwidgets[i].depth = view.layer + deltaDepth;
                }
            }

            // Setting transform.parent keeps the world transform and therefore changes localScale,
            // so the saved local scale is restored after reparenting.
            Vector3 tempScale = go.transform.localScale;
            go.transform.parent = parent;
            go.transform.localScale = tempScale;

            go.SetActive(isShowView);
            return go;
        }
        #endregion

        public Coroutine WaitHide(Type viewType)
        {
            // The returned Coroutine can be yielded on, and it completes once IsShow(viewType) is
            // false.
            return Assets.Scripts.Public.Utils.StartConroutine(DoWaitHide(viewType));
        }

        public Coroutine WaitShow(Type viewType)
        {
            return Assets.Scripts.Public.Utils.StartConroutine(DoWaitShow(viewType));
        }

        /// <summary>
        /// 改属性只能在程序中调用，不能内部切换
        /// </summary>
        public UICamera uiCamera
        {
            // Null until Init runs.
            get { return m_uiCamera; }
        }

        /// <summary>
        /// 改属性只能在程序中调用，不能内部切换
        /// </summary>
        public UIPanel uiPanel
        {
            get { return m_uiPanel; }
        }

        /// <summary>
        /// 改属性只能在程序中调用，不能内部切换
        /// </summary>
        public UIRoot uiRoot
        {
            get { return m_uiRoot; }
        }

        private enum ResType
        {
            Texure,
            Atlas,
            /// <summary>
            /// Not a resource kind. Its value is the count of kinds and bounds the loops in
            /// Destroy(Type).
            /// </summary>
            MaxType,
        };

        /// <summary>
        /// Carries the show or prepare arguments from DoShowView or Prepare into load, where aim
        /// picks which View call is made.
        /// </summary>
        private sealed class LoadContext
        {
            public enum Aim
            {
                show,
                prepare
            }

            public Aim aim;
            public Type childView;
            public bool modal;
            public object param;
            public int showLayer;
            public Type viewType;

            public LoadContext(Type viewType, object parem)
            {
                // Prepare context: only param and aim are set, and these are the only fields the
                // prepare path in load reads.
                param = parem;
                aim = Aim.prepare;
            }

            public LoadContext(int showLayer, Type viewType, object param, bool modal)
            {
                this.showLayer = showLayer;
                this.viewType = viewType;
                this.param = param;
                this.modal = modal;
                aim = Aim.show;
            }

            public LoadContext(Type childView, int showLayer, Type viewType, object param, bool modal)
            {
                // Show context used by DoShowView. childView is null for plain shows.
                this.childView = childView;
                this.showLayer = showLayer;
                this.viewType = viewType;
                this.param = param;
                this.modal = modal;
                aim = Aim.show;
            }
        }
    }
}
