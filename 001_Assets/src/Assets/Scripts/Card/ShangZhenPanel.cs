/*
 * Drives the formation hero panel for the hero chosen from the formation strip. It shows that
 * hero's 3D model, level, power, attack, defense and life, the three equipment slots, six head
 * frames, and a right panel with three tabs: active skill plus weapon privilege skill, armour and
 * decoration privilege skills, and combine heroes. Awake caches child objects and wires clicks and
 * manager events. onShow then runs Begin, which picks the first placed hero through InitHero and
 * ChangeSelectHero. The shared fields _mSelectPosId, _mSelectHeroId and _mSelectHeroInfo feed
 * every display and click method. They are rewritten by server responses and by the public
 * ShowAfter* refresh methods, and onDestroy removes the manager subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.Equipment;
using Assets.Scripts.Guide;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 上阵面板
    //      上阵界面的主色调应与布阵界面一致
    /// </summary>
    public class ShangZhenPanel : View
    {
        #region Variable

        /// <summary>
        /// Number of right-panel tabs. GetTabObjs builds Tab1..Tab3 and Content1..Content3 from it,
        /// and tabs carry 1-based ids (1..3) through UIContext so they match the cases in
        /// ShowWhichItem.
        /// </summary>
        private const int mTabsCount = 3;
        /// <summary>
        /// Size of mTeXingObjs. GetTeXingObjs fills one entry per child of Content2, while
        /// ShowSpeciality and RemoveDelegate walk all eight, so Content2 is expected to hold
        /// exactly eight TeXing children.
        /// </summary>
        private const int mTeXingMaxNum = 8;
        /// <summary>
        /// 最大武将数量
        /// </summary>
        private const int MMaxWuJiangNum = 6;
        /// <summary>
        /// Root of the hero model view; its HeroModel3DCam renders the selected hero's config, and
        /// its Texture child is re-enabled after returning from level up or advance.
        /// </summary>
        private Transform _mModel3DTrans;
        private HeroModel3DCam _mModel3DCamScript;
        private Transform _mHeroZhanDouLi;
        private Transform _mHeroLevel;
        private Transform _mHeroName;
        private UILabel _mAttackLabel;
        private UILabel _mDefenseLabel;
        private UILabel _mXueLiangLabel;
        /// <summary>
        /// Shared attribute tip box; LookShuXing moves it under whichever stat label was clicked
        /// and Update hides it on mouse presses.
        /// </summary>
        private Transform _mShuXingTipsTrans;
        /// <summary>
        /// Local offset the tip box gets after being reparented under a clicked label, so it sits
        /// at the same spot relative to every label.
        /// </summary>
        private readonly Vector3 _mShuXingTipsLocPos = new Vector3(139.6f, 63.7f, 0f);

        /// <summary>
        /// The three tab arrays are parallel and indexed 0..2: the tab button, its Select highlight
        /// child, and the content page it opens.
        /// </summary>
        private GameObject[] mTabObjs;
        private GameObject[] mTabContentSelObjs;
        private GameObject[] mTabContentObjs;

        /// <summary>
        /// Labels of Content1 (the first tab) that ShowUniqueSkill fills with the selected hero's
        /// first skill.
        /// </summary>
        private UILabel mLabelJueZhaoName;
        private UILabel mLabelJueZhaoDesc;
        private GameObject mGoJueZhaoDetailsObj;

        private UILabel mLabelCostShiQi;

        private UILabel mPrivilegeName;
        private UILabel mPrivilegeText;

        /// <summary>
        /// TeXing1..TeXing8 slots of Content2; ShowSpeciality uses slot 0 for the armour privilege
        /// skill and slot 1 for the decoration privilege skill.
        /// </summary>
        private GameObject[] mTeXingObjs;

        /// <summary>
        /// Scroll list on the third tab; ShowCombine clears and refills it with one CombineHeroCell
        /// per combine group of the selected hero.
        /// </summary>
        private UIScrollPanel mUiScrollPanel;

        private CombineHeroCell mCell;

        /// <summary>
        /// Right side panel; it is shown alternately with _mEquipActionsObj (see
        /// SetHeroRightPanelVisible).
        /// </summary>
        private GameObject _mHeroRightPanel;

        private GameObject _mShengJiObj;
        private GameObject _mJinJieObj;
        private GameObject _mHeroExchangeObj;

        private GameObject _mEquipWuQi;
        private GameObject _mEquipKuiJia;
        private GameObject _mEquipBingFu;
        /// <summary>
        /// 装备ItemType类型，方便遍历操作
        /// </summary>
        private Dictionary<EnumItemType, HeroEquipItem> _mHeroEquipItemDic;

        /// <summary>
        /// Head frames keyed by formation position 1..6, filled in FindObjs. ShowSelectHero and
        /// ShowHeroHeadItemEx index it by position id, so every position they receive must be in
        /// that range.
        /// </summary>
        private Dictionary<int, HeroHeadItem> _mHeroHeadItemDic;
        /// <summary>
        /// The selected position, hero id and HeroInfo are set together by ChangeSelectHero; most
        /// display methods read the id, while ShowHero and the click handlers read the cached
        /// HeroInfo.
        /// </summary>
        private int _mSelectPosId;
        private long _mSelectHeroId;
        private HeroInfo _mSelectHeroInfo;
        private GameObject _mEquipActionsObj;
        private GameObject _mExchangeEquipObj;
        private GameObject _mEquipUpgrade;
        private GameObject _mEquipRecast;
        /// <summary>
        /// Starts one past Decoration; ChangeSelectHeroEquip overwrites it, and
        /// OnClick_ExchangeEquip and OnSTakeOnEquip pass the current value on unchanged.
        /// </summary>
        private EnumItemType _mCurEquipType = EnumItemType.Decoration + 1;
        
        private Equipment.Equipment _mCurClickEquip;
        public int _mReturnPanelFlag = -1;

        /// <summary>
        /// Setting through the property also refreshes the strengthen and recast red dots. Code
        /// that writes _mCurClickEquip directly, as ShowAfterEquipTakeOn and
        /// RefreshAfterEquipChange do, skips that refresh, so RefreshAfterEquipChange calls
        /// ShowCurEquipRedFlag itself.
        /// </summary>
        public Equipment.Equipment CurClickEquip
        {
            get { return _mCurClickEquip; }
            set
            {
                _mCurClickEquip = value;
                ShowCurEquipRedFlag();
            }
        }

        #region effects
        /// <summary>
        /// 功能按键解锁特效，只播放一次
        /// </summary>
        private GameObject _mUnlockEfxPrefab;
        /// <summary>
        /// Return button inside the UITitlePanel; AddDelegate assigns its click with = so it
        /// replaces any handler already on that listener.
        /// </summary>
        private GameObject _mCloseObj;
        #endregion

        /// <summary>
        /// Selection frame; ShowSelectHero reparents it under the selected head item and zeroes its
        /// local position.
        /// </summary>
        private Transform _mSelectKuangTrans;
        private Transform _mCurTrans;
        /// <summary>
        /// 1-based id of the right tab on screen. ShowCurSelectHero redraws this tab on every
        /// refresh, and InitHero resets it to 1.
        /// </summary>
        private int _mCurItemNum;

        /// <summary>
        /// UI camera used by Update to raycast left mouse presses.
        /// </summary>
        private Camera _mMainCam2D;

        private GameObject _mShengJiFlag;
        private GameObject _mJinJieFlag;
        private GameObject _mFuJiangFlag;
        //装备红点
        private GameObject _mEquipAddLevelFlag;
        private GameObject _mEquipAdvanceFlag;
        //上阵武将头像红点
        private GameObject[] _mHerosRedFlag;
        
        private UITitlePanel mTitlePanel;
        /// <summary>
        /// Set in onShow from the show parameter; fromWhich decides whether the title menu is
        /// visible and which panel OnClick_Close restores.
        /// </summary>
        public InParam mInParam;

        public class InParam
        {
            public FromWhichPanel fromWhich;
        }
        #endregion

        #region Function

        /// <summary>
        /// The order matters. _mCurTrans must be cached before FindObjs, which resolves every child
        /// through it. FindObjs and FindFlagObjs must run before AddDelegate, which attaches
        /// listeners to the objects they found. addView registers the panel so ShowHeroEquipsEx can
        /// find it through ViewManager.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
            _mCurTrans = transform;
            FindObjs();
            FindFlagObjs();
            AddDelegate();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            // Callers must pass an InParam; with a null param the fromWhich read on the next line
            // throws.
            mInParam = (InParam)param;
            mTitlePanel.SetMenuVisible(mInParam.fromWhich == FromWhichPanel.MainUIPanel);
            // Hero selection is not done here but deferred to the Begin coroutine, which waits a
            // few frames first.
            StartCoroutine(Begin());
        }

        protected override void onHide(Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);
        }

        /// <summary>
        /// Each bare yield return true waits one frame. Any EquipInfoPanel2 left over from an
        /// earlier visit is destroyed first. Three frames pass before InitHero selects the first
        /// placed hero, and one more before the button visibility and the guide show events run.
        /// </summary>
        IEnumerator Begin()
        {
            if (ViewManager.Ins.GetView<EquipInfoPanel2>() != null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel2>();
            }
            yield return true;
            yield return true;
            yield return true;
            InitHero();
            yield return true;
            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();

            GuideEvent.Instance.ShangZhenOnShow();
            GuideEvent.Instance.ShangZhenFuJiangShow();
            yield return true;
        }

        //T_T已更换UI显示顺序
        private void FindObjs()
        {
            //注意：UI调用层次以这里、ViewManager的顺序为准，想怎么调整手动加，别去修改，我写的主打一个煞笔又好用
            //ShowTitleInfo放在第一位，剩下的都没有规律，加吧你
            ShowTitleInfo();
            // The model root is forced active here, before _mModel3DTrans is resolved later in
            // this method.
            transform.Find("Model3D").gameObject.SetActive(true);
            // Prefab for the unlock effect that CheckIsHerosOpen instantiates under a newly opened
            // head frame.
            _mUnlockEfxPrefab = Resources.Load("UI/ShangZhenUnlockEFX") as GameObject;
            // The scene must contain "UI Root/Camera" with a Camera, or this line throws during
            // Awake.
            _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            _mSelectKuangTrans = _mCurTrans.Find("XuanZeKuang");
            _mAttackLabel = _mCurTrans.Find("ShuXing/txt_GongJi").GetComponent<UILabel>();
            _mDefenseLabel = _mCurTrans.Find("ShuXing/txt_FangYu").GetComponent<UILabel>();
            _mXueLiangLabel = _mCurTrans.Find("ShuXing/txt_XueLiang").GetComponent<UILabel>();
            _mShuXingTipsTrans = _mCurTrans.Find("ShuXing/Tips");

            _mEquipWuQi = _mCurTrans.Find("ZhuangBei/WuQi").gameObject;
            _mEquipKuiJia = _mCurTrans.Find("ZhuangBei/KuiJia").gameObject;
            _mEquipBingFu = _mCurTrans.Find("ZhuangBei/BingFu").gameObject;
            // Maps each of the three slot types to its HeroEquipItem. ShowHeroEquipsEx and
            // ChangeSelectHero iterate this map, so a new slot only needs an entry here.
            _mHeroEquipItemDic = new Dictionary<EnumItemType, HeroEquipItem>();
            _mHeroEquipItemDic[EnumItemType.Weapon] = AddComponentIfNotExist<HeroEquipItem>(_mEquipWuQi);
            _mHeroEquipItemDic[EnumItemType.Armour] = AddComponentIfNotExist<HeroEquipItem>(_mEquipKuiJia);
            _mHeroEquipItemDic[EnumItemType.Decoration] = AddComponentIfNotExist<HeroEquipItem>(_mEquipBingFu);

            _mHeroHeadItemDic = new Dictionary<int, HeroHeadItem>();
            // Head frames are named HeadFrame + 1..6 and stored under keys 1..6, matching the
            // formation position ids used elsewhere.
            for (int i = 0; i < MMaxWuJiangNum; i++)
            {
                string whichHead = HeadFrame + (i + 1);
                _mHeroHeadItemDic[i + 1] = AddComponentIfNotExist<HeroHeadItem>(_mCurTrans.Find(whichHead).gameObject);
            }

            _mHeroRightPanel = _mCurTrans.Find("HeroRightPanel").gameObject;
            mLabelJueZhaoName =
                _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1").Find("Name").GetComponent<UILabel>();
            mLabelCostShiQi =
                _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1")
                    .Find("CostShiQiValue")
                    .GetComponent<UILabel>();
            mLabelJueZhaoDesc =
                _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1").Find("Text").GetComponent<UILabel>();
            mGoJueZhaoDetailsObj = _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1/Details").gameObject;

            mPrivilegeName =
                _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1/PrivilegeName")
                    .GetComponent<UILabel>();
            mPrivilegeText =
                _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1/PrivilegeText")
                    .GetComponent<UILabel>();
            // Combine list setup: 420x90 cells with a 5 gap, and the list is emptied once before
            // any hero is shown.
            mUiScrollPanel =
                AddComponentIfNotExist<UIScrollPanel>(
                    _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content3/Bg").gameObject);
            mUiScrollPanel.addTestCell = false;
            mUiScrollPanel.Clear();
            mUiScrollPanel.SetCellSize(420, 90);
            mUiScrollPanel.SetGap(5);
            // The template cell gets a CombineHeroCell component; ShowCombine expects every cell
            // returned by MakeCell to carry one.
            mCell =
                AddComponentIfNotExist<CombineHeroCell>(
                    _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content3/Bg/panel/m_cell").gameObject);

            _mShengJiObj = _mCurTrans.Find("HeroRightPanel/ShengJi").gameObject;
            _mJinJieObj = _mCurTrans.Find("HeroRightPanel/JinJie").gameObject;
            _mHeroExchangeObj = _mCurTrans.Find("HeroRightPanel/HuanRen").gameObject;

            // This path lives under the UITitlePanel that Awake attaches before FindObjs runs.
            _mCloseObj = transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject;

            _mEquipActionsObj = _mCurTrans.Find("EquipActions").gameObject;
            _mExchangeEquipObj = _mCurTrans.Find("EquipActions/ExchangeEquip").gameObject;
            _mEquipUpgrade = _mCurTrans.Find("EquipActions/QiangHua").gameObject;
            _mEquipRecast = _mCurTrans.Find("EquipActions/ChongZhu").gameObject;
            GetTabObjs();
            GetTeXingObjs();

            _mModel3DTrans = _mCurTrans.Find("Model3D");
            _mModel3DCamScript = _mModel3DTrans.GetComponent<HeroModel3DCam>();

            _mHeroZhanDouLi = _mCurTrans.Find("ModelInfo/ZhanDouLi_Value");
            _mHeroLevel = _mCurTrans.Find("ModelInfo/Level");
            _mHeroName = _mCurTrans.Find("ModelInfo/Name");

            // The attribute background opens UITipHeroProp for the selected hero id. That id is
            // only set once Begin has selected a hero.
            UIEventListener.Get(transform.Find("buttonBkAttribute").gameObject).onClick = OnClickHeroProp;
        }

        private void OnClickHeroProp(GameObject go)
        {
            ViewManager.Ins.ShowView<UITipHeroProp>(LAYER_WAITTING, _mSelectHeroInfo.Id);
        }

        /// <summary>
        /// Fills the three tab arrays at matching indices 0..2, so SelectTab can toggle a tab's
        /// highlight and content with one index.
        /// </summary>
        private void GetTabObjs()
        {
            mTabObjs = new GameObject[mTabsCount];
            mTabContentObjs = new GameObject[mTabsCount];
            mTabContentSelObjs = new GameObject[mTabsCount];
            Transform rightTransform = _mCurTrans.Find("HeroRightPanel");
            for (int i = 0; i < mTabsCount; i++)
            {
                string tabName = "Tab" + (i + 1);
                mTabObjs[i] = rightTransform.Find(string.Format("TabAndContent/Tabs/{0}", tabName)).gameObject; //Tab1
                mTabContentSelObjs[i] = rightTransform.Find(string.Format("TabAndContent/Tabs/{0}/Select", tabName)).gameObject; //Tab1
                string contentTabName = "Content" + (i + 1);
                mTabContentObjs[i] = rightTransform.Find(string.Format("TabAndContent/Contents/{0}", contentTabName)).gameObject;
            }
        }

        /// <summary>
        /// Binds TeXing1..TeXingN by name, where N is Content2's child count; every child is
        /// expected to follow that naming.
        /// </summary>
        private void GetTeXingObjs()
        {
            mTeXingObjs = new GameObject[mTeXingMaxNum];
            Transform content2Trans = _mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content2");
            int teXingNum = content2Trans.childCount;
            for (int i = 0; i < teXingNum; i++)
            {
                string textName = "TeXing" + (i + 1);
                mTeXingObjs[i] = content2Trans.Find(textName).gameObject;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        //检测当前解锁的武将数量并刷新2~5个小锁的状态
        private void CheckIsHerosOpen()
        {
            string _playerAccount = PlayerAccountsMgr.GetPlayerCurAccount();
            for (int i = 2; i <= FormationMgr.Instance.MaxHeroNum; i++) //!!!!再改动此处需要改动VerticalShangZhenPanelUITroopInfo中的条件
            {
                if (PlayerAccountsMgr.IsFristOpenHero(i))
                {
                    GameObject unlockEFXObj = Instantiate(_mUnlockEfxPrefab) as GameObject;
                    if (unlockEFXObj != null)
                    {
                        unlockEFXObj.transform.parent = _mHeroHeadItemDic[i].transform;
                        unlockEFXObj.transform.localPosition = Vector3.zero;
                        unlockEFXObj.transform.localScale = Vector3.one;
                        unlockEFXObj.transform.localEulerAngles = Vector3.zero;
                        unlockEFXObj.SetActive(true);

                        // The position is marked as seen only after the effect was created; a
                        // failed Instantiate leaves it flagged, so the next check tries again.
                        PlayerAccountsMgr.SetFirstOpenHero(i);

                        StartCoroutine(DelayDestroyObj(unlockEFXObj, 3.0f));
                    }
                    else
                    {
                        GameDebug.LogError("--->ShangZhenPanel.CheckIsHerosOpen.index: " + i + " Instantiate _mUnlockEFXPrefab null.");
                    }
                }
            }
        }

        private void ShowTitleInfo()
        {
            AddComponentIfNotExist<UITitlePanel>(transform.gameObject);
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// Resets to the first tab and selects the first placed hero. needResetItemId is true, so
        /// the equipment slots also reset their item ids.
        /// </summary>
        private void InitHero()
        {
            _mCurItemNum = 1; //选择显示技能详情
            //选择第一个携带武将
            _mSelectHeroId = FormationMgr.Instance.GetFirstPlaceHeroId();
            _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
            ChangeSelectHero(_mSelectPosId, _mSelectHeroId, true);
        }

        /// <summary>
        /// 是否需要显示升级按钮
        /// </summary>
        private void IsShowShengJiBtn()
        {
            if (Main.Ins.IsOpenGuide)
            {
                if (FormationMgr.Instance.MaxLv >= 5)
                {
                    _mShengJiObj.SetActive(true);
                }
                else
                {
                    _mShengJiObj.SetActive(false);
                }
            }
            else
            {
                _mShengJiObj.SetActive(true);
            }
        }
        
        /// <summary>
        /// 显示进阶按钮
        /// </summary>
        private void ShowJinJieBtn()
        {
            // Advance button visibility is decided entirely by the guide's IsCanJinJie.
            _mJinJieObj.SetActive(GuideEvent.Instance.IsCanJinJie());
        }

        /// <summary>
        /// 显示副将按钮
        /// </summary>
        private void ShowFuJiangBtn()
        {
        }

        private void OnShowFuJiangBtn()
        {
        }

        /// <summary>
        /// Redraws after the level-up flow: the model texture is re-enabled, and only the position
        /// id is taken from the argument. _mSelectHeroId and _mSelectHeroInfo stay as they were, so
        /// ShowHero redraws the same hero.
        /// </summary>
        public void ShowAfterShengJi(int curHeroPosId)
        {
            GuideEvent.Instance.ShangZhenOnShow();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;
            //T_T已更换选中武将不改变
            _mSelectPosId = curHeroPosId;
            ShowHero();

            GuideEvent.Instance.ShangZhenFuJiangShow();

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        /// <summary>
        /// Redraws the cached hero and the three buttons without changing the selection.
        /// </summary>
        public void ShowAfterTiHuan()
        {
            GuideEvent.Instance.ShangZhenOnShow();
            ShowHero();

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        /// <summary>
        /// Goes through InitHero instead of ShowHero, which reselects the first placed hero and
        /// resets to the first tab.
        /// </summary>
        public void ShowAfterXiaZhen()
        {
            GuideEvent.Instance.ShangZhenOnShow();
            InitHero();

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        /// <summary>
        /// Same redraw as ShowAfterShengJi, but it leaves _mSelectPosId unchanged.
        /// </summary>
        public void ShowAfterJinJie(int curHeroPosId)
        {
            GuideEvent.Instance.ShangZhenOnShow();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;
            ShowHero();

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        /// <summary>
        /// The redraw goes through ShowCurSelectHero with the cached HeroInfo.
        /// </summary>
        public void ShowAfterEquipTakeOn()
        {
            GuideEvent.Instance.ShangZhenOnShow();
            ShowCurSelectHero(_mSelectHeroInfo);

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();

            if (_mCurClickEquip != null && ViewManager.Ins.GetView<EquipInfoPanel2>() != null)
            {
                // ToList()[0] throws if the hero now has no item of that type; this runs only
                // while an item was clicked and EquipInfoPanel2 is open.
                _mCurClickEquip =
                    FormationMgr.Instance.GetEquipByWuJiangId(_mSelectHeroId, _mCurClickEquip.Type)
                        .ToList()[0]; //防止装备替换之后显示的不是新装备
            }
        }

        /// <summary>
        /// Restores the right panel and hides the equipment action bar before redrawing, the
        /// reverse of what SetHeroRightPanelVisible(false) sets.
        /// </summary>
        public void ShowAfterEquipTakeOff()
        {
            _mHeroRightPanel.SetActive(true);
            GuideEvent.Instance.ShangZhenOnShow();
            _mEquipActionsObj.SetActive(false);
            ShowCurSelectHero(_mSelectHeroInfo);

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        public void ShowAfterEquipClose()
        {
            GuideEvent.Instance.ShangZhenOnShow();

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        /// <summary>
        /// Switches back from the equipment action bar to the right panel and refreshes the
        /// buttons, without redrawing the hero.
        /// </summary>
        public void ShowAfterEquipInfo()
        {
            _mHeroRightPanel.SetActive(true);
            _mEquipActionsObj.SetActive(false);

            ShowJinJieBtn();
            IsShowShengJiBtn();
            ShowFuJiangBtn();
        }

        public void RefreshHerosData()
        {
        }

        /// <summary>
        /// 自己处理事件
        /// </summary>
        private void AddDelegate()
        {
            // The close button is assigned with = while the other buttons use +=.
            UIEventListener.Get(_mCloseObj).onClick = (btn) =>
            {
                OnClick_Close();
            };
            UIEventListener.Get(_mShengJiObj).onClick += OnClick_ShengJi;
            UIEventListener.Get(_mJinJieObj).onClick += OnClick_JinJie;
            UIEventListener.Get(_mCurTrans.Find("HeroRightPanel/FuJiang").gameObject).onClick += go => OnClick_FuJiang();
            UIEventListener.Get(_mCurTrans.Find("HeroRightPanel/ArmyUp").gameObject).onClick += OnArmyUp;
            UIEventListener.Get(_mCurTrans.Find("HeroRightPanel/ArmyExpand").gameObject).onClick += OnArmyExpand;

            // The hero exchange and skill detail buttons are bound through AttachButtonAnimation
            // with EventDelegates instead of UIEventListener, so their handlers take no
            // GameObject.
            var buttonEvents = new List<EventDelegate>();
            buttonEvents.Add(new EventDelegate(OnClick_HeroExchange));
            PublicFunExt.AttachButtonAnimation(_mHeroExchangeObj, buttonEvents);


            // Each tab stores its 1-based id through UIContext; OnClick_RightTab reads it back to
            // pick the page.
            for (int i = 0; i < 3; i++)
            {
                GameObject iTemp = mTabObjs[i].gameObject;
                UIContext.Attach(iTemp, i + 1);
                UIEventListener iTempListener = UIEventListener.Get(iTemp);
                iTempListener.onClick += OnClick_RightTab;
            }
            UIEventListener.Get(_mExchangeEquipObj).onClick += OnClick_ExchangeEquip;
            
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(OnClick_JueZhaoDetails));
            PublicFunExt.AttachButtonAnimation(mGoJueZhaoDetailsObj, list);

            //Shuxing 
            UIEventListener.Get(_mHeroLevel.gameObject).onClick += OnClick_Level;
            UIEventListener.Get(_mHeroZhanDouLi.gameObject).onClick += OnClick_ZhanLi;
            UIEventListener.Get(_mAttackLabel.gameObject).onClick += OnClick_GongJi;
            UIEventListener.Get(_mDefenseLabel.gameObject).onClick += OnClick_FangYu;
            UIEventListener.Get(_mXueLiangLabel.gameObject).onClick += OnClick_XueLiang;


            //装备操作
            UIEventListener.Get(_mEquipUpgrade).onClick += OnEquipUpgradeClick;
            UIEventListener.Get(_mEquipRecast).onClick += OnEquipRecastClick;


            // The guide event is subscribed only when the guide is open, and RemoveDelegate checks
            // the same flag. Main.Ins.IsOpenGuide must not change between Awake and destruction,
            // or the add and remove fall out of step.
            if (Main.Ins.IsOpenGuide)
            {
                GuideEvent.Instance.ShangZhenShowFuJiangBtn += OnShowFuJiangBtn;
            }
            // Each manager and message subscription below has a matching removal in
            // RemoveDelegate. Any new one must be added there too, since the singletons keep
            // holding this handler.
            FormationMgr.Instance.STakeOnEquipHandler += OnSTakeOnEquip;
            FormationMgr.Instance.STakeOffEquipHandler += OnSTakeOffEquip;
            EquipmentMgr.Instance.OnSEquipUpgradeEvent += OnSEquipUpgradeEvent;
            EquipmentMgr.Instance.OnSEquipAdvanceEvent += OnSEquipRecastEvent;
            FormationEvent.OnFormationChanged += OnFormationChanged;
            MsgEx<SCardShengJi>.handler += OnSCardShengJi;
            HeroMgr.Instance.SCardShengPinEvent += OnSCardShengPin;
            HeroMgr.Instance.OnSArmyUpgradeEvent += OnArmyUpgrade;
        }

        /// <summary>
        /// 兵团升级
        /// </summary>
        /// <param name="go"></param>
        private void OnArmyUp(GameObject go)
        {
            //两种情况，兵团卡片已经完成入队且已升级的情况下，策划改为自动升级，不需要此画面了
            //兵团卡片已带入战斗，但兵团卡片没有升级和扩展兵团容量的情况下
            //兵团卡片已带入战斗，但没有进行任何战斗就进行了升级，兵团卡片经验为0，兵团卡片等级就不能进行升级了
            ViewManager.Ins.ShowModalView<ArmyLevelUpPanel>(30, _mSelectHeroInfo);

        }

        /// <summary>
        /// 兵团扩充
        /// </summary>
        /// <param name="go"></param>
        private void OnArmyExpand(GameObject go)
        {
            // Opens the capacity expand panel on layer 30 with the selected hero's cached
            // HeroInfo.
            ViewManager.Ins.ShowView<ArmyCapacityExpandPanel>(30, _mSelectHeroInfo);
        }

        /// <summary>
        /// 交换前如果被交换的武将不在阵位上，先改变其站位，并改变当前被选中的显示，然后选择相应的武将
        /// </summary>
        private void OnFormationChanged()
        {
            ExchangeHeroContext exchangeHeroContextObj = FormationMgr.Instance.ExchangeHeroContextObj;
            if (exchangeHeroContextObj == null)
            {
                return;
            }
            int newSelectHeroPosId;
            long newSelectHeroId;
            switch (exchangeHeroContextObj.ExchangeHeroType())
            {
                case ExchangeHeroContext.ExchangeType.UpHero:
                    newSelectHeroPosId = exchangeHeroContextObj.PostionId;
                    newSelectHeroId = exchangeHeroContextObj.UpHeroId;
                    break;
                case ExchangeHeroContext.ExchangeType.DownHero:
                    newSelectHeroPosId = FormationMgr.Instance.GetFirstPlacePosId();
                    newSelectHeroId = FormationMgr.Instance.GetFirstPlaceHeroId();
                    break;
                case ExchangeHeroContext.ExchangeType.ExchangeHero:
                    newSelectHeroPosId = exchangeHeroContextObj.PostionId;
                    newSelectHeroId = exchangeHeroContextObj.UpHeroId;
                    break;
                default:
                    GameDebug.LogError("--->ShangZhenPanel.OnFormationChanged.ExchangeHeroContext.ExchangeType ERROR! " + exchangeHeroContextObj.ExchangeHeroType());
                    FormationMgr.Instance.ReleaseExchangeHeroContext();
                    return;
            }
            // needResetItemId is true, so the equipment slots forget their item ids before the new
            // hero's equipment is drawn.
            ChangeSelectHero(newSelectHeroPosId, newSelectHeroId, true);
            FormationMgr.Instance.ReleaseExchangeHeroContext();

            GuideEvent.Instance.ShangZhenOnShow();
        }

        /// <summary>
        /// Equipment upgrade and advance responses share one refresh path.
        /// </summary>
        private void OnSEquipUpgradeEvent(SEquipUpgrade msg)
        {
            RefreshAfterEquipChange();
        }

        private void OnSEquipRecastEvent(SEquipAdvance msg)
        {
            RefreshAfterEquipChange();
        }

        /// <summary>
        /// Redraws the hero and all head frames, then refreshes the clicked item and the open
        /// EquipInfoPanel2. The red dots are updated last, after _mCurClickEquip has been replaced.
        /// </summary>
        private void RefreshAfterEquipChange()
        {
            ShowCurSelectHero(_mSelectHeroInfo);
            ShowHeroHeadItemEx();
            //重新显示当前选中装备，检测是否可强化和重铸
            if (_mCurClickEquip != null)
            {
                // Re-reads the item in the clicked slot from FormationMgr, so the info panel and
                // the CanAddLevel and CanAdvance dots use the current data; the slot must still
                // hold an item, or [0] throws.
                _mCurClickEquip =
                    FormationMgr.Instance.GetEquipByWuJiangId(_mSelectHeroId, _mCurClickEquip.Type)
                        .ToList()[0];
                if (ViewManager.Ins.GetView<EquipInfoPanel2>() != null)
                {
                    ViewManager.Ins.GetView<EquipInfoPanel2>().Init(_mCurClickEquip);
                    
                }
            }
            ShowCurEquipRedFlag();
        }

        /// <summary>
        /// Nothing happens until an item has been clicked.
        /// </summary>
        private void OnEquipUpgradeClick(GameObject obj)
        {
            if (_mCurClickEquip == null)
                return;
            // default(EnumItemType) is passed as the type argument, and the full result goes to
            // EquipEnhancePanel together with the clicked item.
            var equipList = FormationMgr.Instance.GetEquipByWuJiangId(_mSelectHeroId, default(EnumItemType)).ToList();
            bool isWithEquipInfoPanel = true;
            // EquipEnhancePanel reads this array by position: flag, clicked item, item list.
            // Strengthen passes true and recast passes false; that flag is the only difference
            // between the two calls.
            var param = new object[]
            {
                isWithEquipInfoPanel,
                _mCurClickEquip,
                equipList
            };
            // 强化
            ViewManager.Ins.ShowView<EquipEnhancePanel>(-30, param ,false);
        }

        private void OnEquipRecastClick(GameObject obj)
        {
            if (_mCurClickEquip == null)
                return;

            var param = new object[]
            {
                false,
                _mCurClickEquip,
                FormationMgr.Instance.GetEquipByWuJiangId(_mSelectHeroId, default(EnumItemType)).ToList()
            };
            // 重铸
            ViewManager.Ins.ShowView<EquipEnhancePanel>(-30, param , false);
        }

        /// <summary>
        /// 等级详细登记点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_Level(GameObject clickObj)
        {
            // The number passed is a WuJiangShuXingCfg key whose AttrDesc becomes the tip text.
            LookShuXing(clickObj, 1);
        }

        /// <summary>
        /// 战斗力详细信息点击
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_ZhanLi(GameObject clickObj)
        {
            LookShuXing(clickObj, 5);
        }

        /// <summary>
        /// 攻击详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_GongJi(GameObject clickObj)
        {
            LookShuXing(clickObj, 9);
        }

        /// <summary>
        /// 防御详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_FangYu(GameObject clickObj)
        {
            LookShuXing(clickObj, 10);
        }

        /// <summary>
        /// 血量详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_XueLiang(GameObject clickObj)
        {
        }

        /// <summary>
        /// 射程详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_SheCheng(GameObject clickObj)
        {
        }

        /// <summary>
        /// 攻击速度详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_GongJiSuDu(GameObject clickObj)
        {
        }

        /// <summary>
        /// 移动速度详细点击事件
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_YiDongSuDu(GameObject clickObj)
        {
        }

        /// <summary>
        /// The tip follows the clicked label by being reparented under it at a fixed offset. Its
        /// text label is the first child of its first child, so the tip prefab must keep that
        /// layout. attrId must exist in WuJiangShuXingCfg.
        /// </summary>
        private void LookShuXing(GameObject lookObj, int attrId)
        {
            _mShuXingTipsTrans.parent = lookObj.transform;
            _mShuXingTipsTrans.localPosition = _mShuXingTipsLocPos;
            _mShuXingTipsTrans.gameObject.SetActive(true);
            _mShuXingTipsTrans.GetChild(0).GetChild(0).GetComponent<UILabel>().text =
                CfgGenericity<WuJiangShuXingCfg>.Get(attrId).AttrDesc;
        }

        /// <summary>
        /// 选择的武将的ID，用于显示选择光效
        /// </summary>
        /// <param name="selectHeroId"></param>
        public void ShowSelectHero(long selectHeroId)
        {
            // The hero's formation position picks the head frame, which must be one of keys 1..6.
            // The selection frame is moved under it, and Invalidate(true) makes the sprite redraw
            // at its new parent before the model and info refresh.
            int postionId = FormationMgr.Instance.GetPostionIdByHeroId(selectHeroId);
            Transform parentTran = _mHeroHeadItemDic[postionId].transform;
            HeroInfo selectHeroInfo = HeroMgr.Instance.GetHero(selectHeroId);
            _mSelectKuangTrans.parent = parentTran;
            _mSelectKuangTrans.localPosition = Vector3.zero;
            _mSelectKuangTrans.GetComponent<UISprite>().Invalidate(true);

            _mModel3DCamScript.ShowHero3DModel(selectHeroInfo.Cfg);
            // Shows a HeroInfo fetched fresh from HeroMgr, not the cached _mSelectHeroInfo, though
            // ChangeSelectHero sets both from the same id.
            ShowCurSelectHero(selectHeroInfo);
        }

        /// <summary>
        /// 连续选择别的操作按钮，但结果没有改变，刷新显示（如强化后重铸）
        /// </summary>
        private void ShowHero()
        {
            // The right panel is re-shown only when no EquipInfoPanel2 is open.
            if (ViewManager.Ins.GetView<EquipInfoPanel2>() == null)
            {
                _mHeroRightPanel.SetActive(true);
            }
            // Looks the camera script up again through the Model3D path; it is the same component
            // cached in _mModel3DCamScript.
            _mCurTrans.Find("Model3D").GetComponent<HeroModel3DCam>().ShowHero3DModel(_mSelectHeroInfo.Cfg);
            ShowCurSelectHero(_mSelectHeroInfo);
        }

        /// <summary>
        /// Runs each frame but acts only on a left mouse press. A ray up to 200 units long is cast
        /// from the UI camera, and its result decides whether the attribute tip opened by
        /// LookShuXing is hidden.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 inputPos = Input.mousePosition;
                inputPos.z = 0f;
                Ray ray = _mMainCam2D.ScreenPointToRay(inputPos);
                RaycastHit hitInfo;
                bool isHit = Physics.Raycast(ray, out hitInfo, 200f);
                //有可能点击了，没点上物体，hitInfo为null，会报空指针异常
                if ((!isHit) || (isHit && (!hitInfo.collider.transform.parent.Equals("ShuXing"))))
                {
                    _mShuXingTipsTrans.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Plays the click sound, removes any object tagged Hero3DCam and any EquipInfoPanel2, and
        /// destroys this panel. It then restores the panel named by mInParam.fromWhich. Values
        /// other than the listed panels restore nothing.
        /// </summary>
        private void OnClick_Close()
        {
            AudioMgr.Instance.PlayClickButton();

            GameObject hero3DCamTag = GameObject.FindGameObjectWithTag("Hero3DCam");
            if (hero3DCamTag != null)
            {
                Main.DestroyImmediate1(hero3DCamTag, false);
            }

            if (ViewManager.Ins.GetView<EquipInfoPanel2>() != null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel2>();
            }

            ViewManager.Ins.Destroy<ShangZhenPanel>();
            if (mInParam.fromWhich == FromWhichPanel.BuZhenJieMianPanel)
            {
                // Returning to the formation panel makes it visible, refreshes all of its items,
                // and replays its guide event.
                ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetVisible(true);
                ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().RushAllItem();
                GuideEvent.Instance.BuZhenOnShow();
            }
            else if (mInParam.fromWhich == FromWhichPanel.GuanQiaJieMianPanel)
            {
                ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetVisible(true);
                GuideEvent.Instance.GuanQiaOnShow();
                GuideEvent.Instance.TelvarelYingGuanQiaOnShow();
            }
            else if (mInParam.fromWhich == FromWhichPanel.UIShop)
            {
                ViewManager.GetInstance().GetView<UIShop>().SetVisible(true);
                ViewManager.GetInstance().GetView<UIShopBuyHero>().SetVisible(true);
            }
            else if (mInParam.fromWhich == FromWhichPanel.MainUIPanel || mInParam.fromWhich == FromWhichPanel.BuZhenJieMianPanel || mInParam.fromWhich == FromWhichPanel.None)
            {
                ViewManager.Ins.ShowView<MainUIPanel>();
            }
        }

        private void OnClick_RightTab(GameObject clickObj)
        {
            // Stores the 1-based tab id so later refreshes through ShowCurSelectHero redraw the
            // same tab.
            this._mCurItemNum = UIContext.Get<int>(clickObj);
            ShowWhichItem(_mCurItemNum);
        }

        private void OnClick_TeXingItem(GameObject clickObj)
        {
            // Builds the specialty panel input from the cached hero and its passive skill ids from
            // HeroMgr.
            TeXingFromInfo teXingFromInfo = new TeXingFromInfo();
            teXingFromInfo.FromHeroInfo = _mSelectHeroInfo;
            teXingFromInfo.TeXingIdList = HeroMgr.Instance.GetHeroPassiveSkills(_mSelectHeroInfo.CfgId).ToList();
            ViewManager.Ins.ShowView<TeXingPanel>(-1, teXingFromInfo);
        }

        /// <summary>
        /// Opens the skill description for the selected hero and centres it. The GetView right
        /// after ShowView expects the view to exist at once.
        /// </summary>
        private void OnClick_JueZhaoDetails()
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(-1, _mSelectHeroInfo);
            ViewManager.Ins.GetView<JiNengMiaoShuPanel>().SetPos(new Vector2(0f, 0f));
        }

        /// <summary>
        /// Level-up, advance and deputy all open HeroQiangHuaPanel with tabs 1, 2 and 3 and pass
        /// the position id as HeroNum. This panel is hidden, not destroyed, so the selection fields
        /// survive for the public ShowAfter* refresh methods.
        /// </summary>
        private void OnClick_ShengJi(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            HeroQiangHuaInfo heroQiangHuaInfo = new HeroQiangHuaInfo();
            heroQiangHuaInfo.FromWhich = FromWhichPanel.ShangZhenPanel;
            heroQiangHuaInfo.BaseInfo = _mSelectHeroInfo;
            heroQiangHuaInfo.WhichTab = 1;
            heroQiangHuaInfo.HeroNum = _mSelectPosId;
            ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, heroQiangHuaInfo);

            ViewManager.Ins.HideView<ShangZhenPanel>();
        }

        private void OnClick_JinJie(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            HeroQiangHuaInfo heroQiangHuaInfo = new HeroQiangHuaInfo();
            heroQiangHuaInfo.FromWhich = FromWhichPanel.ShangZhenPanel;
            heroQiangHuaInfo.BaseInfo = _mSelectHeroInfo;
            heroQiangHuaInfo.WhichTab = 2;
            heroQiangHuaInfo.HeroNum = _mSelectPosId;
            ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, heroQiangHuaInfo);

            ViewManager.Ins.HideView<ShangZhenPanel>();
        }

        /// <summary>
        /// 副将
        /// </summary>
        private void OnClick_FuJiang()
        {
            AudioMgr.Instance.PlayClickButton();
            HeroQiangHuaInfo heroQiangHuaInfo = new HeroQiangHuaInfo();
            heroQiangHuaInfo.FromWhich = FromWhichPanel.ShangZhenPanel;
            heroQiangHuaInfo.BaseInfo = _mSelectHeroInfo;
            heroQiangHuaInfo.WhichTab = 3;
            heroQiangHuaInfo.HeroNum = _mSelectPosId;
            ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, heroQiangHuaInfo);

            ViewManager.Ins.HideView<ShangZhenPanel>();
        }

        private void OnClick_HeroExchange()
        {
            AudioMgr.Instance.PlayClickButton();

            // A locked hero cannot be exchanged until the advance guide has finished; the alert
            // text comes from string id 11906 and the exchange panel is not opened.
            if ((!GuideEvent.Instance.IsGuideJinJieFinished()) && _mSelectHeroInfo.IsLock)
            {
                AlertBox.Show(Utils.GetString(11906));
                return;
            }

            // The exchange panel gets the selected position and hero id so it knows which seat to
            // replace.
            HeroExchangeInfo2 heroExchangeInfo2 = new HeroExchangeInfo2();
            heroExchangeInfo2.FromPanel = FromWhichPanel.ShangZhenPanel;
            heroExchangeInfo2.CurHeroPosId = _mSelectPosId;
            heroExchangeInfo2.HeroId = _mSelectHeroId;
            ViewManager.Ins.ShowView<HeroExchangePanel2>(LAYER_ALERT, heroExchangeInfo2);
        }
        /// <summary>
        /// 换装
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_ExchangeEquip(GameObject clickObj)
        {
            // The change panel gets the hero id, the slot type last stored by
            // ChangeSelectHeroEquip, and the clicked item, which may be null.
            HeroEquipInfo heroEquipInfo = new HeroEquipInfo();
            heroEquipInfo.HeroId = _mSelectHeroId;
            heroEquipInfo.HeroEquipType = _mCurEquipType;
            UIEquipChange.InParam inParam = new UIEquipChange.InParam();
            inParam.uiFromType = UIEquipChange.UIFromType.Change;
            inParam.equipInfo = heroEquipInfo;
            //传进来的当前装备信息
            inParam.equipInfo.CurEquipInfo = _mCurClickEquip;
            ViewManager.Ins.ShowView<UIEquipChange>(LAYER_ALERT, inParam);
        }

        /// <summary>
        /// The name and attributes come from the argument, but the equipment slots read
        /// _mSelectHeroId, so callers must have set the selection fields to the same hero first.
        /// The active tab and the level-up, advance and deputy red dots are redrawn last.
        /// </summary>
        private void ShowCurSelectHero(HeroInfo curShowHeroInfo)
        {
            ShowHeroName(curShowHeroInfo.Name, curShowHeroInfo.Cfg.Quality);
            ShowHeroEquipsEx();
            ShowHeroAttribute(curShowHeroInfo);
            ShowWhichItem(_mCurItemNum);
            ShowLevelUpAndFuJiangRedFlag();
        }

        /// <summary>
        /// Walks item types from Weapon to WingSet by integer value and stops at the first type for
        /// which HeroMgr reports IsHasTypeEquip or IsHasBetterEquip. Because of the break, the flag
        /// ends true if any visited type matched.
        /// </summary>
        public void ShowOneKeyEquipTeXiao()
        {
            bool isAnyOneEquipNotBest = false;
            for (int i = (int)EnumItemType.Weapon; i <= (int)EnumItemType.WingSet; i++)
            {
                bool isNoneEquip = HeroMgr.Instance.IsHasTypeEquip(_mSelectHeroId, (EnumItemType)i);
                bool isBestEquip = HeroMgr.Instance.IsHasBetterEquip(_mSelectHeroId, (EnumItemType)i);
                isAnyOneEquipNotBest = isNoneEquip || isBestEquip;
                if (isAnyOneEquipNotBest)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Collects the best item for each type from Weapon to WingSet, where -1 means none was
        /// found. It sends a single TakeOnEquip request with all of them, and sends nothing when
        /// the list is empty.
        /// </summary>
        private void OnClick_OneKeyEquips()
        {
            AudioMgr.Instance.PlayClickButton();
            List<long> bestEquipIdList = new List<long>();
            for (int i = (int)EnumItemType.Weapon; i <= (int)EnumItemType.WingSet; i++)
            {
                long bestEquipId = EquipmentMgr.Instance.FindBestEquip(_mSelectHeroId, (EnumItemType)i);
                if (bestEquipId != -1)
                {
                    bestEquipIdList.Add(bestEquipId);
                }
            }
            if (bestEquipIdList.Count > 0)
            {
                EquipmentMgr.Instance.TakeOnEquip(_mSelectHeroId, bestEquipIdList);
            }
        }

        //背包回应一键装备信息
        private void OnSTakeOnEquip(STakeOnEquip msg)
        {
            Debug.Log("已从服务端接收一键装备返回结果");
            if (msg.Result)
            {
                _mSelectHeroId = msg.HeroId;
                _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
                ChangeSelectHero(_mSelectPosId, _mSelectHeroId, false);
                Debug.Log("一键装备返回结果为成功");
                Common.UpdateTroopZhanLi();
                ShowAfterEquipTakeOn();//置顶正确显示
                
                //如果在装备详细界面则更改装备Id
                var equips = FormationMgr.Instance.GetEquipByWuJiangId(_mSelectHeroId, _mCurEquipType).ToList();
                if (equips.Count > 0)
                {
                    if (ViewManager.Ins.IsShow<EquipInfoPanel2>())
                    {
                        ViewManager.Ins.GetView<EquipInfoPanel2>().InitShow(EquipmentMgr.Instance[equips[0].Id]);
                    }
                }
            }
            else
            {
                Debug.Log("一键装备返回结果为失败");
            }
        }

        private void ShowHeroName(string heroName, int quality)
        {
            // The name colour comes from the hero config's quality through
            // Common.ShowTextAsPinZhi.
            Common.ShowTextAsPinZhi(_mHeroName.GetComponent<UILabel>(), heroName, quality);
        }

        private void ShowHeroHeadItemEx()
        {
            // FormationTroopDic maps position id to hero id. Each placed position must have a head
            // frame key, so positions outside 1..6 throw here.
            foreach (KeyValuePair<int, long> kv in FormationMgr.Instance.FormationTroopDic)
            {
                _mHeroHeadItemDic[kv.Key].Init(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// Every slot is re-initialised for the selected hero id. The follow-up call reaches this
        /// panel through ViewManager, which works because Awake registered it with addView.
        /// </summary>
        private void ShowHeroEquipsEx()
        {
            foreach (var kv in _mHeroEquipItemDic)
            {
                kv.Value.Init(_mSelectHeroId, kv.Key);
            }
            ViewManager.GetInstance().GetView<ShangZhenPanel>().ShowOneKeyEquipTeXiao();
        }

        /// <summary>
        /// Toggles an object after a delay; like every coroutine here, it is cancelled by
        /// StopAllCoroutines in RemoveDelegate if the panel is destroyed first.
        /// </summary>
        IEnumerator DelayTeXiaoState(GameObject whichTeXiao, float delayTime, bool setActive)
        {
            yield return new WaitForSeconds(delayTime);
            whichTeXiao.SetActive(setActive);
        }

        /// <summary>
        /// Used by CheckIsHerosOpen to remove the unlock effect 3 seconds after it spawns.
        /// </summary>
        IEnumerator DelayDestroyObj(GameObject obj, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            Main.DestroyImmediate1(obj, false);
        }

        /// <summary>
        /// Each property is a float rounded with Mathf.RoundToInt, which rounds halves to even:
        /// 1234.5 shows as 1234 and 1235.5 as 1236. The level is shown as "Lv." followed by the
        /// number.
        /// </summary>
        private void ShowHeroAttribute(HeroInfo heroInfo)
        {
            _mHeroLevel.GetComponent<UILabel>().text = string.Format("Lv.{0}", heroInfo.Level);
            _mHeroZhanDouLi.GetComponent<UILabel>().text =
                Mathf.RoundToInt(heroInfo.GetHeroProp(ArmyPropertyType.Power)).ToString();
            _mAttackLabel.text = Mathf.RoundToInt(heroInfo.GetHeroProp(ArmyPropertyType.PhyAttack)).ToString();
            _mDefenseLabel.text = Mathf.RoundToInt(heroInfo.GetHeroProp(ArmyPropertyType.PhyDefense)).ToString();
            _mXueLiangLabel.text = Mathf.RoundToInt(heroInfo.GetHeroProp(ArmyPropertyType.Life)).ToString();
        }

        private void ShowWhichItem(int itemNum)
        {
            // Tab ids 1, 2 and 3 open the skill, specialty and combine pages; any other value
            // changes nothing.
            switch (itemNum)
            {
                case 1:
                    ShowUniqueSkill();
                    break;
                case 2:
                    ShowSpeciality();
                    break;
                case 3:
                    ShowCombine();
                    break;
            }
        }

        /// <summary>
        /// Only the first entry of the hero config's Skills is shown, so that list must not be
        /// empty. If the skill is not an ActiveSkillCfg, the three skill labels are hidden and the
        /// privilege data is left as it was. Otherwise the morale cost is the skill Cd converted by
        /// PublicFun.Cd2Shiqi.
        /// </summary>
        private void ShowUniqueSkill()
        {
            SelectTab(0);
            int skillKey = _mSelectHeroInfo.Cfg.Skills[0];
            ActiveSkillCfg skillCfg = SkillCfgs.Get(skillKey) as ActiveSkillCfg;
            if (skillCfg != null)
            {
                mLabelJueZhaoName.gameObject.SetActive(true);
                mLabelJueZhaoDesc.gameObject.SetActive(true);
                mLabelCostShiQi.gameObject.SetActive(true);

                Common.ShowTextAsPinZhi(mLabelJueZhaoName, skillCfg.Name, _mSelectHeroInfo.Cfg.Quality);
                mLabelJueZhaoDesc.text = skillCfg.Desc;
                mLabelCostShiQi.text = PublicFun.Cd2Shiqi(skillCfg.Cd).ToString();
                ShowPrivilegeData();
            }
            else
            {
                mLabelJueZhaoName.gameObject.SetActive(false);
                mLabelJueZhaoDesc.gameObject.SetActive(false);
                mLabelCostShiQi.gameObject.SetActive(false);
            }
        }


        #region 显示专属数据

        /// <summary>
        /// Finds the weapon privilege skill for the selected hero. Quality starts at 1 and takes
        /// the equipped weapon's quality only when that weapon's PrivilegeHero is this exact hero.
        /// The EquipmentCfg lookup matches weapon type, the hero config's GroupId and that quality,
        /// and the first match's PrivilegeSkill id is shown, in quality colour when owned and gray
        /// otherwise.
        /// </summary>
        private void ShowPrivilegeData()
        {
            HeroInfo heroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
            List<EquipmentCfg> equipmentCfgList = CfgGenericity<EquipmentCfg>.GetAllList();
            int weaponCfgId = 0;
            bool isPrivilegeWeapon = false;
            int weaponQuality = 1;
            var equipList = FormationMgr.Instance.GetEquipByWuJiangId(heroInfo.Id, EnumItemType.Weapon).ToList();
            // Only the first weapon returned for the hero is considered.
            if (equipList.Count != 0)
            {
                weaponCfgId = equipList[0].CfgId;
                isPrivilegeWeapon = equipList[0].EquipmentCfg.PrivilegeHero.CfgId == heroInfo.CfgId;
                if (isPrivilegeWeapon)
                {
                    weaponQuality = (int) equipList[0].Quality;
                }
            }
            string privilegeWeaponName, privilegeWeaponText;
            List<int> privilegeWeaponSkillList =
                (from s in equipmentCfgList
                    where (s.Type == (int) EnumItemType.Weapon && s.PrivilegeHeroGroupId == heroInfo.Cfg.GroupId &&
                           s.Quality == weaponQuality)
                    select s.PrivilegeSkill.CfgId).ToList();
            // ToList never returns null, so only the empty case applies. It returns before the
            // labels and the details handler are touched, so they keep what was shown last.
            if (privilegeWeaponSkillList == null || privilegeWeaponSkillList.Count == 0)
            {
                Debug.LogWarning("wrong data");
                return;
            }
            int weaponKey = privilegeWeaponSkillList[0];
            privilegeWeaponName = ((PassiveSkillCfg) SkillCfgs.Get(weaponKey)).Name;
            privilegeWeaponText = ((PassiveSkillCfg) SkillCfgs.Get(weaponKey)).Desc;
            mPrivilegeName.text = privilegeWeaponName;
            mPrivilegeName.color = isPrivilegeWeapon ? Common.GetColorAsPinZhi(weaponQuality) : GrayFontColor;
            mPrivilegeText.text = privilegeWeaponText;
            mPrivilegeText.color = isPrivilegeWeapon ? WhiteFontColor : GrayFontColor;
            // Assigned with = so each refresh replaces the previous closure, which captures this
            // call's isPrivilegeWeapon, weaponQuality and weaponKey.
            UIEventListener.Get(_mCurTrans.Find("HeroRightPanel/TabAndContent/Contents/Content1/PrivilegeDetails").gameObject)
                .onClick = (go) => {
                    List<int> skillIndexs = new List<int>();
                    int qualityOffset = 0;
                    // With a privilege weapon the owned skill goes first, and the other six follow
                    // from the quality 1 id. Example: quality 3 and key 1003 give offset 2 and
                    // start 1001, so the list is 1003, 1001, 1002, 1004, 1005, 1006, 1007. Without
                    // one, the list is key to key + 6. The arithmetic treats the seven qualities'
                    // skill ids as consecutive.
                    if (isPrivilegeWeapon)
                    {
                        qualityOffset = weaponQuality - 1;
                        skillIndexs.Add(weaponKey);
                    }
                    int skillStart = weaponKey - qualityOffset;
                    for (int i = 0; i < 7; i++)
                    {
                        if (isPrivilegeWeapon && i == qualityOffset)
                            continue;
                        skillIndexs.Add(skillStart + i);
                    }
                    ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, skillIndexs);
                };
        }
        #endregion

        /// <summary>
        /// Switches to the second tab and blanks every TeXing text and tip. It then shows the
        /// armour privilege skill in slot 0 and the decoration privilege skill in slot 1, each
        /// found the same way as the weapon in ShowPrivilegeData. Finally it binds both slots to
        /// one UITeXingEquip summary.
        /// </summary>
        private void ShowSpeciality()
        {
            SelectTab(1);
            for (int i = 0; i < 8; i++)
            {
                mTeXingObjs[i].transform.Find("Text").gameObject.SetActive(false);
                mTeXingObjs[i].transform.Find("tip").gameObject.SetActive(false);
            }
            HeroInfo heroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
            List<EquipmentCfg> equipmentCfgList = CfgGenericity<EquipmentCfg>.GetAllList();
            #region 护甲
            int defenseCfgId = 0;
            bool isPrivilegeDefense = false;
            int defenseQuality = 1;
            List<Equipment.Equipment> defenseList = FormationMgr.Instance.GetEquipByWuJiangId(heroInfo.Id, EnumItemType.Armour).ToList();
            if (defenseList.Count != 0)
            {
                defenseCfgId = defenseList[0].CfgId;
                // Privilege ownership is an exact hero match, while the config lookup below
                // matches the hero's GroupId.
                isPrivilegeDefense = defenseList[0].EquipmentCfg.PrivilegeHero.CfgId == heroInfo.CfgId;
                if (isPrivilegeDefense)
                {
                    defenseQuality = (int)defenseList[0].Quality;
                }
            }
            string privilegeDefenseName, privilegeDefenseText;
            List<int> privilegeDefenseSkillList =
                (from s in equipmentCfgList
                    where (s.Type == (int) EnumItemType.Armour && s.PrivilegeHeroGroupId == heroInfo.Cfg.GroupId && s.Quality == defenseQuality)
                    select s.PrivilegeSkill.CfgId).ToList();
            if (privilegeDefenseSkillList == null || privilegeDefenseSkillList.Count == 0)
            {
                // A missing armour row returns here, so the decoration slot and both summary click
                // handlers are not refreshed either.
                Debug.LogError("wrong data");
                return;
            }
            int defenseKey = privilegeDefenseSkillList[0];
            privilegeDefenseName = ((PassiveSkillCfg) SkillCfgs.Get(defenseKey)).Name;
            privilegeDefenseText = ((PassiveSkillCfg) SkillCfgs.Get(defenseKey)).Desc;
            mTeXingObjs[0].transform.Find("Text").gameObject.SetActive(true);
            mTeXingObjs[0].transform.Find("tip").gameObject.SetActive(true);
            var label = mTeXingObjs[0].transform.Find("Text").GetComponent<UILabel>();
            label.text = privilegeDefenseName;
            label.color = isPrivilegeDefense ? Common.GetColorAsPinZhi(defenseQuality) : GrayFontColor;
            // The slot background switches between the TeXingLiang and TeXingAn sprites depending
            // on whether the privilege item is equipped.
            mTeXingObjs[0].transform.GetComponent<UISprite>().spriteName = isPrivilegeDefense ? "TeXingLiang" : "TeXingAn";
            // Unlike the weapon list, the owned skill is not moved to the front. The seven ids run
            // from key - offset, and SetItemCenter(offset) centres the owned quality. Example:
            // quality 4 and key K give K-3..K+3 with index 3, which is K, centred.
            UIEventListener.Get(mTeXingObjs[0].transform.Find("tip").gameObject).onClick = (go) => {
                List<int> skillIndexs = new List<int>();
                int qualityOffset = 0;
                if (isPrivilegeDefense)
                {
                    qualityOffset = defenseQuality - 1;
                }
                int skillStart = defenseKey - qualityOffset;
                for (int i = 0; i < 7; i++)
                {
                    skillIndexs.Add(skillStart + i);
                }
                ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, skillIndexs);
                ViewManager.Ins.GetView<UITeXingQuality>().SetItemCenter(qualityOffset);
            };
            #endregion
            #region 饰品
            int decorationCfgId = 0;
            bool isPrivilegeDecoration = false;
            int decorationQuality = 1;
            List<Equipment.Equipment> decorationList = FormationMgr.Instance.GetEquipByWuJiangId(heroInfo.Id, EnumItemType.Decoration).ToList();
            if (decorationList.Count != 0)
            {
                decorationCfgId = decorationList[0].CfgId;
                isPrivilegeDecoration = decorationList[0].EquipmentCfg.PrivilegeHero.CfgId == heroInfo.CfgId;
                if (isPrivilegeDecoration) {
                    decorationQuality = (int)decorationList[0].Quality;
                }
            }
            string privilegeDecorationName, privilegeDecorationText;
            List<int> privilegeDecorationSkillList =
                (from s in equipmentCfgList
                    where (s.Type == (int) EnumItemType.Decoration && s.PrivilegeHeroGroupId == heroInfo.Cfg.GroupId && s.Quality == decorationQuality)
                    select s.PrivilegeSkill.CfgId).ToList();
            if (privilegeDecorationSkillList == null || privilegeDecorationSkillList.Count == 0)
            {
                Debug.LogError("wrong data");
                return;
            }
            int decorationKey = privilegeDecorationSkillList[0];
            privilegeDecorationName = ((PassiveSkillCfg) SkillCfgs.Get(decorationKey)).Name;
            privilegeDecorationText = ((PassiveSkillCfg) SkillCfgs.Get(decorationKey)).Desc;
            mTeXingObjs[1].transform.Find("Text").gameObject.SetActive(true);
            mTeXingObjs[1].transform.Find("tip").gameObject.SetActive(true);
            var label2 = mTeXingObjs[1].transform.Find("Text").GetComponent<UILabel>();
            label2.text = privilegeDecorationName;
            label2.color = isPrivilegeDecoration ? Common.GetColorAsPinZhi(decorationQuality) : GrayFontColor;
            mTeXingObjs[1].transform.GetComponent<UISprite>().spriteName = isPrivilegeDecoration ? "TeXingLiang" : "TeXingAn";
            // Same seven-id list and centring as the armour tip, built from the decoration key and
            // quality.
            UIEventListener.Get(mTeXingObjs[1].transform.Find("tip").gameObject).onClick = (go) => {
                List<int> skillIndexs = new List<int>();
                int qualityOffset = 0;
                if (isPrivilegeDecoration)
                {
                    qualityOffset = decorationQuality - 1;
                }
                int skillStart = decorationKey - qualityOffset;
                for (int i = 0; i < 7; i++)
                {
                    skillIndexs.Add(skillStart + i);
                }
                ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, skillIndexs);
                ViewManager.Ins.GetView<UITeXingQuality>().SetItemCenter(qualityOffset);
            };
            #endregion

            // Only equipped privilege items enter the summary, so UITeXingEquip gets zero, one or
            // two entries. Armour comes before decoration, each coloured like its slot label.
            string showDefenseName = isPrivilegeDefense ? privilegeDefenseName : string.Empty;
            string showDecorationName = isPrivilegeDecoration ? privilegeDecorationName : string.Empty;
            UITeXingEquip.InParam teXingEquipInfo = new UITeXingEquip.InParam();
            teXingEquipInfo.title = heroInfo.Name;
            teXingEquipInfo.listItem = new List<UITeXingEquip.Item>();
            if (showDefenseName != string.Empty)
            {
                teXingEquipInfo.listItem.Add(new UITeXingEquip.Item() { name = showDefenseName, desc = privilegeDefenseText, color = label.color });
            }
            if (showDecorationName != string.Empty)
            {
                teXingEquipInfo.listItem.Add(new UITeXingEquip.Item() { name = showDecorationName, desc = privilegeDecorationText, color = label2.color });
            }
            // Both slots open the same summary; the handlers are assigned with = so every call
            // replaces the previous closures.
            UIEventListener.Get(mTeXingObjs[0].transform.gameObject).onClick = (go) => {
                ViewManager.Ins.ShowView<UITeXingEquip>(LAYER_TOPPEST, teXingEquipInfo);
            };
            UIEventListener.Get(mTeXingObjs[1].transform.gameObject).onClick = (go) => {
                ViewManager.Ins.ShowView<UITeXingEquip>(LAYER_TOPPEST, teXingEquipInfo);
            };
        }

        /// <summary>
        /// index is 0..2, one less than the tab id. All three pages and highlights are turned off
        /// before the chosen one is turned on, so exactly one page stays visible.
        /// </summary>
        private void SelectTab(int index)
        {
            mTabContentObjs[0].SetActive(false);
            mTabContentObjs[1].SetActive(false);
            mTabContentObjs[2].SetActive(false);

            mTabContentSelObjs[0].SetActive(false);
            mTabContentSelObjs[1].SetActive(false);
            mTabContentSelObjs[2].SetActive(false);

            mTabContentObjs[index].SetActive(true);
            mTabContentSelObjs[index].SetActive(true);
        }

        /// <summary>
        /// Switches to the third tab and rebuilds the list from scratch. Each combine group id of
        /// the hero's config becomes one cell, filled with the hero's CfgId and that group id.
        /// ReRange runs after every added cell.
        /// </summary>
        private void ShowCombine()
        {
            SelectTab(2);
            mUiScrollPanel.Clear();
            HeroInfo selectHeroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
            List<int> heroGroup = HeroCfg.GetMeCombineHeroGroup(selectHeroInfo.CfgId);
            foreach (int t in heroGroup)
            {
                GameObject instance = mUiScrollPanel.MakeCell();
                mUiScrollPanel.AddCell(instance);
                CombineHeroCell cell = instance.GetComponent<CombineHeroCell>();
                cell.FillCell(selectHeroInfo.CfgId, t);
                mUiScrollPanel.ReRange();
            }
        }

        /// <summary>
        /// Removes the handlers and also destroys any open EquipInfoPanel (the first version, not
        /// EquipInfoPanel2).
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
            EquipInfoPanel equipInfoPanel = ViewManager.Ins.GetView<EquipInfoPanel>();
            if (equipInfoPanel != null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
        }

        /// <summary>
        /// 在OnDestroy方法中清除自身处理的事件
        /// </summary>
        private void RemoveDelegate()
        {
            // Walks all eight TeXing slots and all three tabs, so those arrays must be fully
            // filled by this point.
            for (int i = 0; i < 8; i++)
            {
                UIEventListener iTempListener = UIEventListener.Get(mTeXingObjs[i].gameObject);
                iTempListener.onClick -= OnClick_TeXingItem;
            }
            for (int i = 0; i < 3; i++)
            {
                GameObject iTemp = mTabObjs[i].gameObject;
                UIEventListener iTempListener = UIEventListener.Get(iTemp);
                iTempListener.onClick -= OnClick_RightTab;
            }
            UIEventListener.Get(_mExchangeEquipObj).onClick -= OnClick_ExchangeEquip;

            FormationMgr.Instance.STakeOnEquipHandler -= OnSTakeOnEquip;
            FormationMgr.Instance.STakeOffEquipHandler -= OnSTakeOffEquip;

            UIEventListener.Get(_mHeroLevel.gameObject).onClick -= OnClick_Level;
            UIEventListener.Get(_mHeroZhanDouLi.gameObject).onClick -= OnClick_ZhanLi;
            UIEventListener.Get(_mAttackLabel.gameObject).onClick -= OnClick_GongJi;
            UIEventListener.Get(_mDefenseLabel.gameObject).onClick -= OnClick_FangYu;
            UIEventListener.Get(_mXueLiangLabel.gameObject).onClick -= OnClick_XueLiang;

            if (Main.Ins.IsOpenGuide)
            {
                GuideEvent.Instance.ShangZhenShowFuJiangBtn -= OnShowFuJiangBtn;
            }
            // Cancels pending coroutines such as Begin and DelayDestroyObj so they do not run
            // against a destroyed panel.
            StopAllCoroutines();
            EquipmentMgr.Instance.OnSEquipUpgradeEvent -= OnSEquipUpgradeEvent;
            EquipmentMgr.Instance.OnSEquipAdvanceEvent -= OnSEquipRecastEvent;
            FormationEvent.OnFormationChanged -= OnFormationChanged;
            MsgEx<SCardShengJi>.handler -= OnSCardShengJi;
            HeroMgr.Instance.SCardShengPinEvent -= OnSCardShengPin;
            HeroMgr.Instance.OnSArmyUpgradeEvent -= OnArmyUpgrade;
        }

        /// <summary>
        /// Refreshes the combine list; ShowCombine also switches to the third tab whatever
        /// _mCurItemNum holds.
        /// </summary>
        private void OnArmyUpgrade(SBuDuiShengJi obj)
        {
            ShowCombine();
        }
        #endregion

        /// <summary>
        /// Only re-activates an existing EquipInfoPanel2; the hero display is not redrawn here.
        /// </summary>
        public override void RefreshData()
        {
            if (ViewManager.Ins.GetView<EquipInfoPanel2>() != null)
            {
                ViewManager.Ins.GetView<EquipInfoPanel2>().gameObject.SetActive(true);
            }
        }

        #region 功能按钮红点
        /// <summary>
        /// Caches the deputy, level-up and advance red dots and one red dot per head frame. The
        /// head frame paths are HeadFrame + 1..6 + "/RedFlag", six entries to match MMaxWuJiangNum.
        /// </summary>
        private void FindFlagObjs()
        {
            _mFuJiangFlag = transform.Find("HeroRightPanel/FuJiang/Animation/RedFlag").gameObject;
            _mShengJiFlag = transform.Find("HeroRightPanel/ShengJi/Animation/RedFlag").gameObject;
            _mJinJieFlag = transform.Find("HeroRightPanel/JinJie/Animation/RedFlag").gameObject;

            _mHerosRedFlag = new GameObject[6];
            for (int i = 1;i <= _mHerosRedFlag.Length;i++)
            {
                string whichHead = HeadFrame + i.ToString() + "/RedFlag";
                _mHerosRedFlag[i - 1] = transform.Find(whichHead).gameObject;
            }
        }

        /// <summary>
        /// 显示装备强化、重铸红点
        /// </summary>
        private void ShowCurEquipRedFlag()
        {
            // Each strengthen and recast button must have a RedFlag child. They are looked up on
            // every call because the CurClickEquip setter can run before anything else has cached
            // them.
            _mEquipAddLevelFlag = _mEquipUpgrade.FindChildGameObject("RedFlag");
            _mEquipAdvanceFlag = _mEquipRecast.FindChildGameObject("RedFlag");

            _mEquipAddLevelFlag.SetActive(CurClickEquip != null && CurClickEquip.CanAddLevel);
            _mEquipAdvanceFlag.SetActive(CurClickEquip != null && CurClickEquip.CanAdvance);
        }

        /// <summary>
        /// The deputy and advance dots come from HeroMgr. The level-up dot shows while the hero's
        /// level is below the cap in RoleUpLevelCfg for the player's level: with a cap of 40, level
        /// 39 shows it and 40 hides it. That config must have a row for the current player level.
        /// </summary>
        private void ShowLevelUpAndFuJiangRedFlag()
        {
            var isCanFuJiang = HeroMgr.Instance.IsCanFuJiang(_mSelectHeroInfo.Id);
            _mFuJiangFlag.SetActive(isCanFuJiang);

            var maxLeveLimit = CfgGenericity<RoleUpLevelCfg>.Get(RoleMgr.Instance.Level).HeroLevelLimit;
            _mShengJiFlag.SetActive(_mSelectHeroInfo.Level < maxLeveLimit);

            var isAdvance = HeroMgr.Instance.IsHeroCanAdvance(_mSelectHeroInfo);
            _mJinJieFlag.SetActive(isAdvance);
        }
        #endregion

        #region Response Function
        /// <summary>
        /// 设置右侧面板可见，并与装备框相操作
        /// </summary>
        /// <param name="visible"></param>
        public void SetHeroRightPanelVisible(bool visible)
        {
            // The equipment action bar and the right panel are always set to opposite states.
            _mEquipActionsObj.SetActive(!visible);
            _mHeroRightPanel.SetActive(visible);
        }

        /// <summary>
        /// 改变当前选择的武将
        /// </summary>
        /// <param name="posIndex"></param>
        /// <param name="selectHeroId"></param>
        /// <param name="needResetItemId"></param>
        public void ChangeSelectHero(int posIndex, long selectHeroId, bool needResetItemId)
        {
            _mSelectPosId = posIndex;
            _mSelectHeroId = selectHeroId;
            //防止上阵时下阵了 最后一个常驻武将
            if (selectHeroId == 0)
            {
                _mSelectHeroId = FormationMgr.Instance.GetFirstPlaceHeroId();
                _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
            }
            _mSelectHeroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
            if (needResetItemId)
            {
                foreach (var kv in _mHeroEquipItemDic)
                {
                    kv.Value.ResetItemId();
                }
            }
            ShowSelectHero(_mSelectHeroId);
            ShowHeroHeadItemEx();
            ShowHeroEquipsEx();
        }

        /// <summary>
        /// Only records the slot type for OnClick_ExchangeEquip and OnSTakeOnEquip; nothing is
        /// redrawn.
        /// </summary>
        public void ChangeSelectHeroEquip(EnumItemType equipItemType)
        {
            _mCurEquipType = equipItemType;
        }

        /// <summary>
        /// Level-up responses are ignored while the panel's GameObject is inactive. On success the
        /// message's hero becomes _mSelectHeroId, but a full reselection happens only for a hero
        /// with status InArmy.
        /// </summary>
        private void OnSCardShengJi(SCardShengJi msg)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (msg.IsSuccess)
            {
                _mSelectHeroId = msg.Id;
                HeroInfo heroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
                if (heroInfo.Status == EnumHeroStatus.InArmy)
                {
                    _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
                    ChangeSelectHero(_mSelectPosId, _mSelectHeroId, true);
                }
            }
        }

        /// <summary>
        /// Same handling as OnSCardShengJi, for the quality-up response.
        /// </summary>
        private void OnSCardShengPin(SCardShengPin msg)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (msg.IsSuccess)
            {
                _mSelectHeroId = msg.Id;
                HeroInfo heroInfo = HeroMgr.Instance.GetHero(_mSelectHeroId);
                if (heroInfo.Status == EnumHeroStatus.InArmy)
                {
                    _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
                    ChangeSelectHero(_mSelectPosId, _mSelectHeroId, true);
                }
            }
        }

        /// <summary>
        /// Unlike the card handlers, this one runs even while the panel is inactive. On success it
        /// reselects the hero named in the message and resets slot item ids.
        /// </summary>
        private void OnSTakeOffEquip(STakeOffEquip msg)
        {
            if (msg.Result)
            {
                _mSelectHeroId = msg.HeroId;
                _mSelectPosId = FormationMgr.Instance.GetPostionIdByHeroId(_mSelectHeroId);
                ChangeSelectHero(_mSelectPosId, _mSelectHeroId, true);
            }
        }
        #endregion
    }
}
