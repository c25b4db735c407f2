/*
 * Base class for NGUI views driven by ViewManager. DoPrepare and DoShow attach the view under the
 * UI camera and run onInit once. DoShow also shifts panel depths to the requested layer, adds or
 * toggles a modal click blocker, sets IsShow, activates the object, calls onShow and reports to
 * ViewManager. Hide and Destroy on an instance go back through ViewManager rather than straight to
 * DoHide or DoDestroy. The static region holds helpers for labels, sprites, colliders and filling
 * grids from a template child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 界面基类：由 ViewManager 加载（prefab UI/类名）、显示、隐藏、缓存和销毁
    /// </summary>
    public partial class View : MonoBehaviour
    {
        // 界面层级（UIPanel depth）
        public const int LAYER_ALERT = 500;
        public const int LAYER_WAITTING = 600;
        public const int LAYER_TOPPEST = 800;
        public const int LAYER_SPLASH = 1000;
        //武将头像框：图集与精灵名前缀 (WuJiang + 品质)
        public const string HeadFrameAtlas = "KuangAtlas";
        public const string HeadFrame = "WuJiang";
        //未激活(灰)/激活(白)的文字颜色
        public static readonly Color GrayFontColor = new Color(0.5f, 0.5f, 0.5f);
        public static readonly Color WhiteFontColor = Color.white;

        private const string MODAL_MASK_NAME = "ModalMask";

        /// <summary>
        /// Depth the view was last shifted to; SetLayer uses it as the base when the root object
        /// has no UIPanel.
        /// </summary>
        [HideInInspector] public int layer;
        [HideInInspector] public int primitiveLayer;   // prefab 中 UIPanel 原始 depth
        public bool mHideSceneOnShow = true;           // 显示时是否遮住场景（全屏界面）

        /// <summary>
        /// Guards onInit so it runs once across DoPrepare and any number of DoShow calls.
        /// </summary>
        private bool mInited;

        /// <summary>
        /// Set before onShow and cleared before onHide and onDestroy, so the hooks already see the
        /// new state.
        /// </summary>
        public bool IsShow { get; private set; }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void onInit()
        {
        }

        protected virtual void onPrepare(object param)
        {
        }

        protected virtual void onShow(object param = null, Type childView = null)
        {
        }

        protected virtual void onHide(Type childView = null)
        {
        }

        protected virtual void onDestroy()
        {
        }

        public virtual void RefreshData()
        {
        }

        private void Init()
        {
            if (!mInited)
            {
                mInited = true;
                onInit();
            }
        }

        /// <summary>
        /// Attaching comes first so the view sits under the UI camera before depths change. Init
        /// runs before onShow so fields set in onInit are ready; LoadingPanel relies on this for
        /// its slider.
        /// </summary>
        public void DoShow(Type childView, int showLayer, object param, bool modal)
        {
            AttachToUiRoot();
            // A negative showLayer, such as the -1 many callers pass, restores the prefab's own
            // depth.
            SetLayer(showLayer < 0 ? primitiveLayer : showLayer);
            SetModal(modal);
            IsShow = true;
            gameObject.SetActive(true);
            Init();
            onShow(param, childView);
            ViewManager.Ins.OnShowEvent(GetType());
        }

        public void DoHide(Type childView)
        {
            IsShow = false;
            // onHide runs while the object is still active; it is deactivated only afterwards.
            onHide(childView);
            gameObject.SetActive(false);
            ViewManager.Ins.OnHideEvent(GetType());
        }

        public void DoPrepare(object param)
        {
            AttachToUiRoot();
            Init();
            onPrepare(param);
        }

        public void DoDestroy()
        {
            IsShow = false;
            onDestroy();
            // Unity's Object.Destroy takes effect at the end of the frame, not immediately.
            Object.Destroy(gameObject);
        }

        /// <summary> 通过 ViewManager 隐藏自己（处理界面链） </summary>
        public void Hide()
        {
            ViewManager.Ins.HideView(GetType());
        }

        /// <summary> 通过 ViewManager 销毁自己 </summary>
        public void Destroy()
        {
            ViewManager.Ins.Destroy(GetType());
        }

        /// <summary> 只显示/隐藏物体，不改变 ViewManager 中的状态 </summary>
        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private void AttachToUiRoot()
        {
            UICamera uiCamera = ViewManager.Ins.uiCamera;
            // Only unparented views are moved. Local scale and position are saved and restored
            // because assigning transform.parent keeps the world transform and would change the
            // local values.
            if (transform.parent == null && uiCamera != null)
            {
                Vector3 scale = transform.localScale;
                Vector3 pos = transform.localPosition;
                transform.parent = uiCamera.transform;
                transform.localScale = scale;
                transform.localPosition = pos;
            }
        }

        /// <summary> 把界面所有 UIPanel 的 depth 平移到 newLayer 起 </summary>
        private void SetLayer(int newLayer)
        {
            UIPanel root = GetComponent<UIPanel>();
            // Every panel shifts by the same delta, which keeps nested panels in order. For
            // example, a root at depth 10 and a child at 12 with newLayer 500 give a delta of 490,
            // so the panels end at 500 and 502.
            int delta = newLayer - (root != null ? root.depth : layer);
            foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
            {
                panel.depth += delta;
            }
            layer = newLayer;
        }

        /// <summary> 模态：在界面最底层铺一个挡住点击的全屏碰撞体 </summary>
        private void SetModal(bool modal)
        {
            Transform mask = transform.Find(MODAL_MASK_NAME);
            // The mask is created once at widget depth -1, beneath the view's other widgets; later
            // calls only toggle it. If modal is false and no mask exists, nothing happens.
            if (modal && mask == null)
            {
                GameObject go = AddUiBoxCollider(gameObject, -1);
                go.name = MODAL_MASK_NAME;
            }
            else if (mask != null)
            {
                mask.gameObject.SetActive(modal);
            }
        }

        #region 静态工具

        public static T AddComponentIfNotExist<T>(GameObject go) where T : Component
        {
            T t = go.GetComponent<T>();
            return t != null ? t : go.AddComponent<T>();
        }

        /// <summary> 在 parent 下加一个全屏大小、指定 depth 的碰撞体（挡住下层点击） </summary>
        public static GameObject AddUiBoxCollider(GameObject parent, int depth)
        {
            // The size is double the screen, so a 1280x720 screen gives a 2560x1440 widget and
            // collider.
            return AddUiBoxCollider(parent, new Vector3(Screen.width * 2, Screen.height * 2, depth));
        }

        /// <summary> sizeAndDepth: x,y 为大小，z 为 depth </summary>
        public static GameObject AddUiBoxCollider(GameObject parent, Vector3 sizeAndDepth)
        {
            var go = new GameObject("UiBoxCollider");
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
            UIWidget widget = go.AddComponent<UIWidget>();
            widget.width = (int)sizeAndDepth.x;
            widget.height = (int)sizeAndDepth.y;
            widget.depth = (int)sizeAndDepth.z;
            // The collider matches the widget's size, with a thickness of 1, so it catches clicks
            // over the whole area.
            go.AddComponent<BoxCollider>().size = new Vector3(sizeAndDepth.x, sizeAndDepth.y, 1);
            return go;
        }

        public static void SetLabelText(GameObject go, string text)
        {
            go.GetComponent<UILabel>().text = text;
        }

        public static void SetLabelText(Component c, string text)
        {
            SetLabelText(c.gameObject, text);
        }

        public static void SetLabelColor(GameObject go, Color color)
        {
            go.GetComponent<UILabel>().color = color;
        }

        public static void SetSlider(GameObject go, float value)
        {
            go.GetComponent<UISlider>().value = value;
        }

        public static void SetUISpriteName(GameObject go, string atlasName, string spriteName, bool makePixelPerfect = false, bool resizeCollider = false)
        {
            // The atlas is applied first, then the overload sets the sprite name again and applies
            // the pixel-perfect and collider options.
            UISprite sprite = go.GetComponent<UISprite>();
            SetUiSpriteName(sprite, atlasName, spriteName);
            SetUISpriteName(go, spriteName, makePixelPerfect, resizeCollider);
        }

        public static void SetUISpriteName(GameObject go, string spriteName, bool makePixelPerfect = false, bool resizeCollider = false)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.spriteName = spriteName;
            if (makePixelPerfect)
            {
                sprite.MakePixelPerfect();
            }
            if (resizeCollider)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box != null)
                {
                    // The collider keeps its own z size; only x and y follow the sprite's new
                    // dimensions.
                    box.size = new Vector3(sprite.width, sprite.height, box.size.z);
                }
            }
        }

        public static void SetUiSpriteName(UISprite sprite, string atlasName, string spriteName)
        {
            // An empty atlas name keeps the current atlas, and a matching name skips the
            // ViewManager.GetAtlas lookup.
            if (!string.IsNullOrEmpty(atlasName) && (sprite.atlas == null || sprite.atlas.name != atlasName))
            {
                sprite.atlas = ViewManager.Ins.GetAtlas(atlasName);
            }
            sprite.spriteName = spriteName;
        }

        /// <summary> 给文本套上字符串表中 colorId 对应的颜色标签 </summary>
        public static void SetTextStrColor(ref string str, int colorId)
        {
            // The colour prefix comes from the string table, and "[-]" is NGUI's tag that closes
            // the colour.
            str = Public.Utils.GetString(colorId) + str + "[-]";
        }

        public static void DestroyAllChildren(GameObject go)
        {
            for (int i = go.transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(go.transform.GetChild(i).gameObject);
            }
            // DetachChildren empties the transform at once, because the Destroy calls above only
            // take effect at the end of the frame.
            go.transform.DetachChildren();
        }

        /// <summary> 隐藏界面下的特效（名字含 TeXiao 的节点） </summary>
        public static void HideTeXiao(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                // The root object itself is excluded even if its own name contains TeXiao.
                if (t.gameObject != go && t.name.Contains("TeXiao"))
                {
                    t.gameObject.SetActive(false);
                }
            }
        }

        public static void RecursiveSetScale(GameObject go, float scale)
        {
            go.transform.localScale = Vector3.one * scale;
            foreach (Transform child in go.transform)
            {
                RecursiveSetScale(child.gameObject, scale);
            }
        }

        /// <summary> 个位数字转中文 </summary>
        public static string SingleNumToChinese(int num)
        {
            const string nums = "零一二三四五六七八九十";
            // Indexes an 11-character string, so 0 to 10 map to characters; 10 gives "十", while 11
            // or -1 fall back to digits.
            return num >= 0 && num < nums.Length ? nums[num].ToString() : num.ToString();
        }

        /// <summary>
        /// 列表填进 grid：第一个子节点是模板，不够就复制，多余的隐藏
        /// </summary>
        public static void ShowListInGrid<T>(GameObject grid, IList<T> list, Action<GameObject, T> loadElement, UIEventListener.VoidDelegate onClick = null)
        {
            // Children are reused by index, and a clone of the template is made only when the list
            // is longer than the current child count.
            for (int i = 0; i < list.Count; i++)
            {
                loadElement(GetGridElement(grid, i, onClick), list[i]);
            }
            HideGridElements(grid, list.Count);
        }

        /// <summary> 同 ShowListInGrid，下一帧再排一次 grid（列表在第一步就填好：界面在 Awake 里启动它后会被 ViewManager 隐藏，协程随之停止） </summary>
        public static IEnumerator IEShowListInGrid<T>(GameObject grid, IList<T> list, Action<GameObject, T> loadElement, UIEventListener.VoidDelegate onClick = null, Action onFinished = null)
        {
            ShowListInGrid(grid, list, loadElement, onClick);
            yield return null;
            RepositionGrid(grid);
            // onFinished runs only if the coroutine survives to the next frame.
            if (onFinished != null)
            {
                onFinished();
            }
        }

        private static GameObject GetGridElement(GameObject grid, int index, UIEventListener.VoidDelegate onClick)
        {
            GameObject element;
            if (index < grid.transform.childCount)
            {
                element = grid.transform.GetChild(index).gameObject;
            }
            else
            {
                // Child 0 is the template that every extra element is cloned from.
                GameObject template = grid.transform.GetChild(0).gameObject;
                element = Object.Instantiate(template) as GameObject;
                element.name = template.name;
                element.transform.parent = grid.transform;
                // Reparenting keeps world scale, so the template's local scale is copied
                // explicitly.
                element.transform.localScale = template.transform.localScale;
            }
            element.SetActive(true);
            if (onClick != null)
            {
                // Assigning replaces any earlier handler, so reused elements do not stack
                // handlers; with a null onClick, a reused element keeps its old one.
                UIEventListener.Get(element).onClick = onClick;
            }
            return element;
        }

        private static void HideGridElements(GameObject grid, int from)
        {
            // For example, with 5 children and a 3-item list, children 3 and 4 are hidden.
            for (int i = from; i < grid.transform.childCount; i++)
            {
                grid.transform.GetChild(i).gameObject.SetActive(false);
            }
            RepositionGrid(grid);
        }

        private static void RepositionGrid(GameObject grid)
        {
            UIGrid uiGrid = grid.GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.Reposition();
            }
        }

        #endregion
    }
}
