/*
 * Runs a three-tab shop window: it finds the tab and content objects, wires the tab and close
 * buttons, then selects and fills one tab, keyed by the 1-based tab id in _tabId. onShow sets
 * _tabId, either from a boxed integer or from a ShopContext whose Parent panel it hides. Init uses
 * that id, so onShow must have set a value from 1 to 3 before Start runs Init. Tab clicks refill
 * the grid of the clicked tab from ShopCfg. Closing either brings back and refreshes the
 * ShopContext parent or shows MainUIPanel, then destroys this view.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Role;
using cfg;

namespace Assets.Scripts.Shop
{
    public class ShopUIPanel : View
    {
        #region variable
        /// <summary>
        /// Keyed 0 to 2 and found under the names Tab1 to Tab3, so any lookup from the 1-based
        /// _tabId uses _tabId - 1.
        /// </summary>
        private Dictionary<int, GameObject> _objTabs = new Dictionary<int, GameObject>();
        /// <summary>
        /// Content roots keyed the same way as _objTabs, found as Content1 to Content3, each
        /// holding an Items/Grid that InitItem fills.
        /// </summary>
        private Dictionary<int, GameObject> _objContents = new Dictionary<int, GameObject>();
        const int TabsCount = 3;
        private Transform _transform;
        private GameObject _closeObj;
        private UILabel _tabDescribe;
        private GameObject _chongZhi;
        private GameObject _itemObj;
        /// <summary>
        /// A 1-based tab id that is also the ShopCfg key; InitItem overwrites it on every tab
        /// switch, and GetContent reads it.
        /// </summary>
        private int _tabId;
        /// <summary>
        /// Non-null only when onShow got a reference param; OnClick_Close uses it to choose between
        /// returning to Parent and opening MainUIPanel.
        /// </summary>
        private ShopContext _shopContext;
        /// <summary>
        /// Last tab id handled by OnTabClick; it starts at 0, so the first click on any tab always
        /// passes the change check.
        /// </summary>
        private int _contextID;
        private GameObject _tiShiKuang;
        #endregion

        #region property
        public int TabId
        {
            set
            {
                _tabId = value;
            }
        }
        #endregion

        #region override
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }
        protected override void onDestroy()
        {

        }
        protected override void onInit()
        {

        }

        protected override void Start()
        {
            FindObjs();
            AddDelegate();
            Init();
        }

        /// <summary>
        /// param:TabIndex
        /// </summary>
        /// <param name="param"></param>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            HideEquipInfoPanel();
            if (param != null)
            {
                System.Type t = param.GetType();
                if (t.IsValueType == true)
                {
                    // A boxed int returns its own value from GetHashCode, so passing 2 selects
                    // Tab2, Content2 and ShopCfg entry 2.
                    _tabId = param.GetHashCode();
                }
                else
                {
                    _shopContext = new ShopContext();
                    _shopContext = (ShopContext)param;
                    // The calling panel stays hidden while the shop is open; OnClick_Close
                    // reactivates it.
                    _shopContext.Parent.SetActive(false);
                    _tabId = (int)(_shopContext.Type);
                }
            }
            else
            {
                Debug.LogError("Error:ShopUIPanel,onShow.param==null");
            }
        }

        void HideEquipInfoPanel()
        {
            if(ViewManager.Ins.GetView<EquipInfoPanel>())
            {
                ViewManager.Ins.HideView<EquipInfoPanel>();
            }
        }
        #endregion
        #region private function

        void FindObjs()
        {
            _transform = this.transform;
            View.AddComponentIfNotExist<UITitlePanel>(this.transform.gameObject);
            _closeObj = this.transform.FindChildGameObject("UITitlePanel/QB/Up/btn_Return");
            _tabDescribe = _transform.FindChild("TabMiaoShu").gameObject.GetComponent<UILabel>();
            _chongZhi = _transform.FindChild("Content1/ShouChong_ibtn").gameObject;
            FindTabObj();
            // Prefab cloned once for each ShopDetailsCfg entry in InitItem.
            _itemObj = Resources.Load("UI/ShopItem") as GameObject;
            _tiShiKuang = _transform.FindChild("ShangDianTiShiKuang").gameObject;
            _tiShiKuang.AddComponent<ShopTiShiKuang>();
        }

        void FindTabObj()
        {
            for (int i = 0; i < TabsCount; ++i)
            {
                _objTabs[i] = _transform.FindChild("Tab" + (i + 1)).gameObject;
            }

            for (int i = 0; i < TabsCount; ++i)
            {
                _objContents[i] = _transform.FindChild("Content" + (i + 1)).gameObject;
            }
        }
        public void Init()
        {
            ChongZhi();
            Toggled();
            InitItem(_tabId);
            ShowTabDescribe(_tabId);
        }

        void Toggled()
        {
            // _tabId 1 reads key 0; a _tabId of 0 or above 3 has no key and throws
            // KeyNotFoundException.
            UIToggle toggled = _objTabs[_tabId - 1].GetComponent<UIToggle>();
            toggled.startsActive = true;
            toggled.value = true;
        }

        void OnTabClick(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            UIContext context = go.GetComponent<UIContext>();
            // Skips the refill when the clicked tab is already the one handled last.
            if(_contextID != context.context.GetHashCode())
            {
                _contextID = context.context.GetHashCode();
                ShowTabDescribe(context.context.GetHashCode());
                InitItem(context.context.GetHashCode());
            }
        }

        void ShowTabDescribe(int tabID)
        {
            _tabDescribe.text = ShopCfg.Instance.Get(tabID).IntroTips;
        }
        void ChongZhi()
        {
            // The first-recharge button stays visible only while ConsumeTimes is 0 or less.
            if (Singleton<RoleMgr>.Instance.ConsumeTimes > 0)
            {
                _chongZhi.SetActive(false);
            }
        }

        private GameObject GetContent()
        {
            return _objContents[_tabId - 1];
        }

        void InitItem(int tabID)
        {
            // Set first, because GetContent picks the content root from _tabId.
            _tabId = tabID;
            UIGrid itemGrid = GetContent().transform.FindChild("Items/Grid").GetComponent<UIGrid>();
            UIPanel itemPanel = GetContent().transform.FindChild("Items").GetComponent<UIPanel>();
            // A second grid child means this tab was already filled, so only the scroll panel is
            // reset, to x = -310 with zero clip offset, and no duplicates are added.
            if (itemGrid.GetChild(1))
            {
                itemPanel.transform.localPosition = new Vector2(-310,itemPanel.transform.localPosition.y);
                itemPanel.clipOffset = new Vector2(0,0);
                return;
            }
            foreach (ShopDetailsCfg v in  ShopCfg.Instance.Get(tabID).Details.Values)
            {
                GameObject itemTem = Instantiate(_itemObj) as GameObject;
                itemGrid.AddChild(itemTem.transform);

                itemTem.AddComponent<ShopItem>().Init(v);
            }      
            // Lays out the newly added items in one pass after all are added.
            itemGrid.Reposition();
        }

        void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_shopContext != null)
            { 
                _shopContext.Parent.SetActive(true);
                var parentName=_shopContext.Parent.name;
                // Fetches the component whose type name equals the parent GameObject's name; it
                // must derive from View, or the cast throws.
                View view = (View)_shopContext.Parent.GetComponent(parentName);
                view.RefreshData();
            }
            else
            {
                ViewManager.Ins.ShowView<MainUIPanel>();
            }
            ViewManager.Ins.Destroy<ShopUIPanel>();
        }
        #endregion
        #region AddDelegate
        private void AddDelegate()
        {
            List<EventDelegate> lstText = new List<EventDelegate>();
            lstText.Add(new EventDelegate(() => { OnClick_Close(); }));
            _closeObj.AttachButtonAnimation(lstText);
            for (int i = 0; i < TabsCount; ++i)
            {
                // Stores i + 1, so OnTabClick reads back the same 1-based id that ShopCfg and
                // _tabId use.
                UIContext.Attach(_objTabs[i], i + 1);
                UIEventListener.Get(_objTabs[i]).onClick += OnTabClick;
            }
        }
        public void OnDestroy()
        {
            // Takes the tab click handlers back off, pairing with AddDelegate.
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            for (int i = 0; i < TabsCount; ++i)
            {
                UIEventListener.Get(_objTabs[i]).onClick -= OnTabClick;
            }
        }
        #endregion
    }
}
