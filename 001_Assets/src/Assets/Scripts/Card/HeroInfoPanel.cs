/*
 * Shows one hero's detail screen: name, level and rounded combat values, regular and exclusive
 * equipment slots, a 3D model, and three tabs for the signature skill with weapon privilege, the
 * defense and decoration traits, and combine-hero groups. Awake caches the scene children once and
 * subscribes to manager events. Each onShow resolves the hero from the incoming context and calls
 * Begin, which wires the buttons and runs Init; Init's InitShow reaches ShowCurSelectHero, which
 * fills the sections from the shared _mHeroInfo, _mHeroCellContext and _mCurTabIndex fields. The
 * arrow buttons walk the hero list held by HeroMgr, and upgrade, advance or synthesis results
 * arriving through manager events rebuild the screen through RefreshUI. Closing destroys the view
 * and restores whichever panel InParam.fromWhich names, and onDestroy drops the event
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Equipment;
using GameServer.Proto.Commom;
using Assets.Scripts.UI;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Audio;
using static GameDebug;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.Guide;
using System.Linq;
using GameServer.Proto.Public;

namespace Assets.Scripts.Card
{
    using Equipment = Assets.Scripts.Equipment.Equipment;
    /// <summary>
    /// 英雄信息界面
    /// </summary>
    public class HeroInfoPanel : View
    {
        /// <summary>
        /// 专属装备个数
        /// </summary>
        private const int MaxZhuanShuEquipsNum = 3;

        /// <summary>
        /// tab项个数
        /// </summary>
        private const int mTabsCount = 3;

        /// <summary>
        /// 特性个数
        /// </summary>
        private const int mTeXingMaxNum = 8;

        /// <summary>
        /// Arguments handed to onShow. fromWhich decides whether the arrow buttons are hidden and
        /// which panel OnClickClose restores. context names the hero; when it is null, onShow keeps
        /// the hero fields from the previous call.
        /// </summary>
        public class InParam
        {
            public FromWhichPanel fromWhich;
            public HeroCellContext context;
        }

        /// <summary>
        /// Context of the hero on screen. Its HeroType decides which equipment block and which
        /// owned or not-owned block appear, and its ParentWin is copied into every context built by
        /// the event handlers.
        /// </summary>
        private HeroCellContext _mHeroCellContext = null;
        /// <summary>
        /// Nonzero only for an owned hero. onShow uses it to fetch the live HeroInfo from HeroMgr,
        /// and ShowZhuangBei uses it to look up the equipment the hero has on.
        /// </summary>
        private long _mHeroId = 0;
        /// <summary>
        /// Configuration id of the shown hero. For owned heroes it is overwritten from the live
        /// HeroInfo. It is used for exclusive equipment, fragment counts and the fragment item id.
        /// </summary>
        private int _mHeroCfgId = 0;
        /// <summary>
        /// Either the owned hero from HeroMgr or a new HeroInfo built from the configuration id
        /// alone. All display methods read from it.
        /// </summary>
        private HeroInfo _mHeroInfo = null;

        /// <summary>
        /// Number passed as HeroNum to HeroQiangHuaPanel. Init and ShowAfterLiuFang reset it to 1,
        /// and ShowAfterShengJi sets it from its argument.
        /// </summary>
        private int _mCurSelectHeroNum = 1;

        private GameObject _mEquipments;
        /// <summary>
        /// Regular equipment cells keyed by slot type, built from children Equipment1 to
        /// Equipment3; each child's number, cast to EnumItemType, is its key.
        /// </summary>
        private Dictionary<EnumItemType, EquipCell> _mEquipCells;
        private GameObject _mNoEquipments;
        private GameObject _mNoEquipmentsText;
        private GameObject _mZhuanShuEquipments;
        /// <summary>
        /// Exclusive equipment cells in slot order, with index 0 holding child Equipment1.
        /// </summary>
        private List<EquipCell> _mZhuanShuEquipCells;

        private Transform _mModel3DTrans;
        /// <summary>
        /// Renders the hero's 3D model. Its child Texture is disabled before the strengthen and
        /// summon panels open, and the ShowAfter methods enable it again.
        /// </summary>
        private HeroModel3DCam _mModel3DCamScript = null;

        private UILabel _mHeroName = null;
        private UILabel _mGongJi = null;
        private UILabel _mFangYu = null;
        private UILabel _mBingLi = null;
        private UILabel _mFightValue = null;
        private UILabel _mHeroLevel = null;

        private GameObject _mLeftBtn = null;
        private GameObject _mRightBtn = null;

        /// <summary>
        /// Tab buttons, their Select highlights and their content roots, all indexed 0 to 2, so
        /// index i belongs to Tab(i+1) and Content(i+1).
        /// </summary>
        private GameObject[] mTabObjs = null;
        private GameObject[] mTabContentSelObjs = null;
        private GameObject[] mTabContentObjs = null;

        private UILabel mLabelJueZhaoName;
        private UILabel mLabelJueZhaoDesc;
        private GameObject mGoJueZhaoDetails;
        private UILabel mLabelCostShiQi;
        private UILabel mPrivilegeName;
        private UILabel mPrivilegeText;

        /// <summary>
        /// Trait slot objects TeXing1 onward under Content2. ShowSpeciality fills only the first
        /// two.
        /// </summary>
        private GameObject[] mTeXingObjs = null;

        //合击英雄
        private UIScrollPanel mUiScrollPanel = null;
        private CombineHeroCell mCell = null;

        /// <summary>
        /// Last parameter given to onShow. The arrow handlers, RefreshUI and OnClickClose read its
        /// fromWhich, so onShow must have run before any of them fires.
        /// </summary>
        private InParam mInParam = null;

        /// <summary>
        /// Active tab index, 0 to 2. Begin resets it to 0, so every onShow opens on the first tab;
        /// OnClickTab sets it from the index attached to the clicked tab.
        /// </summary>
        private int _mCurTabIndex = 0;
        private UILabel _mJieShao = null;

        private GameObject _mHasGot = null;
        private GameObject _mNotGot = null;
        private GameObject _mShengJiBtn = null;

        private GameObject _mJinJieBtn = null;
        private GameObject _mDnaGetBtn = null;
        private GameObject _mZhaoHuanBtn = null;
        private GameObject _mHeroDnaNum = null;
        private UIProgressBar _mProgressBar = null;
        /// <summary>
        /// Cached transform of this view, used as the root for most Find paths.
        /// </summary>
        private Transform _mCurTrans = null;

        /// <summary>
        /// Same Content3/Bg object that carries mUiScrollPanel.
        /// </summary>
        private GameObject _mScpCombineHeros = null;

        /// <summary>
        /// Runs once per instance. It registers the view with ViewManager, caches every child
        /// reference, then subscribes to BackpackMgr and HeroMgr events, which RemoveDelegate
        /// undoes in onDestroy. FindObjs has to run before onShow, because onShow and Begin use the
        /// cached objects without checks.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            // param is cast directly, so a different type throws InvalidCastException, and a null
            // param makes the next line throw NullReferenceException.
            mInParam = (InParam)param;

            // Opening from the shop or from the backpack equipment panel hides both arrow buttons.
            // Nothing in this method shows them again for other sources.
            if (mInParam.fromWhich == FromWhichPanel.UIShop
                || mInParam.fromWhich == FromWhichPanel.BackpackEquipPanel)
            {
                _mLeftBtn.gameObject.SetActive(false);
                _mRightBtn.gameObject.SetActive(false);
            }

            if (mInParam.context != null)
            {
                _mHeroCellContext = mInParam.context;
                _mHeroId = _mHeroCellContext.HeroId;
                _mHeroCfgId = _mHeroCellContext.HeroCfgId;

                // A hero id of 0 marks a hero that is not owned. For owned heroes the
                // configuration id is taken from the live HeroInfo rather than from the context.
                if (_mHeroId != 0)
                {
                    _mHeroInfo = HeroMgr.Instance.GetHero(_mHeroId);
                    _mHeroCfgId = _mHeroInfo.CfgId;
                }
                else
                {
                    _mHeroInfo = new HeroInfo(_mHeroCellContext.HeroCfgId);
                }

                // When opened over the equipment info panel, that panel's UIPanel depth is set to
                // 349 and marked dirty so NGUI applies the change. The null check skips this when
                // that panel is not open.
                if (_mHeroCellContext.ParentWin == FromWhichPanel.EquipmentInfoPanel)
                {
                    if (ViewManager.GetInstance().GetView<EquipmentInfoPanel>() != null)
                    {
                        ViewManager.GetInstance().GetView<EquipmentInfoPanel>().gameObject.GetComponent<UIPanel>().depth = 349;
                        ViewManager.GetInstance().GetView<EquipmentInfoPanel>().gameObject.GetComponent<UIPanel>().SetDirty();
                    }
                }
            }

            // Begin runs on every show, including arrow navigation and refreshes triggered by
            // events.
            Begin();
        }

        /// <summary>
        /// Every path is a fixed child name. Transform.Find returns null for a missing child, so a
        /// renamed object makes the following gameObject or GetComponent access throw during Awake.
        /// </summary>
        private void FindObjs()
        {
            _mCurTrans = transform;

            _mLeftBtn = _mCurTrans.Find("LeftBtn").gameObject;
            _mRightBtn = _mCurTrans.Find("RightBtn").gameObject;
            _mHeroName = _mCurTrans.Find("Left/Model/Name").GetComponent<UILabel>();
            _mHeroLevel = _mCurTrans.Find("Left/Model/LevelPrefix/LevelValue").gameObject.GetComponent<UILabel>();
            _mFightValue = _mCurTrans.Find("Left/Model/FightValuePrefix/FightValue").gameObject.GetComponent<UILabel>();
            _mGongJi = _mCurTrans.Find("Left/Attributes/Attack/Value").GetComponent<UILabel>();
            _mFangYu = _mCurTrans.Find("Left/Attributes/Defence/Value").GetComponent<UILabel>();
            _mBingLi = _mCurTrans.Find("Left/Attributes/Blood/Value").GetComponent<UILabel>();
            _mEquipments = _mCurTrans.Find("Left/Equipments").gameObject;
            _mEquipCells = new Dictionary<EnumItemType, EquipCell>();
            // The loop runs i = 1 to 3, so the slot keys are (EnumItemType)1, 2 and 3.
            // ShowZhuangBei iterates the same range, so both loops must change together.
            for (int i = 1; i <= MaxZhuanShuEquipsNum; i++)
            {
                string _tmpEquipment = "Equipment" + i;
                GameObject tmpObj = _mEquipments.transform.Find(_tmpEquipment).gameObject;
                _mEquipCells.Add(
                        (EnumItemType)i
                        , AddComponentIfNotExist<EquipCell>(tmpObj)
                    );
            }

            _mZhuanShuEquipments = _mCurTrans.Find("Left/ZhuanShuEquips").gameObject;
            _mZhuanShuEquipCells = new List<EquipCell>();
            // Zero-based loop, so list index i maps to child Equipment(i+1). ShowZhuanShuZhuangBei
            // indexes this list 0 to 2.
            for (int i = 0; i < MaxZhuanShuEquipsNum; i++)
            {
                string _tmpEquipment = "Equipment" + (i + 1);
                GameObject tmpObj = _mZhuanShuEquipments.transform.Find(_tmpEquipment).gameObject;
                _mZhuanShuEquipCells.Add(AddComponentIfNotExist<EquipCell>(tmpObj));
            }

            _mNoEquipments = _mCurTrans.Find("Left/NoEquipments").gameObject;
            _mNoEquipmentsText = _mCurTrans.Find("Left/NoEquipments/Label").gameObject;
            _mModel3DTrans = _mCurTrans.Find("Left/Model/Model3D");
            _mModel3DCamScript = _mModel3DTrans.GetComponent<HeroModel3DCam>();
            mLabelJueZhaoName = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/Name").GetComponent<UILabel>();
            mLabelJueZhaoDesc = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/Text").GetComponent<UILabel>();
            mGoJueZhaoDetails = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/Details").gameObject;
            mLabelCostShiQi = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/CostShiQiValue").GetComponent<UILabel>();
            mPrivilegeName = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/PrivilegeName").GetComponent<UILabel>();
            mPrivilegeText = _mCurTrans.Find("Right/TabAndContent/Contents/Content1/PrivilegeText").GetComponent<UILabel>();

            _mScpCombineHeros = transform.Find("Right/TabAndContent/Contents/Content3/Bg").gameObject;
            // Scroll list for combine heroes: test cells off, emptied, each cell 420 by 90 with a
            // gap of 5.
            mUiScrollPanel = AddComponentIfNotExist<UIScrollPanel>(transform.Find("Right/TabAndContent/Contents/Content3/Bg").gameObject);
            mUiScrollPanel.addTestCell = false;
            mUiScrollPanel.Clear();
            mUiScrollPanel.SetCellSize(420, 90);
            mUiScrollPanel.SetGap(5);
            mCell = AddComponentIfNotExist<CombineHeroCell>(transform.Find("Right/TabAndContent/Contents/Content3/Bg/panel/m_cell").gameObject);


            _mHasGot = _mCurTrans.Find("Right/HasGot").gameObject;
            _mShengJiBtn = _mCurTrans.Find("Right/HasGot/UpgradeBtn").gameObject;
            _mJinJieBtn = _mCurTrans.Find("Right/HasGot/AdvanceBtn").gameObject;
            _mNotGot = _mCurTrans.Find("Right/NotGot").gameObject;
            _mDnaGetBtn = _mCurTrans.Find("Right/NotGot/AddBtn").gameObject;
            _mZhaoHuanBtn = _mCurTrans.Find("Right/NotGot/ZhaoHuanBtn").gameObject;
            _mHeroDnaNum = _mCurTrans.Find("Right/NotGot/DNA/Value").gameObject;
            _mProgressBar = _mCurTrans.Find("Right/NotGot/DNA/DNABg").gameObject.GetComponent<UIProgressBar>();

            GetTabObjs();
            GetTeXingObjs();

            // The arrow handlers are bound once here, unlike the buttons bound in Begin on every
            // show.
            UIEventListener.Get(transform.Find("LeftBtn").gameObject).onClick = OnClickLeftButton;
            UIEventListener.Get(transform.Find("RightBtn").gameObject).onClick = OnClickRightButton;
        }

        /// <summary>
        /// Steps HeroMgr.CurSelHeroInUI back with wrap-around and re-enters onShow with that list
        /// entry, keeping the original fromWhich. Example: with 5 entries and index 0, the index
        /// becomes -1 and is then set to 4.
        /// </summary>
        private void OnClickLeftButton(GameObject go)
        {
            HeroMgr.Instance.CurSelHeroInUI--;
            if (HeroMgr.Instance.CurSelHeroInUI == -1)
            {
                HeroMgr.Instance.CurSelHeroInUI = HeroMgr.Instance.ListHerosContext.Count - 1;
            }

            InParam tmpInParam = new InParam();
            tmpInParam.context = HeroMgr.Instance.ListHerosContext[HeroMgr.Instance.CurSelHeroInUI];
            tmpInParam.fromWhich = mInParam.fromWhich;
            onShow(tmpInParam);
        }

        /// <summary>
        /// Steps forward with wrap-around. Example: with 5 entries, index 4 becomes 5, which equals
        /// Count, so it resets to 0.
        /// </summary>
        private void OnClickRightButton(GameObject go)
        {
            HeroMgr.Instance.CurSelHeroInUI++;
            if (HeroMgr.Instance.CurSelHeroInUI == HeroMgr.Instance.ListHerosContext.Count)
            {
                HeroMgr.Instance.CurSelHeroInUI = 0;
            }

            InParam tmpInParam = new InParam();
            tmpInParam.context = HeroMgr.Instance.ListHerosContext[HeroMgr.Instance.CurSelHeroInUI];
            tmpInParam.fromWhich = mInParam.fromWhich;
            onShow(tmpInParam);
        }

        /// <summary>
        /// Builds three parallel arrays from the names Tab1 to Tab3, their Select children, and
        /// Content1 to Content3.
        /// </summary>
        private void GetTabObjs()
        {
            mTabObjs = new GameObject[mTabsCount];
            mTabContentObjs = new GameObject[mTabsCount];
            mTabContentSelObjs = new GameObject[mTabsCount];

            Transform rightTf = _mCurTrans.Find("Right");
            for (int i = 0; i < mTabsCount; i++)
            {
                string name = "Tab" + (i + 1).ToString();
                mTabObjs[i] = rightTf.Find(string.Format("TabAndContent/Tabs/{0}", name)).gameObject;
                mTabContentSelObjs[i] = rightTf.Find(string.Format("TabAndContent/Tabs/{0}/Select", name)).gameObject;

                name = "Content" + (i + 1).ToString();
                mTabContentObjs[i] = rightTf.Find(string.Format("TabAndContent/Contents/{0}", name)).gameObject;
            }
        }

        /// <summary>
        /// Creates one slot per child of Content2, each looked up by name (TeXing1, TeXing2 and so
        /// on) rather than by child order.
        /// </summary>
        private void GetTeXingObjs()
        {
            mTeXingObjs = new GameObject[mTeXingMaxNum];

            Transform contentTf = _mCurTrans.Find("Right/TabAndContent/Contents/Content2");
            int len = contentTf.childCount;
            for (int i = 0; i < len; i++)
            {
                string name = "TeXing" + (i + 1).ToString();
                mTeXingObjs[i] = contentTf.Find(name).gameObject;
            }
        }

        /// <summary>
        /// Turns every content and highlight off, then turns the chosen pair on, so exactly one tab
        /// appears selected. index must be 0 to 2.
        /// </summary>
        private void SelectTab(int index)
        {
            for (int i = 0; i < mTabsCount; i++)
            {
                mTabContentObjs[i].SetActive(false);
                mTabContentSelObjs[i].SetActive(false);
            }
            mTabContentObjs[index].SetActive(true);
            mTabContentSelObjs[index].SetActive(true);
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Called from onShow each time. It ensures a UITitlePanel exists and binds the return and
        /// action buttons by assignment, so later calls replace those handlers. Each tab gets its
        /// index attached through UIContext for OnClickTab. Init then fills the screen, and finally
        /// the advance and fragment buttons are shown or hidden.
        /// </summary>
        private void Begin()
        {
            //标题
            UITitlePanel titlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            titlePanel.EnableUpBackground(true);

            // Puts the title panel one depth above this panel so it draws on top. Example: this
            // panel at depth 200 puts the title at 201.
            int depth = GetComponent<UIPanel>().depth;
            transform.Find("UITitlePanel").gameObject.GetComponent<UIPanel>().depth = depth + 1;
            UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;

            //绝招操作界面
            UIEventListener.Get(mGoJueZhaoDetails).onClick = OnClickJueZhaoDetails;
            //溯源升级按钮
            UIEventListener.Get(_mShengJiBtn).onClick = OnClickShengJi;
            UIEventListener.Get(_mJinJieBtn).onClick = OnClickJinJie;
            UIEventListener.Get(_mDnaGetBtn).onClick = OnClickDnaGet;
            UIEventListener.Get(_mZhaoHuanBtn).onClick = OnClickZhaoHuan;

            for (int i = 0; i < mTabsCount; i++)
            {
                GameObject tabObj = mTabObjs[i].gameObject;
                UIContext.Attach(tabObj, i);
                UIEventListener l = UIEventListener.Get(tabObj);
                l.onClick += OnClickTab;
            }

            _mCurTabIndex = 0;

            Init();

            IsShowJinJieBtn();
            IsShowFuJiangBtn();
        }

        protected override void onInit()
        {
        }

        #region 初始化数据
        /// <summary>
        /// Resets the hero number to 1, then InitShow draws the current hero. InitData and
        /// SetLeftRightBtnBk have empty bodies.
        /// </summary>
        private void Init()
        {
            _mCurSelectHeroNum = 1;

            //初始化数据
            InitData();
            
            InitShow(1, 1);
            SetLeftRightBtnBk();
        }

        /// <summary>
        /// 操作后（强化、升品）刷新数据
        /// </summary>
        /// <param name="showNum"></param>
        public void ShowAfterShengJi(int showNum)
        {
            // Refresh after strengthening or quality promotion. The buttons are evaluated again
            // first, the model texture hidden by OnClickShengJi or OnClickJinJie is turned back
            // on, and showNum becomes the hero number passed to later panels.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();

            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;

            InitData();

            _mCurSelectHeroNum = showNum;

            int firstNum = 1;
            InitShow(firstNum, showNum);
            SetLeftRightBtnBk();
        }

        /// <summary>
        /// Visibility comes from the guide's unlock check. The red dot reflects
        /// HeroMgr.IsHeroCanAdvance for the current hero and is skipped when no hero is loaded.
        /// </summary>
        private void IsShowJinJieBtn()
        {
            _mJinJieBtn.SetActive(GuideEvent.Instance.IsCanJinJie());
            
            if (_mHeroInfo != null)
            {
                _mJinJieBtn.transform.Find("Sprite/RedDot").gameObject.SetActive(HeroMgr.Instance.IsHeroCanAdvance(_mHeroInfo));
            }
        }

        private void IsShowFuJiangBtn()
        {
            // The fragment-get button appears only once the guide allows it.
            _mDnaGetBtn.SetActive(GuideEvent.Instance.IsCanFuJiang());
        }

        public void ShowAfterLiuFang(long curSelectHeroId)
        {
            // Same refresh as ShowAfterShengJi, except that the hero number always goes back to 1;
            // curSelectHeroId is not read.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;

            InitData();

            _mCurSelectHeroNum = 1;

            int firstNum = 1;
            int showNum = 1;
            InitShow(firstNum, showNum);
            SetLeftRightBtnBk();
        }

        public void ShowAfterJinJie(long jinJieHeroId)
        {
            // Refresh after advancement. jinJieHeroId is not read, and both numbers handed to
            // InitShow are 1.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();

            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;

            InitData();

            int firstNum = 1;
            int showNum = 1;
            InitShow(showNum, firstNum);
            SetLeftRightBtnBk();
        }

        private void InitData()
        {

        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshHeroData()
        {
        }


        /// <summary>
        /// Neither number is read here. Drawing always goes through ShowCurSelectHero, using the
        /// current fields.
        /// </summary>
        private void InitShow(int firstNum, int showNum)
        {
            ShowCurSelectHero();
        }
        #endregion


        /// <summary>
        /// These managers are singletons that outlive this view, so RemoveDelegate must remove each
        /// of these subscriptions or the handlers keep running against a destroyed panel.
        /// </summary>
        private void AddDelegate()
        {
            BackpackMgr.Instance.OnGoodSyntheticEvens += OnZhaoHuanYingXiong;

            HeroMgr.Instance.SCardShengPinEvent += OnSCardShengPin;
            HeroMgr.Instance.SCardShengJiEvent += OnSCardShengJi;
        }

        private void RefreshUI(HeroCellContext context)
        {
            // Ignored while the view is inactive. Otherwise it rebuilds InParam with the stored
            // fromWhich, re-enters onShow, and then runs Init once more.
            if (gameObject.activeSelf == false)
            {
                return;
            }

            InParam inParam = new InParam();
            inParam.context = context;
            inParam.fromWhich = mInParam.fromWhich;
            onShow(inParam);
            Init();
        }

        private void OnSCardShengPin(SCardShengPin msg)
        {
            // A failed result changes nothing. On success the hero is reloaded by the message's
            // id, with its configuration id and type read fresh from HeroMgr rather than from the
            // old context, and the parent window is carried over.
            if (msg.IsSuccess)
            {
                HeroCellContext tmpContext = new HeroCellContext();
                tmpContext.HeroId = msg.Id;
                tmpContext.HeroCfgId = HeroMgr.Instance.GetHero(msg.Id).CfgId;
                tmpContext.HeroType = HeroMgr.Instance.GetHeroTypeByHeroCfgId(tmpContext.HeroCfgId);
                tmpContext.ParentWin = _mHeroCellContext.ParentWin;
                RefreshUI(tmpContext);
            }
        }

        private void OnSCardShengJi(SCardShengJi msg)
        {
            // Same rebuild for a successful level-up; failed results are ignored.
            if (msg.IsSuccess)
            {
                HeroCellContext tmpContext = new HeroCellContext();
                tmpContext.HeroId = msg.Id;
                tmpContext.HeroCfgId = HeroMgr.Instance.GetHero(msg.Id).CfgId;
                tmpContext.HeroType = HeroMgr.Instance.GetHeroTypeByHeroCfgId(tmpContext.HeroCfgId);
                tmpContext.ParentWin = _mHeroCellContext.ParentWin;
                RefreshUI(tmpContext);
            }
        }

        /// <summary>
        /// 招唤英雄
        /// </summary>
        /// <param name="msg"></param>
        private void OnZhaoHuanYingXiong(System.Object msg)
        {
            // Handles BackpackMgr synthesis results, and only while this view is active.
            if (gameObject.activeSelf == false)
            {
                return;
            }

            // The event delivers an object, so it is cast to SGoodSynthetic.
            SGoodSynthetic sGoodSynthetic = (SGoodSynthetic)msg;

            // A GoodID of 0 is ignored. For a synthesizable goods entry of main type 3, element 1
            // of lstSynthetic is used as the produced hero's configuration id, and HeroMgr
            // resolves its owned id and type so the screen switches to that hero.
            if (sGoodSynthetic.GoodID != 0)
            {
                GoodsCfg tmpCfg = CfgGenericity<GoodsCfg>.Get(sGoodSynthetic.GoodID);

                if (tmpCfg.IsSynthetic && tmpCfg.MainType == 3)
                {
                    int generateHeroId = tmpCfg.lstSynthetic[1];
                    HeroCellContext context = new HeroCellContext();
                    context.HeroCfgId = generateHeroId;
                    context.HeroId = HeroMgr.Instance.GetHeroIdByHeroCfgId(generateHeroId);
                    context.HeroType = HeroMgr.Instance.GetHeroTypeByHeroCfgId(context.HeroCfgId);
                    context.ParentWin = _mHeroCellContext.ParentWin;
                    RefreshUI(context);
                }
            }
        }



        /// <summary>
        /// 关闭
        /// </summary>
        private void OnClickClose(GameObject go)
        {
            // Destroys the object tagged Hero3DCam at once, then this view, then restores the
            // opener. From a hero cell, the hero list is opened again as if from the main UI. From
            // either shop, the shop and its buy-hero view are made visible again. Other sources
            // get nothing restored here.
            AudioMgr.Instance.PlayClickButton();

            GameObject hero3DCam = GameObject.FindGameObjectWithTag("Hero3DCam");
            if (hero3DCam != null)
            {
                DestroyImmediate(hero3DCam);
            }
            ViewManager.Ins.Destroy<HeroInfoPanel>();

            if (mInParam.fromWhich == FromWhichPanel.HeroCell)
            {
                HerosPanel.InParam tmpInParam = new HerosPanel.InParam();
                tmpInParam.fromWhich = FromWhichPanel.MainUIPanel;
                ViewManager.Ins.ShowView<HerosPanel>(-1, tmpInParam);    
            }
            else if (mInParam.fromWhich == FromWhichPanel.UIShop)
            {
                ViewManager.GetInstance().GetView<UIShop>().SetVisible(true);
                ViewManager.GetInstance().GetView<UIShopBuyHero>().SetVisible(true);
            }
            else if (mInParam.fromWhich == FromWhichPanel.UIShopMilitary)
            {
                ViewManager.GetInstance().GetView<UIShopMilitary>().SetVisible(true);
                ViewManager.GetInstance().GetView<UIShopMilitaryBuyHero>().SetVisible(true);
            }
        }

        /// <summary>
        /// 标签按钮
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClickTab(GameObject clickObj)
        {
            // Each tab carries its index through UIContext.Attach in Begin; reading it back here
            // lets one handler serve all three tabs.
            _mCurTabIndex = clickObj.Get<int>();
            ShowTabConent(_mCurTabIndex);
        }

        /// <summary>
        /// 绝招描述详细按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnClickJueZhaoDetails(GameObject go)
        {
            // Opens the skill description popup with the current HeroInfo and places it at (0,
            // 50).
            AudioMgr.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(LAYER_ALERT, _mHeroInfo);
            ViewManager.Ins.GetView<JiNengMiaoShuPanel>().SetPos(new Vector2(0, 50));
        }

        /// <summary>
        /// 滚动到左边点击
        /// </summary>
        /// <param name="go"></param>
        private void OnClickLeftBtn(GameObject go)
        {
            // Lowers the hero number, never below 1.
            AudioMgr.Instance.PlayClickButton();
            if (_mCurSelectHeroNum > 1)
            {
                _mCurSelectHeroNum--;

                int firstNum = 1;
                InitShow(firstNum, _mCurSelectHeroNum);
                SetLeftRightBtnBk();
            }
        }

        /// <summary>
        /// 滚动到右边点击
        /// </summary>
        /// <param name="go"></param>
        private void OnClickRightBtn(GameObject go)
        {
            // Raises the hero number; this method sets no upper limit.
            AudioMgr.Instance.PlayClickButton();

            _mCurSelectHeroNum++;
            int firstNum = 1;
            InitShow(firstNum, _mCurSelectHeroNum);
            SetLeftRightBtnBk();
        }

        /// <summary>
        /// 设置显示左右按钮
        /// </summary>
        private void SetLeftRightBtnBk()
        {
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="go"></param>
        private void OnClickShengJi(GameObject go)
        {
            // With a hero loaded, hides the model texture, opens HeroQiangHuaPanel on tab 1 with
            // this hero and hero number, and hides this panel. The ShowAfter methods later turn
            // the texture back on.
            AudioMgr.Instance.PlayClickButton();

            if (_mHeroInfo != null)
            {
                _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
                HeroQiangHuaInfo tmpInfo = new HeroQiangHuaInfo();
                tmpInfo.FromWhich = FromWhichPanel.HeroInfoPanel;
                tmpInfo.BaseInfo = _mHeroInfo;
                tmpInfo.HeroNum = _mCurSelectHeroNum;
                tmpInfo.WhichTab = 1;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, tmpInfo);
                ViewManager.Ins.HideView<HeroInfoPanel>();
            }
        }

        /// <summary>
        /// 进阶
        /// </summary>
        /// <param name="go"></param>
        private void OnClickJinJie(GameObject go)
        {
            // Same hand-off as OnClickShengJi, but opens tab 2.
            AudioMgr.Instance.PlayClickButton();
            if (_mHeroInfo != null)
            {
                _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
                HeroQiangHuaInfo tmpInfo = new HeroQiangHuaInfo();
                tmpInfo.FromWhich = FromWhichPanel.HeroInfoPanel;
                tmpInfo.BaseInfo = _mHeroInfo;
                tmpInfo.HeroNum = _mCurSelectHeroNum;
                tmpInfo.WhichTab = 2;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, tmpInfo);
                ViewManager.Ins.HideView<HeroInfoPanel>();
            }
        }

        /// <summary>
        /// 获取幅将
        /// </summary>
        /// <param name="go"></param>
        private void OnClickDnaGet(GameObject go)
        {
            // Reads the fragment item id from the hero's configuration and opens ItemGetPanel for
            // it. Only _mHeroCfgId is used, so this works whether or not the hero is owned.
            AudioMgr.Instance.PlayClickButton();
            int dnaId = ((HeroCfg)CfgGenericity<HeroCfg>.Get(_mHeroCfgId)).DNAId;
            ViewManager.Ins.ShowView<ItemGetPanel>(351, dnaId);
        }

        /// <summary>
        /// 招唤
        /// </summary>
        /// <param name="go"></param>
        private void OnClickZhaoHuan(GameObject go)
        {
            // Requests synthesis of the hero's fragment item with count 1 and opens
            // RecruitModelPanel for that item straight away. The result comes back through
            // OnGoodSyntheticEvens to OnZhaoHuanYingXiong.
            AudioMgr.Instance.PlayClickButton();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;

            HeroCfg heroCfg = (HeroCfg)CfgGenericity<HeroCfg>.Get(_mHeroCfgId);
            int dnaId = heroCfg.DNAId;
            int hasDnaNum = 1;
            BackpackMgr.Instance.GoodSynthetic(dnaId, hasDnaNum);

            RecruitModelPanel.InParam inParam = new RecruitModelPanel.InParam();
            inParam.fromPanel = FromWhichPanel.HeroInfoPanel;
            inParam.goodsId = dnaId;
            ViewManager.Ins.ShowView<RecruitModelPanel>(500, inParam);
        }

        /// <summary>
        /// Order: the text and equipment slots first, then the active tab, then the 3D model from
        /// the hero's configuration.
        /// </summary>
        private void ShowCurSelectHero()
        {
            ShowHeroInfo();
            ShowTabConent(_mCurTabIndex);
            _mModel3DCamScript.ShowHero3DModel(_mHeroInfo.Cfg);
        }

        #region ShowHeroInfo
        private void ShowHeroInfo()
        {
            // Each part reads _mHeroInfo or _mHeroCellContext, which onShow must already have set.
            ShowHeroAttribute(_mHeroInfo);

            ShowZhuangBei();

            ShowZhuanShuZhuangBei();

            ShowGetDnaOtherwiseUpgrade();
        }

        /// <summary>
        /// 显示幅将信息
        /// </summary>
        private void ShowGetDnaOtherwiseUpgrade()
        {
            // Owned types (DaiJi, ShangZhen) get the upgrade and advance block. KeZhaoHuan and
            // ShouJi get the fragment block, with the summon button hidden for ShouJi. Any other
            // type leaves both blocks as they were.
            HeroMgr.EnumHeroType heroType = _mHeroCellContext.HeroType;
            switch (heroType)
            {
                case HeroMgr.EnumHeroType.DaiJi:
                case HeroMgr.EnumHeroType.ShangZhen:
                    _mHasGot.SetActive(true);
                    _mNotGot.SetActive(false);
                    break;
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                case HeroMgr.EnumHeroType.ShouJi:
                    _mHasGot.SetActive(false);
                    _mNotGot.SetActive(true);

                    if (heroType == HeroMgr.EnumHeroType.ShouJi)
                    {
                        _mZhaoHuanBtn.SetActive(false);
                    }
                    else
                    {
                        _mZhaoHuanBtn.SetActive(true);
                    }

                    HeroMgr.CurNumNeedNumPair tmp = HeroMgr.Instance.GetDnaCurNumNeedNumPair(_mHeroCfgId);
                    string curNum = tmp.CurNum.ToString();
                    string needNum = tmp.NeedNum.ToString();

                    _mHeroDnaNum.SetLabelText(curNum + "/" + needNum);
                    // Float division keeps the fraction. Example: CurNum 30 and NeedNum 80 give
                    // the label 30/80 and a bar value of 0.375, where integer division would give
                    // 0.
                    _mProgressBar.value = tmp.CurNum / (float)tmp.NeedNum;
                    break;
                default:
                    break;
            }

        }
    

        /// <summary>
        /// 显示装备
        /// </summary>
        private void ShowZhuangBei()
        {
            // Only ShangZhen shows the three equipped items, fetched from FormationMgr by this
            // hero id. The other known types show a placeholder whose text is split by newlines
            // into one character per line, so it reads vertically. Unknown types change nothing.
            HeroMgr.EnumHeroType heroType = _mHeroCellContext.HeroType;
            switch (heroType)
            {
                case HeroMgr.EnumHeroType.ShangZhen:
                    _mNoEquipments.SetActive(false);
                    _mEquipments.SetActive(true);
                    for (int i = 1; i <= MaxZhuanShuEquipsNum; i++)
                    {
                        EnumItemType enumItem = (EnumItemType)i;
                        Equipment tmpEquip = FormationMgr.Instance.GetEquipmentByWuJiangId(_mHeroId, enumItem);
                        _mEquipCells[enumItem].Init(false, tmpEquip);
                    }
                    break;
                case HeroMgr.EnumHeroType.DaiJi:
                    _mEquipments.SetActive(false);
                    _mNoEquipments.SetActive(true);
                    _mNoEquipmentsText.SetLabelText("英\n雄\n未\n上\n阵");
                    break;
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                    _mEquipments.SetActive(false);
                    _mNoEquipments.SetActive(true);
                    _mNoEquipmentsText.SetLabelText("英\n雄\n未\n召\n唤");
                    break;
                case HeroMgr.EnumHeroType.ShouJi:
                    _mEquipments.SetActive(false);
                    _mNoEquipments.SetActive(true);
                    _mNoEquipmentsText.SetLabelText("英\n雄\n未\n收\n集");
                    break;
                default: break;
            }

        }

        /// <summary>
        /// 显示专属装备
        /// </summary>
        private void ShowZhuanShuZhuangBei()
        {
            // Slots beyond the configured list get null. Example: two ids fill cells 0 and 1, and
            // cell 2 is initialised with null. Ids after the third are not shown.
            List<int> zhuanShuEquips = HeroMgr.Instance.GetHeroZhuanShuEquipment(_mHeroCfgId);

            for (int i = 0; i < MaxZhuanShuEquipsNum; i++)
            {
                Equipment tmpEquip = null;
                if (i < zhuanShuEquips.Count)
                {
                    tmpEquip = new Equipment(zhuanShuEquips[i]);
                }
                else
                {
                    tmpEquip = null;
                }

                if (tmpEquip != null)
                {
                    // The shown quality is that of an owned piece in the same group, or white when
                    // none is owned.
                    tmpEquip.Quality = GetZhuanShuEquipQuality(tmpEquip.EquipmentCfg);
                }
                _mZhuanShuEquipCells[i].Init(true, tmpEquip);
            }
        }

        private EnumItemQuality GetZhuanShuEquipQuality(EquipmentCfg cfg)
        {
            // List.Find returns the first match, so when several owned pieces share the GroupID,
            // the earliest in EquipmentMgr.Equipments decides the quality.
            Equipment tmpEquip = EquipmentMgr.Instance.Equipments.Find(s => s.EquipmentCfg.GroupID == cfg.GroupID);

            if (tmpEquip != null)
            {
                return tmpEquip.Quality;
            }

            return EnumItemQuality.QUALITY_WHITE;
        }

        /// <summary>
        /// 显示TAB页内容
        /// </summary>
        /// <param name="index"></param>
        private void ShowTabConent(int index)
        {
            // Index 0 shows the skill, 1 the traits and 2 the combine heroes; any other index
            // shows nothing. Each branch calls SelectTab itself.
            switch (index)
            {
                //绝招（旧简介）
                case 0:
                    ShowUniqueSkill();
                    break;
                //特性
                case 1:
                    ShowSpeciality();
                    break;
                //合击
                case 2:
                    ShowCombineHero();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示英雄属性
        /// </summary>
        /// <param name="heroInfo"></param>
        private void ShowHeroAttribute(HeroInfo heroInfo)
        {
            _mHeroName.ShowTextAsPinZhi(heroInfo.Cfg.Name, heroInfo.Cfg.Quality);
            _mHeroLevel.text = heroInfo.Level.ToString();
            // Mathf.RoundToInt sends halves to the even integer, so 12.5 shows 12 and 13.5 shows
            // 14.
            _mGongJi.text = Mathf.RoundToInt(heroInfo.getValue(ArmyPropertyType.ARMY_PROPERTY_ATTACK)).ToString();
            _mFangYu.text = Mathf.RoundToInt(heroInfo.getValue(ArmyPropertyType.ARMY_PROPERTY_DEFENSE)).ToString();
            _mBingLi.text = Mathf.RoundToInt(heroInfo.getValue(ArmyPropertyType.ARMY_PROPERTY_SOLDIER)).ToString();
            _mFightValue.text = Mathf.RoundToInt(heroInfo.getValue(ArmyPropertyType.ARMY_PROPERTY_FIGHTVALUE)).ToString();
        }

        //绝招
        private void ShowUniqueSkill()
        {
            // Only the first skill id in the hero configuration is shown. If it is absent or not
            // an ActiveSkillCfg, the labels are hidden and the privilege section keeps whatever it
            // showed before.
            SelectTab(0);

            int key = _mHeroInfo.Cfg.Skills[0];
            ActiveSkillCfg jueZhaoCfg = SkillCfgs.Get(key) as ActiveSkillCfg;

            if (jueZhaoCfg != null)
            {
                mLabelJueZhaoName.gameObject.SetActive(true);
                mLabelJueZhaoDesc.gameObject.SetActive(true);
                mLabelCostShiQi.gameObject.SetActive(true);

                mLabelJueZhaoName.ShowTextAsPinZhi(jueZhaoCfg.Name, _mHeroInfo.Cfg.Quality);
                mLabelJueZhaoDesc.text = jueZhaoCfg.Desc;
                // The cost is derived from the skill's cooldown by PublicFun.Cd2Shiqi.
                mLabelCostShiQi.text = PublicFun.Cd2Shiqi(jueZhaoCfg.Cd).ToString();

                ShowPrivilegeData();
            }
            else
            {
                mLabelJueZhaoName.gameObject.SetActive(false);
                mLabelJueZhaoDesc.gameObject.SetActive(false);
                mLabelCostShiQi.gameObject.SetActive(false);
            }
        }

        private void ShowPrivilegeData()
        {
            // Copies the full equipment configuration list so the queries below work on a local
            // list.
            List<EquipmentCfg> tmpAllEquipCfgs = new List<EquipmentCfg>(CfgGenericity<EquipmentCfg>.GetAllList());

            //取武器
            int currentWeapon = 0;
            bool isPrivilegeWeapon = false;
            int weaponQuality = (int)EnumItemQuality.QUALITY_WHITE;
            // A weapon counts as privileged only if its configured PrivilegeHero has this hero's
            // configuration id. Only then is its real quality used; otherwise the lookup uses
            // white.
            List<Equipment> weaponEquips = FormationMgr.Instance.GetEquipByWuJiangId(_mHeroInfo.Id, EnumItemType.EnumItemType_Weapon).ToList();
            if (weaponEquips.Count != 0)
            {
                currentWeapon = weaponEquips[0].CfgId;
                isPrivilegeWeapon = weaponEquips[0].EquipmentCfg.PrivilegeHero.CfgId == _mHeroInfo.CfgId;

                if (isPrivilegeWeapon)
                {
                    weaponQuality = (int)weaponEquips[0].Quality;
                }
            }

            string weaponName;
            string weaponDescription;

            // Picks the privilege skill of the weapon configuration tied to this hero's group at
            // that quality. With several matches the first wins. With none, an error is logged and
            // the labels and click handler keep their previous values.
            List<int> tmpWeaponKeys = tmpAllEquipCfgs.Where(s => s.Type == (int)EnumItemType.EnumItemType_Weapon
                                                                && s.PrivilegeHeroGroupId == _mHeroInfo.Cfg.GroupId
                                                                && s.Quality == weaponQuality).Select(s => s.PrivilegeSkill.CfgId).ToList();
            if (tmpWeaponKeys == null || tmpWeaponKeys.Count == 0)
            {
                Debug.LogError("wrong data");
                return;
            }

            int weaponKey = tmpWeaponKeys[0];
            weaponName = (SkillCfgs.Get(weaponKey) as PassiveSkillCfg).Name;
            weaponDescription = (SkillCfgs.Get(weaponKey) as PassiveSkillCfg).Desc;


            mPrivilegeName.text = weaponName;
            // The name takes the quality colour when the privilege is active and gray otherwise;
            // the description is white or gray on the same test.
            mPrivilegeName.color = isPrivilegeWeapon ? Common.GetColorAsPinZhi(weaponQuality) : View.GrayFontColor;
            mPrivilegeText.text = weaponDescription;
            mPrivilegeText.color = isPrivilegeWeapon ? View.WhiteFontColor : View.GrayFontColor;

            // The handler is assigned, replacing the previous hero's, and captures this call's
            // weaponKey, weaponQuality and privilege flag.
            UIEventListener.Get(_mCurTrans.Find("Right/TabAndContent/Contents/Content1/PrivilegeDetails").gameObject).onClick = go =>
            {
                List<int> tmpList = new List<int>();
                int curQualityIndex = 0;
                if (isPrivilegeWeapon)
                {
                    curQualityIndex = weaponQuality - 1;
                    tmpList.Add(weaponKey);
                }
                // Lists seven consecutive skill keys starting at weaponKey minus the quality
                // index. Example: privileged quality 3 with key 5003 gives index 2 and start 5001;
                // 5003 is added first and the loop skips i = 2, so the list is 5003, 5001, 5002,
                // 5004, 5005, 5006, 5007. Unprivileged, the index is 0 and the list runs from
                // weaponKey to weaponKey + 6.
                int startKey = weaponKey - curQualityIndex;
                
                for (int i = 0; i < 7; i++)
                {
                    if (isPrivilegeWeapon && i == curQualityIndex)
                    {
                        continue;
                    }
                    tmpList.Add(startKey + i);
                }

                ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, tmpList);
                ViewManager.Ins.GetView<UITeXingQuality>().SetPos(new Vector2(0, 50));
            };
        }

        /// <summary>
        /// 显示特性
        /// </summary>
        private void ShowSpeciality()
        {
            // Hides the Text and tip of every slot, then fills slot 0 from the defense item and
            // slot 1 from the decoration, each resolved like the weapon in ShowPrivilegeData. A
            // missing defense configuration returns before the decoration is handled.
            SelectTab(1);

            for (int i = 0; i < mTeXingMaxNum; i++)
            {
                mTeXingObjs[i].transform.Find("Text").gameObject.SetActive(false);
                mTeXingObjs[i].transform.Find("tip").gameObject.SetActive(false);
            }

            List<EquipmentCfg> tmpAllEquipCfgs = new List<EquipmentCfg>(CfgGenericity<EquipmentCfg>.GetAllList());



            //取防具和装饰
            //防具
            int currentDefense = 0;
            bool isPrivilegeDefense = false;
            int defenseQuality = (int)EnumItemQuality.QUALITY_WHITE;
            List<Equipment> currentDefenseEquip = FormationMgr.Instance.GetEquipByWuJiangId(_mHeroInfo.Id, EnumItemType.EnumItemType_Defense).ToList();

            if (currentDefenseEquip.Count != 0)
            {
                currentDefense = currentDefenseEquip[0].CfgId;
                isPrivilegeDefense = currentDefenseEquip[0].EquipmentCfg.PrivilegeHero.CfgId == _mHeroInfo.CfgId;

                if (isPrivilegeDefense)
                {
                    defenseQuality = (int)currentDefenseEquip[0].Quality;
                }
            }

            string defenseName;
            string defenseDescription;

            List<int> tmpDefenseKeys = tmpAllEquipCfgs.Where(s => s.Type == (int)EnumItemType.EnumItemType_Defense
                                                                && s.PrivilegeHeroGroupId == _mHeroInfo.Cfg.GroupId
                                                                && s.Quality == defenseQuality).Select(s => s.PrivilegeSkill.CfgId).ToList();
            if (tmpDefenseKeys == null || tmpDefenseKeys.Count == 0)
            {
                Debug.LogError("wrong data");
                return;
            }

            int defenseKey = tmpDefenseKeys[0];
            defenseName = (SkillCfgs.Get(defenseKey) as PassiveSkillCfg).Name;
            defenseDescription = (SkillCfgs.Get(defenseKey) as PassiveSkillCfg).Desc;

            mTeXingObjs[0].transform.Find("Text").gameObject.SetActive(true);
            mTeXingObjs[0].transform.Find("tip").gameObject.SetActive(true);
            UILabel teXingName1 = mTeXingObjs[0].transform.Find("Text").GetComponent<UILabel>();
            teXingName1.text = defenseName;
            teXingName1.color = isPrivilegeDefense ? Common.GetColorAsPinZhi(defenseQuality) : View.GrayFontColor;

            // Unlike the weapon popup, this list always holds the seven keys in order, and
            // SetItemCenter moves to the current quality. Example: privileged quality 4 with key
            // 6004 gives start 6001, keys 6001 to 6007, centred on index 3.
            UIEventListener.Get(mTeXingObjs[0].transform.Find("tip").gameObject).onClick = go =>
            {
                List<int> tmpList = new List<int>();
                int curQualityIndex = 0;
                if (isPrivilegeDefense)
                {
                    curQualityIndex = defenseQuality - 1;
                }
                int startKey = defenseKey - curQualityIndex;

                for (int i = 0; i < 7; i++)
                {
                    tmpList.Add(startKey + i);
                }

                ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, tmpList);
                ViewManager.Ins.GetView<UITeXingQuality>().SetPos(new Vector2(0, 50)); //靠下一些
                ViewManager.Ins.GetView<UITeXingQuality>().SetItemCenter(curQualityIndex);
            };

            //显示装饰
            int currentDecoration = 0;
            bool isPrivilegeDecoration = false;
            int decorationQuality = (int)EnumItemQuality.QUALITY_WHITE;
            List<Equipment> currentDecorationEquip = FormationMgr.Instance.GetEquipByWuJiangId(_mHeroInfo.Id, EnumItemType.EnumItemType_Decoration).ToList();

            if (currentDecorationEquip.Count != 0)
            {
                currentDecoration = currentDecorationEquip[0].CfgId;
                isPrivilegeDecoration = currentDecorationEquip[0].EquipmentCfg.PrivilegeHero.CfgId == _mHeroInfo.CfgId;

                if (isPrivilegeDecoration)
                {
                    decorationQuality = (int)currentDecorationEquip[0].Quality;
                }
            }

            string decorationName;
            string decorationDescription;
            List<int> tmpDecorationKeys = tmpAllEquipCfgs.Where(s => s.Type == (int)EnumItemType.EnumItemType_Decoration
                                                                && s.PrivilegeHeroGroupId == _mHeroInfo.Cfg.GroupId
                                                                && s.Quality == decorationQuality).Select(s => s.PrivilegeSkill.CfgId).ToList();

            if (tmpDecorationKeys == null || tmpDecorationKeys.Count == 0)
            {
                Debug.LogError("wrong data");
                return;
            }

            int decorationKey = tmpDecorationKeys[0];

            decorationName = (SkillCfgs.Get(decorationKey) as PassiveSkillCfg).Name;
            decorationDescription = (SkillCfgs.Get(decorationKey) as PassiveSkillCfg).Desc;

            mTeXingObjs[1].transform.Find("Text").gameObject.SetActive(true);
            mTeXingObjs[1].transform.Find("tip").gameObject.SetActive(true);
            UILabel teXingName2 = mTeXingObjs[1].transform.Find("Text").GetComponent<UILabel>();
            teXingName2.text = decorationName;
            teXingName2.color = isPrivilegeDecoration ? Common.GetColorAsPinZhi(decorationQuality) : View.GrayFontColor;

            // Same seven-key list and centring, applied to the decoration.
            UIEventListener.Get(mTeXingObjs[1].transform.Find("tip").gameObject).onClick = go =>
            {
                List<int> tmpList = new List<int>();
                int curQualityIndex = 0;
                if (isPrivilegeDecoration)
                {
                    curQualityIndex = decorationQuality - 1;
                }
                int startKey = decorationKey - curQualityIndex;

                for (int i = 0; i < 7; i++)
                {
                    tmpList.Add(startKey + i);
                }

                ViewManager.Ins.ShowView<UITeXingQuality>(LAYER_TOPPEST, tmpList);
                ViewManager.Ins.GetView<UITeXingQuality>().SetPos(new Vector2(0, 50)); //靠下一些
                ViewManager.Ins.GetView<UITeXingQuality>().SetItemCenter(curQualityIndex);
            };

            // Only privileged traits go into the summary popup; with none active, its item list is
            // empty.
            string defenseTmpName = (isPrivilegeDefense ? defenseName : string.Empty);
            string decorationTmpName = (isPrivilegeDecoration ? decorationName : string.Empty);

            // inParam is shared by both slot click handlers below, so either slot opens the same
            // summary.
            UITeXingEquip.InParam inParam = new UITeXingEquip.InParam();
            inParam.title = _mHeroInfo.Name;
            inParam.listItem = new List<UITeXingEquip.Item>();

            if (defenseTmpName != string.Empty)
            {
                inParam.listItem.Add(new UITeXingEquip.Item
                {
                    name = defenseTmpName,
                    desc = defenseDescription,
                    color = teXingName1.color
                });
            }

            if (decorationTmpName != string.Empty)
            {
                inParam.listItem.Add(new UITeXingEquip.Item
                {
                    name = decorationTmpName,
                    desc = decorationDescription,
                    color = teXingName2.color
                });
            }

            // These assign onClick on the slot objects themselves, separately from the tip
            // handlers above.
            UIEventListener.Get(mTeXingObjs[0].transform.gameObject).onClick = delegate
            {
                ViewManager.Ins.ShowView<UITeXingEquip>(LAYER_TOPPEST, inParam);
                ViewManager.Ins.GetView<UITeXingEquip>().SetPos(new Vector2(0, 50));
            };
            UIEventListener.Get(mTeXingObjs[1].transform.gameObject).onClick = delegate
            {
                ViewManager.Ins.ShowView<UITeXingEquip>(LAYER_TOPPEST, inParam);
                ViewManager.Ins.GetView<UITeXingEquip>().SetPos(new Vector2(0, 50));
            };

        }

        /// <summary>
        /// 重置紗述文本
        /// </summary>
        private void ResetTextPanel()
        {
            // Removes any SpringPanel on the scroll view two levels above the intro label and
            // zeroes its clip offset, so the text returns to its starting position.
            Transform scrollTf = _mJieShao.transform.parent.parent;
            SpringPanel sp = scrollTf.GetComponent<SpringPanel>();
            if (sp != null)
            {
                DestroyImmediate(sp);
            }

            scrollTf.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        }

        //合击英雄
        private void ShowCombineHero()
        {
            // Clears the old cells, then adds one cell per combine group returned by
            // HeroCfg.GetMeCombineHeroGroup, filled with this hero's configuration id and the
            // group id. ReRange repositions the cells after each addition.
            SelectTab(2);

            mUiScrollPanel.Clear();

            List<int> curHeroCombineGroups = HeroCfg.GetMeCombineHeroGroup(_mHeroInfo.CfgId);
            foreach (int groupId in curHeroCombineGroups)
            {
                GameObject cell = mUiScrollPanel.MakeCell();
                mUiScrollPanel.AddCell(cell);
                CombineHeroCell curCell = cell.GetComponent<CombineHeroCell>();

                curCell.FillCell(_mHeroInfo.CfgId, groupId);
                mUiScrollPanel.ReRange();
            }
        }

        /// <summary>
        /// 是否是专属装备
        /// </summary>
        /// <param name="equipCfgId"></param>
        /// <returns></returns>
        private bool IsZhuanShuZhuangBei(int equipCfgId)
        {
            // True when any exclusive equipment of this hero shares a GroupID with the given
            // configuration. The loop does not stop at the first match, and an empty list gives
            // false.
            bool isZhuanShu = false;
            List<int> zhuanShuEquips = HeroMgr.Instance.GetHeroZhuanShuEquipment(_mHeroCfgId);

            foreach (int id in zhuanShuEquips)
            {
                EquipmentCfg zhuanCfg = CfgGenericity<EquipmentCfg>.Get(id);
                EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(equipCfgId);

                if (zhuanCfg.GroupID == cfg.GroupID)
                {
                    isZhuanShu = true;
                }
            }

            return isZhuanShu;
        }

        private List<int> GetMeCombineHeroGroup(int heroCfgId)
        {
            // Collects the groups of other heroes whose CombineHeroContexts reference this hero's
            // group. Heroes in the same group are removed first, and each group is added once, in
            // first-seen order. Example: if the current hero is in group 3 and heroes of groups 7
            // and 9 both list group 3, the result is 7, 9.
            HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
            int tmpGroupId = heroCfg.GroupId;

            List<int> targetGroups = new List<int>();
            List<HeroCfg> noCurHeroCfg = new List<HeroCfg>();
            foreach (HeroCfg cfg in CfgGenericity<HeroCfg>.AllList)
            {
                noCurHeroCfg.Add(cfg);
            }
            noCurHeroCfg.RemoveAll(s => s.GroupId == tmpGroupId);

            foreach (HeroCfg cfg in noCurHeroCfg)
            {
                foreach (CombineHeroContext context in cfg.CombineHeroContexts)
                {
                    if (context.HeroGroupId == tmpGroupId 
                        && targetGroups.Contains(cfg.GroupId) == false)
                    {
                        targetGroups.Add(cfg.GroupId);
                    }
                }
            }

            return targetGroups;
        }

        protected override void onDestroy()
        {
            // Releases the subscriptions and button handlers when the view is destroyed.
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            for (int i = 0; i < mTeXingMaxNum; i++)
            {
                GameObject teXingObj = mTeXingObjs[i].gameObject;
                UIEventListener l = UIEventListener.Get(teXingObj);
            }

            for (int i = 0; i < mTabsCount; i++)
            {
                GameObject tabObj = mTabObjs[i].gameObject;
                UIEventListener l = UIEventListener.Get(tabObj);
                l.onClick -= OnClickTab;
            }

            UIEventListener.Get(_mShengJiBtn).onClick = null;
            UIEventListener.Get(_mJinJieBtn).onClick = null;
            UIEventListener.Get(_mDnaGetBtn).onClick = null;
            UIEventListener.Get(_mZhaoHuanBtn).onClick = null;
            UIEventListener.Get(mGoJueZhaoDetails).onClick = null;

            // Stops any coroutine on this component before the manager events are released.
            StopAllCoroutines();

            // Mirrors AddDelegate; removing the same method groups undoes the subscriptions made
            // in Awake.
            BackpackMgr.Instance.OnGoodSyntheticEvens -= OnZhaoHuanYingXiong;

            HeroMgr.Instance.SCardShengPinEvent -= OnSCardShengPin;
            HeroMgr.Instance.SCardShengJiEvent -= OnSCardShengJi;
        }


        /// <summary>
        /// ViewManager's refresh entry point. It re-runs Init, so the hero number returns to 1 and
        /// the current hero is redrawn.
        /// </summary>
        public override void RefreshData()
        {
            Init();
        }
    }
}
#endregion
