/*
 * Builds and runs the title bar that sits on top of a host panel. It finds or instantiates the
 * title prefab under the host object and wires the currency icons, the add-currency buttons, a
 * drop-down navigation menu and the close button to click handlers. It keeps the currency labels
 * in sync through RoleEvent subscriptions. The host object's name, read once in Awake, decides
 * which parts are hidden and how the navigation handlers leave the current screen. The drop-down
 * state lives in the single flag _mIsPopDown: click handlers only change it, and Update applies it
 * to the menu frame and the mask every frame. Awake subscribes to events and OnDestroy removes
 * them, so the two must stay paired.
 */
using UnityEngine;
using Assets.Scripts.Resource;
using Assets.Scripts.Card;
using Assets.Scripts.Backpack;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Role;
using Assets.Scripts.Mail;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using Assets.Scripts.Mission;
using GameServer.Proto.Protocol.JiYiSuo;

namespace Assets.Scripts.UI
{
    public class UITitlePanel : MonoBehaviour
    {
        /// <summary>
        /// Parent name for which Awake hides all three add-currency buttons. It is compared by
        /// exact string equality, so a renamed shop object no longer matches.
        /// </summary>
        private const string ShopPanelName = "ShopUIPanel";

        GameObject _mDiamond, _mCrystal, _mEnergy;
        GameObject _mClose;
        GameObject _mUpBg;
        GameObject _mBtnAddCrystal, _mBtnAddDiamond, _mBtnAddEnergy;

        /// <summary>
        /// One tips popup is shared by all three currency icons; ShowHuoBiTips moves it under
        /// whichever icon was clicked.
        /// </summary>
        GameObject _mTipsItem;

        GameObject _mIconDiamond, _mIconCrystal, _mIconEnergy;

        /// <summary>
        /// Read from the tips sprite once in Awake. Each ShowHuoBiTips resets the sprite to this
        /// size before measuring new text, so an enlarged size from a long message does not carry
        /// over to the next one.
        /// </summary>
        Vector2 _mTipsBaseSize;

        string _mAtlas;

        /// <summary>
        /// Taken from the direct parent of _mRootUITitle. It decides which parts Awake hides and
        /// which view the navigation handlers hide or destroy.
        /// </summary>
        private string _mParentGameObjectName;  // 页面父类名对象的字符串名称

        /// <summary>
        /// The title prefab instance, either found under this object or instantiated in Awake.
        /// Every child reference below is resolved from it through _mUiTitle.
        /// </summary>
        GameObject _mRootUITitle;
        GameObject _mRoot; //总控制节点

        GameObject _mMainBG;

        GameObject _mMenu;  //系拉
        GameObject _mPopDownMenu; //下拉后的底框

        GameObject _mHeroBtn; //英雄按钮
        GameObject _mFormatBtn; //阵容按钮
        GameObject _mInvetoryBtn; //仓库按钮 
        GameObject _mMailBtn;  //邮件按钮
        GameObject _mMissionBtn; //任务按钮
        GameObject _mHalfTransparent;   //半透明遮罩

        /// <summary>
        /// True while the drop-down should be open. OnClickMenu flips it, the navigation handlers
        /// and the mask click clear it, and Update shows or hides the frame and mask from it every
        /// frame.
        /// </summary>
        bool _mIsPopDown;

        /// <summary>
        /// Marker objects whose visibility ShowTiShi sets. The first one is for the drop-down
        /// toggle and the rest are for the individual menu buttons.
        /// </summary>
        GameObject _mXiaLaTiShi;
        GameObject _mHeroTiShi;
        GameObject _mFormatTiShi;
        GameObject _mInvetoryTiShi;
        GameObject _mMailTiShi;
        GameObject _mMissionTiShi;

        /// <summary>
        /// 关闭按钮的事件响应委托
        /// </summary>
        UIEventListener.VoidDelegate _onCloseDelegate;

        /// <summary>
        /// Attaches to.
        /// </summary>
        /// <param name='attachedGameObject'>
        /// Attached game object.
        /// </param>
        public static UITitlePanel AttachTo(GameObject attachedGameObject, UIEventListener.VoidDelegate closeDelegate = null)
        {
            // Reuses an existing UITitlePanel if the object already has one. The close delegate is
            // only read in Start, so a delegate passed after Start has run is stored but never
            // wired to the button.
            UITitlePanel theUITitle = View.AddComponentIfNotExist<UITitlePanel>(attachedGameObject);
            theUITitle._onCloseDelegate = closeDelegate;
            return theUITitle;
        }

        /// <summary>
        /// 设置菜单按钮
        /// </summary>
        /// <param name="menuBtn">Menu button.</param>
        /// <param name="btnCallBack">Button call back.</param>
        public GameObject setMenuButton(GameObject menuBtn, UIEventListener.VoidDelegate btnCallBack = null)
        {
            // Hides the built-in drop-down toggle and clones the given button under the title
            // root. World position is copied after reparenting, so the clone appears where the
            // source was. The optional callback goes on the clone, and the source is then hidden,
            // so the caller must use the returned object.
            _mMenu.SetActive(false);
            GameObject result = GameObject.Instantiate(menuBtn) as GameObject;
            result.transform.parent = UITitleRoot.transform;
            result.transform.localScale = Vector3.one;
            result.transform.position = menuBtn.transform.position;
            result.SetActive(true);
            if (btnCallBack != null)
                UIEventListener.Get(result).onClick = btnCallBack;
            menuBtn.SetActive(false);
            return result;
        }

        public GameObject UITitleRoot
        {
            get
            {
                return _mRootUITitle;
            }
        }

        void Awake()
        {
            // Reuses a title that already exists in the host hierarchy. Otherwise the prefab is
            // loaded, offset by -15 in local z and renamed, so that a later lookup by this exact
            // name finds it instead of the "(Clone)" name.
            _mRootUITitle = PublicFunExt.FindChildGameObject(this.transform, "UITitlePanel");
            if (_mRootUITitle == null)
            {
                PublicFunExt.InstantiateGameObject("UI/UITitlePanel", out _mRootUITitle, this.transform);
                _mRootUITitle.transform.localPosition = _mRootUITitle.transform.localPosition + new Vector3(0, 0, -15);
                _mRootUITitle.name = "UITitlePanel";
            }

            _mIsPopDown = false;

            _mAtlas = "XiaLa_Atlas";

            // Init must run first because every field assigned below comes from this UITitle's
            // members.
            _mUiTitle = new UITitle();
            _mUiTitle.Init(_mRootUITitle);
            _mRoot = _mUiTitle.QB;
            _mClose = _mUiTitle.btn_Return;
            _mUpBg = _mUiTitle.bkUp;

            _mDiamond = _mUiTitle.txt_ZuanShiShu;
            _mCrystal = _mUiTitle.txt_ShuiTelvarelShu;

            _mEnergy = _mUiTitle.txt_TiLiZhi;

            _mBtnAddCrystal = _mUiTitle.btn_AddShuiTelvarel;

            _mBtnAddDiamond = _mUiTitle.btn_AddZuanShi;

            _mBtnAddEnergy = _mUiTitle.btn_AddTiLi;

            _mMenu = _mUiTitle.btn_XiaLa;
            // The drop-down toggle and its frame start hidden. The toggle only appears through
            // SetMenuVisible(true), and setMenuButton hides it again.
            _mMenu.SetActive(false);
            _mPopDownMenu = _mUiTitle.Border;
            _mPopDownMenu.SetActive(false);

            _mHeroBtn = _mUiTitle.btn_YX;

            _mFormatBtn = _mUiTitle.btn_ZR;

            _mInvetoryBtn = _mUiTitle.btn_CK;

            _mMailBtn = _mUiTitle.btn_YJ;

            _mMissionBtn = _mUiTitle.btn_RW;

            _mXiaLaTiShi = _mUiTitle.TiShiDian;
            _mHeroTiShi = _mUiTitle.YXTiShiDian;
            _mFormatTiShi = _mUiTitle.ZRTiShiDian;
            _mInvetoryTiShi = _mUiTitle.CKTiShiDian;
            _mMailTiShi = _mUiTitle.YJTiShiDian;
            _mMissionTiShi = _mUiTitle.RWTiShiDian;

            // This search covers the whole host hierarchy, while EnableUpBackground searches only
            // under the title root.
            _mMainBG = PublicFunExt.FindChildGameObject(this.transform, "BGMain");

            // The mask must exist before its click listener is registered further down.
            CreateHalfTransParentSprite(); //创建全屏透明遮罩
            _mHalfTransparent.SetActive(false);

            _mIconDiamond = _mUiTitle.ZuanShiIcon;
            // Each currency icon gets a BoxCollider sized to its sprite so it can receive clicks.
            // The collider centre is pushed 0.05 further along z from its current value.
            var d_sprt = _mIconDiamond.GetComponent<UISprite>();
            var d_col = View.AddComponentIfNotExist<BoxCollider>(_mIconDiamond);
            d_col.size = new Vector3(d_sprt.width, d_sprt.height, 0);
            d_col.center = new Vector3(d_col.center.x, d_col.center.y, d_col.center.z + 0.05f);
            _mIconCrystal = _mUiTitle.ShuiTelvarelIcon;
            var c_sprt = _mIconCrystal.GetComponent<UISprite>();
            var c_col = View.AddComponentIfNotExist<BoxCollider>(_mIconCrystal);
            c_col.size = new Vector3(c_sprt.width, c_sprt.height, 0);
            c_col.center = new Vector3(c_col.center.x, c_col.center.y, c_col.center.z + 0.05f);
            _mIconEnergy = _mUiTitle.TiLiIcon;
            var e_sprt = _mIconEnergy.GetComponent<UISprite>();
            var e_col = View.AddComponentIfNotExist<BoxCollider>(_mIconEnergy);
            e_col.size = new Vector3(e_sprt.width, e_sprt.height, 0);
            e_col.center = new Vector3(e_col.center.x, e_col.center.y, e_col.center.z + 0.05f);

            CreateTipsItem();

            // The base size must be read here, while the sprite still has its prefab size and
            // before any ShowHuoBiTips resizes it.
            _mTipsBaseSize = _mTipsItem.GetComponent<UISprite>().localSize;
            _mTipsItem.SetActive(false);


            // The icons show the currency tip. The add buttons open a purchase view or an alert,
            // and the five menu buttons navigate. OnDestroy clears every one of these handlers.
            UIEventListener.Get(_mIconCrystal).onClick = (go) => { OnClickShuiTelvarel(go); };
            UIEventListener.Get(_mIconDiamond).onClick = (go) => { OnClickZuanShi(go); };
            UIEventListener.Get(_mIconEnergy).onClick = (go) => { OnClickNengLiang(go); };

            UIEventListener.Get(_mBtnAddCrystal).onClick = OnClickAddShuiTelvarel;
            UIEventListener.Get(_mBtnAddDiamond).onClick = OnClickAddZuanShi;
            UIEventListener.Get(_mBtnAddEnergy).onClick = OnClickAddNengLiang;

            UIEventListener.Get(_mHeroBtn).onClick = OnClickHero;
            UIEventListener.Get(_mFormatBtn).onClick = OnClickFormat;
            UIEventListener.Get(_mInvetoryBtn).onClick = OnClickInventory;
            UIEventListener.Get(_mMailBtn).onClick = OnClickMail;
            UIEventListener.Get(_mMissionBtn).onClick = OnClickMission;

            UIEventListener.Get(_mHalfTransparent).onClick = OnClickHalfTransparent;

            UIEventListener.Get(_mMenu).onClick = OnClickMenu;

            //find parent node name

            _mParentGameObjectName = _mRootUITitle.transform.parent.gameObject.name;

            if (_mParentGameObjectName.Equals(ShopPanelName))
            {
                _mBtnAddCrystal.SetActive(false);
                _mBtnAddDiamond.SetActive(false);
                _mBtnAddEnergy.SetActive(false);
            }

            // On the main panel the upper background, close button and BGMain are hidden. Update
            // also keeps the mask off for this host.
            if (_mParentGameObjectName.Equals("MainUIPanel"))
            {
                _mUpBg.SetActive(false);
                _mClose.SetActive(false);
                _mMainBG.SetActive(false);

            }


            // This runs before LockButtonsUnderLevel, so the mission marker reflects whatever
            // isEnabled value the button has at this point.
            ShowTiShi();

            // 开始的时候设置未开启的按钮为禁用
            LockButtonsUnderLevel(eEvent.None, null);
            // The level listener is only added below level 10. Example: at level 9 the mission
            // button starts disabled, and a LevelChange event to level 10 makes
            // LockButtonsUnderLevel enable it. The listener stays registered until OnDestroy.
            if (RoleMgr.Instance.Level < 10)
            {
                Singleton<EventCenter>.Instance.AddListener(eEvent.LevelChange, LockButtonsUnderLevel);
            }
            // These are static events, so each holds a reference to this component until OnDestroy
            // removes the same handlers.
            RoleEvent.YuanbaoChanged += OnZuanShiChanged;
            RoleEvent.FoodChanged += OnShuiTelvarelChanged;
            RoleEvent.JunLingChanged += OnNengLiangChanged;
            RoleEvent.ZhanLiChanged += OnZhanLiChanged;
            RoleEvent.JiYiLevelChanged += OnJiYiLevelUpgrade;
        }

        
        public void SetMenuVisible(bool bShow)
        {
            _mMenu.gameObject.SetActive(bShow);
        }

        /// <summary>
        /// 打开或隐藏Title上半棒
        /// </summary>
        /// <param name="enable"></param>
        public void EnableUpBackground(bool enable)
        {
            // Only the title root is searched here. If it has no BGMain child, bg is null when
            // SetActive is called.
            GameObject bg = PublicFunExt.FindChildGameObject(UITitleRoot, "BGMain");
            bg.SetActive(enable);
        }

        // 关闭按钮
        void OnCloseButtunClick(GameObject go)
        {
            // This is the default close action. It shows the main panel first, then destroys the
            // View on this same GameObject by its type, so a View component must be present here.
            ViewManager.Ins.ShowView<MainUIPanel>();
            View kView = this.GetComponent<View>();
            ViewManager.Ins.Destroy(kView.GetType());
        }

        void ShowTiShi()
        {
            // The hero marker uses one HeroMgr check. The format marker is lit if any hero option
            // is available or a hero can be added, and the inventory marker is always off.
            bool canUpgradeHero = Singleton<HeroMgr>.Instance.IsHeroUIOptAvailable();
            bool HeroOptionalAvailable = Singleton<HeroMgr>.Instance.IsAnyHeroOptAvailable() || Singleton<HeroMgr>.Instance.IsCanAddHero();


            bool haveNewMails = MailMgr.Instance.haveNewMails;
            //是否有任务的提示
            bool IsTipsOn = TaskMgr.Instance.IsTipsOn;

             

            _mHeroTiShi.SetActive(canUpgradeHero);
            _mFormatTiShi.SetActive(HeroOptionalAvailable);
            _mInvetoryTiShi.SetActive(false);
            _mMailTiShi.SetActive(haveNewMails);
            // The mission marker also requires the button to be enabled. The drop-down marker
            // below ORs the raw task flag without that check, so it can be lit while the mission
            // marker is off.
            _mMissionTiShi.SetActive(_mMissionBtn.GetComponent<UIButtonEx>().isEnabled && IsTipsOn);

            _mXiaLaTiShi.SetActive(canUpgradeHero || HeroOptionalAvailable || haveNewMails || IsTipsOn);
        }

        void CreateHalfTransParentSprite()
        {
            // An existing HalfTransparent child is reused. Otherwise a sprite of fixed size 1136
            // by 640 is built with a matching collider, so a click anywhere in that area lands on
            // the mask. It takes the title's layer and is parented to it.
            _mHalfTransparent = PublicFunExt.FindChildGameObject(this.transform, "HalfTransparent");
            if (_mHalfTransparent == null)
            {
                _mHalfTransparent = new GameObject("HalfTransparent");
                UISprite itemSprite = _mHalfTransparent.AddComponent<UISprite>();
                View.SetUISpriteName(_mHalfTransparent, "BanTouMing_Atlas", "BanTouMing");

                itemSprite.width = (int)1136;
                itemSprite.height = (int)640;

                BoxCollider col = View.AddComponentIfNotExist<BoxCollider>(_mHalfTransparent);
                col.size = new Vector3(itemSprite.width, itemSprite.height, 0);
                col.center = new Vector3(col.center.x, col.center.y, col.center.z + 0.05f);

                _mHalfTransparent.layer = _mRootUITitle.layer;
                _mHalfTransparent.transform.parent = _mRootUITitle.transform;
                _mHalfTransparent.transform.localPosition = Vector3.zero;
                _mHalfTransparent.transform.localScale = Vector3.one;
            }
        }

        void CreateTipsItem()
        {
            // A HuoBiTips_s child found in the hierarchy is reused. Otherwise the prefab is
            // loaded, and setup is skipped if the instantiate-and-cast yields null.
            _mTipsItem = PublicFunExt.FindChildGameObject(this.transform, "HuoBiTips_s");
            if (_mTipsItem == null)
            {
                _mTipsItem = GameObject.Instantiate(Resources.Load("UI/HuoBiTips_s")) as GameObject;
                if (_mTipsItem != null)
                {
                    _mTipsItem.transform.parent = _mRootUITitle.transform;
                    _mTipsItem.layer = _mRootUITitle.layer;
                    _mTipsItem.transform.localPosition = Vector3.zero;
                    _mTipsItem.transform.localScale = Vector3.one;
                }
            }
        }




        void OnDestroy()
        {
            // Each handler is cleared only if its reference was assigned, so OnDestroy still works
            // when Awake stopped early.
            if (_mIconCrystal != null)
            {
                UIEventListener.Get(_mIconCrystal).onClick = null;
            }

            if (_mIconDiamond != null)
            {
                UIEventListener.Get(_mIconDiamond).onClick = null;
            }

            if (_mIconEnergy != null)
            {
                UIEventListener.Get(_mIconEnergy).onClick = null;
            }

            if (_mBtnAddCrystal != null)
            {
                UIEventListener.Get(_mBtnAddCrystal).onClick = null;
            }

            if (_mBtnAddDiamond != null)
            {
                UIEventListener.Get(_mBtnAddDiamond).onClick = null;
            }

            if (_mBtnAddEnergy != null)
            {
                UIEventListener.Get(_mBtnAddEnergy).onClick = null;
            }

            if (_mHeroBtn != null)
            {
                UIEventListener.Get(_mHeroBtn).onClick = null;
            }

            if (_mFormatBtn != null)
            {
                UIEventListener.Get(_mFormatBtn).onClick = null;
            }

            if (_mInvetoryBtn != null)
            {
                UIEventListener.Get(_mInvetoryBtn).onClick = null;
            }

            if (_mMailBtn != null)
            {
                UIEventListener.Get(_mMailBtn).onClick = null;
            }

            if (_mMissionBtn != null)
            {
                UIEventListener.Get(_mMissionBtn).onClick = null;
            }

            if (_mHalfTransparent != null)
            {
                UIEventListener.Get(_mHalfTransparent).onClick = null;
            }

            if (_mMenu != null)
            {
                UIEventListener.Get(_mMenu).onClick = null;
            }

            RoleEvent.YuanbaoChanged -= OnZuanShiChanged;
            RoleEvent.FoodChanged -= OnShuiTelvarelChanged;
            RoleEvent.JunLingChanged -= OnNengLiangChanged;
            RoleEvent.ZhanLiChanged -= OnZhanLiChanged;
            RoleEvent.JiYiLevelChanged -= OnJiYiLevelUpgrade;
            // This runs even if Awake never added the listener, which happens when the level was
            // already 10 or more.
            Singleton<EventCenter>.Instance.RemoveListener(eEvent.LevelChange, LockButtonsUnderLevel);
        }

        //点击返回按钮
        void OnReturn(GameObject kGo)
        {
            PlayClick();
            // The message travels from the title root up through its ancestors.
            // DontRequireReceiver means nothing fails when no ancestor defines OnTitleClickClose.
            _mRootUITitle.gameObject.SendMessageUpwards("OnTitleClickClose", SendMessageOptions.DontRequireReceiver);

        }

        void ShowPopdownMenu()
        {
            // The frame mirrors the flag; Update calls this every frame.
            _mPopDownMenu.SetActive(_mIsPopDown);
        }
        public void HidePopdownMenu()
        {
            // Only the frame is hidden and _mIsPopDown is not cleared. If the flag is still true,
            // the next Update shows the frame again.
            _mPopDownMenu.SetActive(false);
        }

        /// <summary>
        /// 跳转至英雄界面
        /// </summary>
        /// <param name="kGo">Ke.</param>
        void OnClickHero(GameObject kGo)
        {
            // If a HerosPanel already exists, the click only closes the drop-down. Otherwise,
            // unless the host is the hero panel itself, all views are hidden and HerosPanel opens,
            // and the host is then hidden if it is the main panel or destroyed if not. fromWhich
            // checks this object's own name, while the branches check the title's parent name; the
            // two agree when the title sits directly under this object.
            HerosPanel panel = ViewManager.GetInstance().GetView<HerosPanel>();

            if (panel != null)
            {
                _mIsPopDown = false;
                return;
            }

            PlayClick();
            _mIsPopDown = false;

            if (!_mParentGameObjectName.Equals("HerosPanel"))
            {
                ViewManager.GetInstance().HideAll();

                HerosPanel.InParam p = new HerosPanel.InParam();
                p.fromWhich = FromWhichPanel.None;
                if (transform.name == "MainUIPanel")
                {
                    p.fromWhich = FromWhichPanel.MainUIPanel;
                }

                ViewManager.GetInstance().ShowView<HerosPanel>(param: p);

                if (_mParentGameObjectName.Equals("MainUIPanel"))
                {
                    ViewManager.GetInstance().HideView<MainUIPanel>();
                }
                else
                {
                    // GetComponent(string) looks the type up by name, so the host GameObject's
                    // name must equal its View class name. Otherwise view is null at the next
                    // line.
                    View view = (View)_mRootUITitle.transform.parent.gameObject.GetComponent(_mParentGameObjectName);
                    ViewManager.GetInstance().Destroy(view.GetType());
                }
            }
        }

        /// <summary>
        /// 跳转至阵容界面
        /// </summary>
        /// <param name="kGo">Ke.</param>
        void OnClickFormat(GameObject kGo)
        {
            // Unlike the other menu handlers, this one also reactivates an existing formation
            // panel that is hidden and hides the main panel, instead of only closing the
            // drop-down.
            ShangZhenPanel panel = ViewManager.GetInstance().GetView<ShangZhenPanel>();
            if (panel != null)
            {
                if (!panel.IsShow)
                {
                    panel.gameObject.SetActive(true);
                    ViewManager.Ins.HideView<MainUIPanel>();
                }
                
                _mIsPopDown = false;
                return;
            }           

            PlayClick();
            _mIsPopDown = false;

            if (!_mParentGameObjectName.Equals("ShangZhenPanel"))
            {
                ViewManager.GetInstance().HideAll();

                ShangZhenPanel.InParam p = new ShangZhenPanel.InParam();
                p.fromWhich = FromWhichPanel.None;
                if (transform.name == "MainUIPanel")
                {
                    p.fromWhich = FromWhichPanel.MainUIPanel;
                }

                ViewManager.GetInstance().ShowView<ShangZhenPanel>(param: p);

                if (_mParentGameObjectName.Equals("MainUIPanel"))
                {
                    ViewManager.GetInstance().HideView<MainUIPanel>();
                }
                else
                {
                    View view = (View)_mRootUITitle.transform.parent.gameObject.GetComponent(_mParentGameObjectName);
                    ViewManager.GetInstance().Destroy(view.GetType());
                }
            }
        }

        /// <summary>
        /// 跳转至仓库界面
        /// </summary>
        /// <param name="kGo">Ke.</param>
        void OnClickInventory(GameObject kGo)
        {
            BackpackMainPanel panel = ViewManager.GetInstance().GetView<BackpackMainPanel>();

            if (panel != null)
            {
                _mIsPopDown = false;
                return;
            }
            

            PlayClick();
            _mIsPopDown = false;

            if (!_mParentGameObjectName.Equals("BackpackMainPanel"))
            {
                ViewManager.GetInstance().HideAll();

                BackpackMainPanel.InParam p = new BackpackMainPanel.InParam();
                // The backpack always opens on the goods catalog.
                p.currentBPcatalog = EnBackPackPanel.BackpackGoods;
                p.fromWhich = FromWhichPanel.None;
                if (transform.name == "MainUIPanel")
                {
                    p.fromWhich = FromWhichPanel.MainUIPanel;
                }

                ViewManager.GetInstance().ShowView<BackpackMainPanel>(param: p);

                if (_mParentGameObjectName.Equals("MainUIPanel"))
                {
                    ViewManager.GetInstance().HideView<MainUIPanel>();
                }
                else
                {
                    View view = (View)_mRootUITitle.transform.parent.gameObject.GetComponent(_mParentGameObjectName);
                    ViewManager.GetInstance().Destroy(view.GetType());
                }
            }
        }

        /// <summary>
        /// 跳转至邮件界面
        /// </summary>
        /// <param name="kGo">Ke.</param>
        void OnClickMail(GameObject kGo)
        {
            UIEmailPanel panel = ViewManager.GetInstance().GetView<UIEmailPanel>();

            if (panel != null)
            {
                _mIsPopDown = false;
                return;
            }

            PlayClick();
            _mIsPopDown = false;

            if (!_mParentGameObjectName.Equals("UIEmailPanel"))
            {
                ViewManager.GetInstance().HideAll();

                UIEmailPanel.InParam p = new UIEmailPanel.InParam();
                p.fromWhich = FromWhichPanel.None;
                if (transform.name == "MainUIPanel")
                {
                    p.fromWhich = FromWhichPanel.MainUIPanel;
                }

                ViewManager.GetInstance().ShowView<UIEmailPanel>(param: p);

                if (_mParentGameObjectName.Equals("MainUIPanel"))
                {
                    ViewManager.GetInstance().HideView<MainUIPanel>();
                }
                else
                {
                    View view = (View)_mRootUITitle.transform.parent.gameObject.GetComponent(_mParentGameObjectName);
                    ViewManager.GetInstance().Destroy(view.GetType());
                }
            }
        }

        /// <summary>
        /// 跳转至任务界面
        /// </summary>
        /// <param name="kGo">Ke.</param>
        void OnClickMission(GameObject kGo)
        {
            UIMissionMainPanel panel = ViewManager.GetInstance().GetView<UIMissionMainPanel>();
            if (panel != null)
            {
                _mIsPopDown = false;
                return;
            }
            PlayClick();
            _mIsPopDown = false;

            if (!_mParentGameObjectName.Equals("UIMissionMainPanel"))
            {
                ViewManager.GetInstance().HideAll();

                UIMissionMainPanel.InParam p = new UIMissionMainPanel.InParam();
                p.fromWhich = FromWhichPanel.None;
                if (transform.name == "MainUIPanel")
                {
                    p.fromWhich = FromWhichPanel.MainUIPanel;
                }

                // This is the only navigation target opened with an explicit layer, 10.
                ViewManager.GetInstance().ShowView<UIMissionMainPanel>(layer: 10, param: p);

                if (_mParentGameObjectName.Equals("MainUIPanel"))
                {
                    ViewManager.GetInstance().HideView<MainUIPanel>();
                }
                else
                {
                    View view = (View)_mRootUITitle.transform.parent.gameObject.GetComponent(_mParentGameObjectName);
                    ViewManager.GetInstance().Destroy(view.GetType());
                }
            }
        }

        /// <summary>
        /// 全屏遮罩触发
        /// </summary>
        /// <param name="go"></param>
        void OnClickHalfTransparent(GameObject go)
        {
            // Only the flag is cleared here; Update hides the frame and mask on the next frame.
            PlayClick();
            _mIsPopDown = false;
        }

        /// <summary>
        ///  点击菜单 
        /// </summary>
        /// <param name="go">Go.</param>
        void OnClickMenu(GameObject go)
        {
            // Applies the new state at once rather than waiting for Update, and refreshes the
            // markers so they are current when the menu opens.
            _mIsPopDown = !_mIsPopDown;
            ShowPopdownMenu();
            ShowTiShi();

        }

        void OnIsPopDownChanged(bool isPopDown)
        {
            _mHalfTransparent.SetActive(_mIsPopDown);
        }

        void OnClickAddShuiTelvarel(GameObject kGo)
        {
            PlayClick();

            View view = transform.GetComponent<View>();
            // The purchase view is placed one above the host view's highest panel depth so it
            // draws on top. Example: a maximum depth of 5 gives order 6. A View component must be
            // on this object.
            var order = ViewManager.Ins.GetMaxPanelDepth(view) + 1;
            ViewManager.Ins.ShowModalView<UIShopBuyCurrency>(order, UIShopBuyCurrency.CurrencyType.Crystal);
        }


        void OnClickAddZuanShi(GameObject kGo)
        {
            // Diamond top-up only shows an alert and plays no click sound.
            Assets.Scripts.MsgAlert.AlertBox.Show("暂不开放充值，敬请期待");
        }

        void OnClickAddNengLiang(GameObject kGo)
        {
            PlayClick();

            View view = transform.GetComponent<View>();
            var order = ViewManager.Ins.GetMaxPanelDepth(view) + 1;
            ViewManager.Ins.ShowModalView<UIShopBuyCurrency>(order, UIShopBuyCurrency.CurrencyType.Engergy);
        }


        void Start()
        {
            // The labels are filled here rather than in Awake, and afterwards the RoleEvent
            // handlers keep them current.
            int zhanliid = RoleMgr.Instance.GetZhanli();
            int proficiency = 0;
            int level = 0;
            float faith = 0f;
            RoleMgr.Instance.GetLevelFromZhanLi(zhanliid, ref proficiency, ref level, ref faith);

            View.SetLabelText(_mCrystal, RoleMgr.Instance.LiangShi.ToString());
            View.SetLabelText(_mDiamond, RoleMgr.Instance.Yuanbao.ToString());
            // Only the current value is wrapped in NGUI color tags. Example: value 30 with limit
            // 120 gives "[17d8f8]30[-]/120".
            View.SetLabelText(_mEnergy, string.Format("[17d8f8]{0}[-]/{1}", RoleMgr.Instance.JunLing.ToString(), RoleMgr.Instance.GetJunLingLimit()));

            // 可以修改点击close按钮后的事件.默认点击就会关闭Title,返回到mainUi
            if (_onCloseDelegate != null)
            {
                // A delegate from AttachTo always wins. Otherwise the default close is installed
                // only if nothing has set a handler on the button yet, so a handler assigned
                // elsewhere before Start is kept.
                UIEventListener.Get(_mClose).onClick = _onCloseDelegate;
            }
            else
                if (_mRootUITitle != null && UIEventListener.Get(_mClose).onClick == null)
                    UIEventListener.Get(_mClose).onClick = this.OnCloseButtunClick;
        }

        /// <summary>
        /// 回调函数---- 当记忆升级回包的消息处理
        /// </summary>
        /// <param name="msg">回包中的数据</param>
        private void OnJiYiLevelUpgrade(SJiYiUpgrade msg)
        {
            // Failed upgrade responses are ignored. On success the current zhanli is fed through
            // OnZhanLiChanged, the same path as a ZhanLiChanged event.
            if (false == msg.ActionResult)
            {
                return;
            }

            // 直接刷新一次战力显示
            int zhanliid = RoleMgr.Instance.GetZhanli();
            OnZhanLiChanged(zhanliid);
        }

        void OnZuanShiChanged(int v)
        {
            // Each change event sends the new value, which replaces the label text directly
            // without reading RoleMgr again.
            View.SetLabelText(_mDiamond, v.ToString());
        }

        void OnShuiTelvarelChanged(long v)
        {
            View.SetLabelText(_mCrystal, v.ToString());
        }

        void OnZhanLiChanged(int v)
        {
            UpdateZhanliInfo(v);
        }

        void OnNengLiangChanged(int v)
        {
            // Uses the same format as Start, so changing one format means changing both.
            View.SetLabelText(_mEnergy, string.Format("[17d8f8]{0}[-]/{1}", v, RoleMgr.Instance.GetJunLingLimit()));
        }

        void Update()
        {
            // 下拉菜单显示
            ShowPopdownMenu();
            // Because the mask and frame are reapplied every frame, handlers only need to change
            // _mIsPopDown. The main-panel check comes after, so the mask never shows on that host.
            _mHalfTransparent.SetActive(_mIsPopDown);

            if (_mParentGameObjectName.Equals("MainUIPanel"))
            {
                _mHalfTransparent.SetActive(false);
            }




            // Any left press starts the hide check for the currency tip. A press on the tip itself
            // keeps it open.
            if (Input.GetMouseButtonDown(0))    //如果鼠标左键按下
            {
                CheckToHideHuoBiTips();
            }
        }

        void UpdateZhanliInfo(int zhanLi)
        {

            int proficiency = 0;
            int level = 0;
            float faith = 0f;
            // The values come back through the ref arguments, which start at zero.
            RoleMgr.Instance.GetLevelFromZhanLi(zhanLi, ref proficiency, ref level, ref faith);
        }

        void PlayClick()
        {
            // Every click sound in this panel goes through this call. The diamond add button and
            // the icon tips do not use it.
            AudioMgr.Instance.PlayClickButton();
        }

        void OnClickShuiTelvarel(GameObject go)
        {
            // Each icon passes its own string id and itself, so the tip opens under whichever icon
            // was clicked.
            ShowHuoBiTips(StringsConst.TIPS_LIANG_SHI, go);
        }

        void OnClickZuanShi(GameObject go)
        {
            ShowHuoBiTips(StringsConst.TIPS_YUAN_BAO, go);
        }

        void OnClickNengLiang(GameObject go)
        {
            ShowHuoBiTips(StringsConst.TIPS_JUN_LING, go);
        }

        void ShowHuoBiTips(int stringId, GameObject parent)
        {
            // Stored text holds a literal backslash-n sequence, which is turned into a real line
            // break here.
            string msg = Utils.GetString(stringId).Replace("\\n", "\n");

            _mTipsItem.transform.parent = parent.transform;
            UISprite sprite = _mTipsItem.GetComponent<UISprite>();
            sprite.width = (int)_mTipsBaseSize.x;
            sprite.height = (int)_mTipsBaseSize.y;

            // Brings the tip's collider forward so it can be hit by the raycast in
            // CheckToHideHuoBiTips. A missing WenZi child makes the next lookup fail.
            _mTipsItem.GetComponent<BoxCollider>().center = new Vector3(0, 0, -4);
            UILabel label = _mTipsItem.transform.FindChild("WenZi").gameObject.GetComponent<UILabel>();
            // ResizeFreely lets the label take the natural single-line width of the text, which
            // the width check below measures.
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.text = msg;
            //检测文字长度，处理tips底图
            if (label.localSize.x > 260)
            {
                // Text wider than 260 wraps at 260 and grows in height. The sprite then adds
                // padding: a label height of 40 gives a sprite height of 16+40+17=73, and width
                // 260 gives 15+260+13=288. Shorter text keeps the base size reset above.
                label.overflowMethod = UILabel.Overflow.ResizeHeight;
                label.width = 260;
                label.MakePixelPerfect();
                sprite.height = Mathf.CeilToInt(16 + label.height + 17);
                sprite.width = Mathf.CeilToInt(15 + label.width + 13);
                sprite.MakePixelPerfect();
            }
            // Shifts the tip half its width right and half its height down from the icon's origin.
            _mTipsItem.transform.localPosition = new Vector3(sprite.localSize.x / 2, -sprite.localSize.y / 2);

            _mTipsItem.SetActive(true);
        }

        void HideHuoBiTipsObj()
        {
            _mTipsItem.SetActive(false);
        }

        void CheckToHideHuoBiTips()
        {
            // Casts a ray from the camera found at "UI Root/Camera" with a range of 200. The tip
            // stays open only when the first hit object's name is exactly HuoBiTips. Any other
            // hit, or no hit, hides it.
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 0;
            Camera cam = GameObject.Find("UI Root/Camera").camera;

            Ray ray = cam.ScreenPointToRay(mousePos);
            RaycastHit hit;
            bool bHit = Physics.Raycast(ray, out hit, 200);
            if (bHit && hit.collider.gameObject.name.Equals("HuoBiTips"))
                return;

            HideHuoBiTipsObj();
        }

        private void HideMainUIPanel()
        {
            ViewManager.GetInstance().HideView<MainUIPanel>();
        }

        private void LockButtonsUnderLevel(eEvent type, System.Object o)
        {
            // Below level 10 the mission button is disabled, and at 10 or above it is enabled.
            // Example: level 9 gives false, and level 10 gives true.
            if (RoleMgr.Instance.Level < 10)
            {
                _mMissionBtn.GetComponent<UIButtonEx>().isEnabled = false;
            }
            else
            {
                _mMissionBtn.GetComponent<UIButtonEx>().isEnabled = true;
            }
        }

        /// <summary>
        /// Created in Awake before any other member uses it. It supplies every child reference the
        /// panel works with.
        /// </summary>
        UITitle _mUiTitle;
    }
}
