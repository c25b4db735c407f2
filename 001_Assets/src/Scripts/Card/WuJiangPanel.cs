/*
 * Drives a Unity NGUI view that lists the player's heroes in a scrollable grid. It shows the
 * selected hero's 3D model and name, plus one of four detail tabs, and opens other views for the
 * hero actions. Start runs the Begin coroutine, which over several frames finds child objects by
 * path, wires click handlers, records the grid panel's initial scroll state and builds the first
 * list; every later method assumes those steps have run. Hero data from HeroMgr is filtered and
 * sorted into _mSortHerosInfoDic, keyed 1..N in display order, and that key, held in
 * _mCurSelectHeroNum, is what the arrow buttons, the grid window from GetFirstHeroNum and the
 * public ShowAfter entry points share. The three dropdown filters build a candidate dictionary and
 * swap it in only when it is non-empty, and Update closes an open dropdown when a click lands
 * outside it.
 */
using Assets.Scripts.Guide;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Public;
using Assets.Scripts.MsgAlert;

namespace Assets.Scripts.Card
{
    public class WuJiangPanel : View
    {
        /// <summary>
        /// Number of right-hand tabs; GetTabObjs looks up Tab1..Tab4 and Content1..Content4 by this
        /// count, and ShowWhichItem handles items 1 to 4 to match.
        /// </summary>
        private const int MTabsCount = 4;
        /// <summary>
        /// Size of the TeXing slot array; ShowSpeciality fills at most this many passive skill
        /// names and hides the remaining slots.
        /// </summary>
        private const int MTeXingMaxNum = 9;
        /// <summary>
        /// Together with MColumnShowMaxHerosNum this sets the grid window used by GetFirstHeroNum:
        /// (3 + 1) * 4 = 16 heroes, the count above which the first shown hero is no longer fixed
        /// at 1.
        /// </summary>
        private const int MProwShowMaxHerosNum = 3;
        private const int MColumnShowMaxHerosNum = 4;
        /// <summary>
        /// Maximum ray length used by Update when it tests whether a click hit an open filter
        /// dropdown.
        /// </summary>
        private const float MMaxRaycastHitDisInScreen = 200f;

        /// <summary>
        /// Only used to cast the filter index in SetBingZhongText: All is 0, NotAll is 1, and
        /// NotAll + k covers the later indices.
        /// </summary>
        private enum BingZhongSelect
        {
            All,
            NotAll,
        }

        private enum PinZhiSelect
        {
            All,
            NotAll,
        }

        private enum StarLevelSelect
        {
            All,
            NotAll,
        }

        /// <summary>
        /// Unfiltered hero list from HeroMgr, reloaded by InitData and RefreshHerosData;
        /// ShowSelectNum uses its count as the total.
        /// </summary>
        private List<HeroInfo> _mAllHerosInfos;

        private Transform _mModel3DTrans; 
        private HeroModel3DCam _mModel3DCamScript; 
        /// <summary>
        /// The three filter buttons, index 0 for star level, 1 for BingZhong and 2 for quality;
        /// each has a "Buttons" child that acts as its dropdown.
        /// </summary>
        private GameObject[] _mSelectBtnObjs = new GameObject[3];

        #region 界面左侧

        /// <summary>
        /// Dropdown entries, stored so that the array index equals the filter id passed to
        /// GetSortHerosInfoDic: index 0 is the "all" entry, and 1 to 5 are the star levels.
        /// </summary>
        private GameObject[] _mStarLevelOjbs = new GameObject[6];
        private GameObject[] _mBingZhongOjbs = new GameObject[4];
        private GameObject[] _mPinZhiOjbs = new GameObject[8];

        /// <summary>
        /// Filtered, sorted heroes keyed from 1 in display order; the key is the hero's position
        /// used by the arrows, the grid and the ShowAfter methods.
        /// </summary>
        private Dictionary<int, BagHeroInfo> _mSortHerosInfoDic = new Dictionary<int, BagHeroInfo>();

        private UILabel _mHeroNameLabel;

        #endregion


        #region 界面右侧

        private UILabel _mLevelLabel;
        private UILabel _mBingZhongLabel;
        private UILabel _mZhanLiLabel;
        private UILabel _mTongShuaiLabel;
        private UILabel _mWuLiLabel;
        private UILabel _mZhiLiLabel;

        private UILabel _mGongJiLabel;
        private UILabel _mFangYuLabel;
        private UILabel _mBingLiLabel;
        private UILabel _mCostShiQiLabel;

        private GameObject _mLeftOneBtn;
        private GameObject _mRightOneBtn;

        #endregion


        #region 界面左侧

        private UIPanel _mHerosUiPanel;
        /// <summary>
        /// Scroll position and clip offset of the hero grid panel, captured once in
        /// GetHeroPanelInfo so ResetHerosPanel can return the grid to its starting scroll.
        /// </summary>
        private Vector3 _mHPanelInitPos = Vector3.zero;
        private Vector2 _mHPanelInitOffset = Vector2.zero;
        private Transform _mGridTrans;

        #endregion

        #region 界面右侧

        /// <summary>
        /// Active right-hand tab, 1 to 4. It persists across hero changes, so ShowCurSelectHero
        /// redraws the same tab for the newly selected hero.
        /// </summary>
        private int _mCurItemNum = 1;
        private Transform _mTabSelectTrans;
        private GameObject[] _mTabOjbs;
        private GameObject[] _mTabContentObjs;

        private UILabel _mJueZhaoNameLabel;
        private UILabel _mJueZhaoDescLabel;
        private GameObject _mJueZhaoDetailsObj;

        private GameObject[] _mTeXingObjs;

        private UILabel _mJieShaoLabel;

        private GameObject _mShengJiObj;
        private GameObject _mJinJieObj;
        private GameObject _mFuJiangObj;
        private GameObject _mHeroLiuFangObj;

        #endregion

        /// <summary>
        /// Filter ids, each the dropdown index that was clicked; 0 means no filter for that
        /// category.
        /// </summary>
        private int _mSelectStarLevelId;
        private int _mSelectBingZhongId;
        private int _mSelectQualityId;

        /// <summary>
        /// Every child of the grid; each is expected to have a first child holding a BagHeroWidget
        /// and a "Select" highlight object.
        /// </summary>
        private GameObject[] _mPrepareHeroObjs;

        /// <summary>
        /// Hero whose details are on screen; it stays null until the first InitShow finds a hero.
        /// </summary>
        private HeroInfo _mCurHeroInfo;
        private GameObject _mCloseObj;

        private Transform _mCurTrans;
        private UILabel _mSelectNumLabel;

        /// <summary>
        /// Key in _mSortHerosInfoDic of the selected hero, kept in 1..Count by the arrow handlers.
        /// </summary>
        private int _mCurSelectHeroNum = 1;

        /// <summary>
        /// Registers the view with ViewManager as soon as the component wakes, before Start begins
        /// the setup coroutine.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Must run after FindObjs and before the first ResetHerosPanel, so the stored values are
        /// the panel's untouched starting scroll state.
        /// </summary>
        void GetHeroPanelInfo()
        {
            _mHPanelInitPos = _mHerosUiPanel.transform.localPosition;
            _mHPanelInitOffset = _mHerosUiPanel.clipOffset;
        }
        /// <summary>
        /// 界面显示
        /// </summary>
        /// <param name="param"></param>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            // Turns on a shared ViewManager element whenever the view is shown; the hero list
            // itself is built by Begin, not here.
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
        }


        /// <summary>
        /// Resolves every child by fixed hierarchy path under _mCurTrans, so it needs Begin to have
        /// set _mCurTrans first. A renamed or moved child makes Find return null and the following
        /// GetComponent or gameObject access throws. The grid lookups come before
        /// GetPrepareHeroObjs, because that method reads _mGridTrans.
        /// </summary>
        private void FindObjs()
        {
            _mHerosUiPanel = _mCurTrans.Find("LeftHerosPanel").GetComponent<UIPanel>();
            _mGridTrans = _mHerosUiPanel.transform.Find("Grid");
            GetPrepareHeroObjs();

            _mHeroNameLabel = _mCurTrans.Find("HeroName").GetComponent<UILabel>();
            _mLevelLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_DengJi").GetComponent<UILabel>();
            _mBingZhongLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_BingZhong").GetComponent<UILabel>();
            _mZhanLiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_ZhanDouLi").GetComponent<UILabel>();
            _mTongShuaiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_TongShuai").GetComponent<UILabel>();
            _mWuLiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_WuLi").GetComponent<UILabel>();
            _mZhiLiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_ZhiLi").GetComponent<UILabel>();
            _mGongJiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_GongJi").GetComponent<UILabel>();
            _mFangYuLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_FangYu").GetComponent<UILabel>();
            _mBingLiLabel = _mCurTrans.Find("HeroRightPanel/Content1/txt_BingLi").GetComponent<UILabel>();
            _mTabSelectTrans = _mCurTrans.Find("HeroRightPanel/Select");

            _mJueZhaoNameLabel = _mCurTrans.Find("HeroRightPanel/Content2/Name").GetComponent<UILabel>();
            _mJueZhaoDescLabel = _mCurTrans.Find("HeroRightPanel/Content2/Text").GetComponent<UILabel>();
            _mJueZhaoDetailsObj = _mCurTrans.Find("HeroRightPanel/Content2/Details").gameObject;
            _mCostShiQiLabel = _mCurTrans.Find("HeroRightPanel/Content2/CostShiQiValue").GetComponent<UILabel>();

            _mJieShaoLabel = _mCurTrans.Find("HeroRightPanel/Content4/TextPanel/Text/Content").GetComponent<UILabel>();

            _mShengJiObj = _mCurTrans.Find("ibtn_ShengJi").gameObject;
            _mJinJieObj = _mCurTrans.Find("ibtn_JinJie").gameObject;
            _mFuJiangObj = _mCurTrans.Find("ibtn_FuJiang").gameObject;
            _mHeroLiuFangObj = _mCurTrans.Find("ibtn_LiuFang").gameObject;

            _mCloseObj = PublicFunExt.FindChildGameObject(this.transform, "UITitlePanel/QB/Up/btn_Return");
            _mSelectNumLabel = _mCurTrans.Find("HuangSeBeiTelvarel/Txt_BaiFenBi").GetComponent<UILabel>();

            GetSelectBtnObjs();
            GetSelectItemBtnsObjs();
            GetTabObjs();
            GetTeXingObjs();
            _mLeftOneBtn = _mCurTrans.Find("ZuoJianTou").gameObject;
            _mRightOneBtn = _mCurTrans.Find("YouJianTou").gameObject;
			_mModel3DTrans = _mCurTrans.Find("Model3D");
		    _mModel3DCamScript = _mModel3DTrans.GetComponent<HeroModel3DCam>();
        }

        /// <summary>
        /// Array order here fixes the indices that AddDelegate attaches and OnClick_SelectBtn
        /// compares, and it decides which sprite each Set...Text method edits.
        /// </summary>
        private void GetSelectBtnObjs()
        {
            _mSelectBtnObjs[0] = _mCurTrans.Find("SelectPanel/ibtn_XingJi").gameObject;
            _mSelectBtnObjs[1] = _mCurTrans.Find("SelectPanel/ibtn_BingZhong").gameObject;
            _mSelectBtnObjs[2] = _mCurTrans.Find("SelectPanel/ibtn_PingZhi").gameObject;
        }

        /// <summary>
        /// Each entry sits under its filter button's "Buttons" child. Position 0 is always the
        /// "all" entry, so clicking it yields id 0, which GetSortHerosInfoDic treats as no filter.
        /// </summary>
        private void GetSelectItemBtnsObjs()
        {
            _mStarLevelOjbs[0] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_QuanBu").gameObject;
            _mStarLevelOjbs[1] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_1Xing").gameObject;
            _mStarLevelOjbs[2] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_2Xing").gameObject;
            _mStarLevelOjbs[3] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_3Xing").gameObject;
            _mStarLevelOjbs[4] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_4Xing").gameObject;
            _mStarLevelOjbs[5] = _mSelectBtnObjs[0].transform.Find("Buttons").Find("ibtn_5Xing").gameObject;

            _mBingZhongOjbs[0] = _mSelectBtnObjs[1].transform.Find("Buttons").Find("ibtn_QuanBu").gameObject;
            _mBingZhongOjbs[1] = _mSelectBtnObjs[1].transform.Find("Buttons").Find("ibtn_QiangBing").gameObject;
            _mBingZhongOjbs[2] = _mSelectBtnObjs[1].transform.Find("Buttons").Find("ibtn_QiBing").gameObject;
            _mBingZhongOjbs[3] = _mSelectBtnObjs[1].transform.Find("Buttons").Find("ibtn_GongBing").gameObject;

            _mPinZhiOjbs[0] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_QuanBu").gameObject;
            _mPinZhiOjbs[1] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_BaiSe").gameObject;
            _mPinZhiOjbs[2] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_LvSe").gameObject;
            _mPinZhiOjbs[3] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_LanSe").gameObject;
            _mPinZhiOjbs[4] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_ZiSe").gameObject;
            _mPinZhiOjbs[5] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_ChengSe").gameObject;
            _mPinZhiOjbs[6] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_HongSe").gameObject;
            _mPinZhiOjbs[7] = _mSelectBtnObjs[2].transform.Find("Buttons").Find("ibtn_ZuanShi").gameObject;
        }

        /// <summary>
        /// Takes every grid child present at setup, so the number of head slots equals the grid's
        /// child count in the prefab.
        /// </summary>
        private void GetPrepareHeroObjs()
        {
            int tChildNum = _mGridTrans.childCount;
            _mPrepareHeroObjs = new GameObject[tChildNum];
            for (int i = 0; i < tChildNum; i++)
            {
                _mPrepareHeroObjs[i] = _mGridTrans.GetChild(i).gameObject;
            }
        }

        /// <summary>
        /// Builds names "Tab1".."Tab4" and "Content1".."Content4", so tab index i pairs with
        /// content index i; the ShowHero... methods rely on this when they toggle content objects.
        /// </summary>
        private void GetTabObjs()
        {
            _mTabOjbs = new GameObject[MTabsCount];
            _mTabContentObjs = new GameObject[MTabsCount];
            for (int i = 0; i < MTabsCount; i++)
            {
                string tempTabName = "Tab" + (i + 1);
                Transform tRt = _mCurTrans.Find("HeroRightPanel");
                _mTabOjbs[i] = tRt.Find(tempTabName).gameObject;
                string tempContentName = "Content" + (i + 1);
                _mTabContentObjs[i] = tRt.Find(tempContentName).gameObject;
            }
        }
        /// <summary>
        /// 获取TeXing文本对象
        /// </summary>
        private void GetTeXingObjs()
        {
            // Slots are found by name "TeXing1", "TeXing2" and so on, using Content3's child
            // count; any array slots past that count stay null.
            _mTeXingObjs = new GameObject[MTeXingMaxNum];
            Transform tTeXingTrans = _mCurTrans.Find("HeroRightPanel/Content3");
            int tNum = tTeXingTrans.childCount;
            for (int i = 0; i < tNum; i++)
            {
                string tempTeXingName = "TeXing" + (i + 1);
                _mTeXingObjs[i] = tTeXingTrans.Find(tempTeXingName).gameObject;
            }
        }

        /// <summary>
        /// Setup is deferred to a coroutine instead of running here, so the lookups and wiring
        /// spread over several frames.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            StartCoroutine(Begin());
        }

        /// <summary>
        /// Each yield return true hands control back to Unity until the next frame, so the steps
        /// below run one frame apart. The order matters: FindObjs needs _mCurTrans, AddDelegate
        /// needs the found objects, GetHeroPanelInfo needs the grid panel, and Init calls
        /// ResetHerosPanel, which uses the saved initial scroll state.
        /// </summary>
        private IEnumerator Begin()
        {
            yield return true;
            _mCurTrans = transform;
            ShowTitleInfo();
            yield return true;
            FindObjs();
            yield return true;
            AddDelegate();
            yield return true;
            GetHeroPanelInfo();
            yield return true;
            _mCurItemNum = 1;
            yield return true;
            Init();
            yield return true;
            IsShowJinJieBtn();
            IsShowFuJiangBtn();
            yield return true;
        }
        /// <summary>
        /// 显示Title信息
        /// </summary>
        private void ShowTitleInfo()
        {
            // Adds the title bar component only if it is missing; FindObjs later looks up the
            // return button under "UITitlePanel", which it expects to exist by then.
            AddComponentIfNotExist<UITitlePanel>(transform.gameObject);
        }

        /// <summary>
        /// Left empty; all initialisation goes through the Begin coroutine instead.
        /// </summary>
        protected override void onInit()
        {

        }

        /// <summary>
        /// 进入后默认加载武将1的界面
        /// </summary>
        private void Init()
        {
            // Starts on hero key 1 and window start 1, so the grid opens scrolled to the top with
            // the first sorted hero selected.
            _mCurSelectHeroNum = 1;
            InitData();
            InitShow(1, 1);
            SetLeftRightBtnBk(_mCurSelectHeroNum);
        }

        /// <summary>
        /// 根据武将ID在武将面板查找武将的序列号
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        public int FindHeroNum(long heroId)
        {
            // Linear scan over the sorted dictionary that returns the display key of the hero with
            // this id, or -1 when it is not in the current filtered list.
            foreach (var pair in _mSortHerosInfoDic)
            {
                if (Equals(pair.Value.widgetInfo.Id, heroId))
                {
                    return pair.Key;
                }
            }
            return -1;
        }
        /// <summary>
        /// 根据武将序列号获得武将信息
        /// </summary>
        /// <param name="heroNum"></param>
        /// <returns></returns>
        public HeroInfo GetHeroInfoFromHeroNum(int heroNum)
        {
            // TryGetValue leaves tBagHeroInfo null for a missing key, so an out-of-range number
            // returns null instead of throwing.
            BagHeroInfo tBagHeroInfo = null;
            _mSortHerosInfoDic.TryGetValue(heroNum, out tBagHeroInfo);
            return tBagHeroInfo != null ? tBagHeroInfo.widgetInfo : null;
        }

        /// <summary>
        /// Count of the filtered list, which is the largest valid hero number.
        /// </summary>
        public int GetSortedHerosCount()
        {
            return _mSortHerosInfoDic.Count;
        }
        /// <summary>
        /// 武将升级以后具体显示
        /// </summary>
        /// <param name="showNum"></param>
        public void ShowAfterShengJi(int showNum)
        {
            // Re-enables the model texture that the ShengJi, JinJie, FuJiang and LiuFang handlers
            // disable before opening another view. It then rebuilds the list from fresh HeroMgr
            // data under the current filters and reselects the given position, scrolling the grid
            // with GetFirstHeroNum. A showNum that is not a key leaves the previous hero's details
            // on screen, because InitShow finds nothing to select.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;
            InitData();
            _mCurSelectHeroNum = showNum;
            int tFirstNum = -1;
            tFirstNum = GetFirstHeroNum(showNum);
            InitShow(tFirstNum, showNum);
            SetLeftRightBtnBk(_mCurSelectHeroNum);
        }

        private void IsShowJinJieBtn()
        {
            _mJinJieObj.SetActive(Singleton<GuideEvent>.Instance.IsCanJinJie());
        }

        private void IsShowFuJiangBtn()
        {
            _mFuJiangObj.SetActive(Singleton<GuideEvent>.Instance.IsCanFuJiang());
        }

        /// <summary>
        /// Picks the key of the first hero shown in the grid so that showNum stays visible; keys
        /// are laid out in rows of 4. With 16 heroes or fewer it returns 1. Otherwise rows = (count
        /// - 1) / 4 + 1, and if showNum lies in the final 16 slots the window is pinned to them.
        /// Example: 22 heroes gives 6 rows and 24 slots. showNum 10 is above 24 - 16 = 8, so it
        /// returns 9. showNum 6 returns the start of its row: (6 - 1) / 4 * 4 + 1 = 5.
        /// </summary>
        private int GetFirstHeroNum(int showNum)
        {
            int tAllCnt = _mSortHerosInfoDic.Count;
            if (tAllCnt > (MProwShowMaxHerosNum + 1) * MColumnShowMaxHerosNum)
            {
                int tempRow = (tAllCnt - 1) / MColumnShowMaxHerosNum + 1;
                int tempFinalNum = tempRow * MColumnShowMaxHerosNum;
                if (showNum > (tempFinalNum - (MProwShowMaxHerosNum + 1) * MColumnShowMaxHerosNum))
                {
                    int tDistance = tempFinalNum - (MProwShowMaxHerosNum + 1) * MColumnShowMaxHerosNum;
                    int tFirstHeroNum = tDistance + 1;
                    return tFirstHeroNum;
                }
                int tRow = (showNum - 1) / MColumnShowMaxHerosNum;
                int tNum = tRow * MColumnShowMaxHerosNum;
                int tFinalNum = tNum + 1;
                return tFinalNum;
            }
            return 1;
        }
        /// <summary>
        /// 武将在六方面板才出具体实现
        /// </summary>
        public void ShowAfterLiuFang(long curSelectHeroId)
        {
            // Same refresh as ShowAfterShengJi, but the hero is located by id after the rebuild;
            // it falls back to key 1 when the id is no longer in the filtered list.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;
            InitData();
            int tShowNum = -1;
            bool tIsFind = false;
            foreach (var pair in _mSortHerosInfoDic)
            {
                if (Equals(pair.Value.widgetInfo.Id, curSelectHeroId))
                {
                    _mCurSelectHeroNum = tShowNum = pair.Key;
                    tIsFind = true;
                    break;
                }
            }
            if (!tIsFind)
            {
                _mCurSelectHeroNum = tShowNum = 1;
            }
            int tFirstNum = -1;
            tFirstNum = GetFirstHeroNum(tShowNum);
            InitShow(tFirstNum, tShowNum);
            SetLeftRightBtnBk(_mCurSelectHeroNum);
        }

        /// <summary>
        /// 武将进阶以后具体显示
        /// </summary>
        public void ShowAfterJinJie(long jinJieHeroId)
        {
            // Relocates the hero by id after the rebuild. The loop does not break, so it keeps the
            // key of the last matching entry, and it falls back to 1 when nothing matches. The
            // grid start then depends on the grid manager's PrepareItemsCount instead of
            // GetFirstHeroNum.
            IsShowJinJieBtn();
            IsShowFuJiangBtn();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = true;
            InitData();

            int tPrepareHeroNum = _mGridTrans.GetComponent<HorizontalHeroMgr>().PrepareItemsCount;
            int tShowNum = -1;
            foreach (var pair in _mSortHerosInfoDic)
            {
                if (Equals(pair.Value.widgetInfo.Id, jinJieHeroId))
                {
                    _mCurSelectHeroNum = tShowNum = pair.Key;
                }
            }
            if (tShowNum == -1)
            {
                _mCurSelectHeroNum = tShowNum = 1;
            }
            // Example with 20 heroes and 12 prepared items: tTemp is 8, so showNum 10 starts the
            // window at 9 and showNum 5 starts it at 5. With 12 or fewer heroes the window starts
            // at 1.
            int tAllCnt = _mSortHerosInfoDic.Count;
            int tFirstNum = -1;
            if (tAllCnt > tPrepareHeroNum)
            {
                int tTemp = tAllCnt - tPrepareHeroNum;
                if (tTemp > 0)
                {
                    if (tShowNum > tTemp)
                    {
                        tFirstNum = tTemp + 1;
                    }
                    else
                    {
                        tFirstNum = tShowNum;
                    }
                }
                else if (tTemp == 0)
                {
                    tFirstNum = 2;
                }
            }
            else
            {
                tFirstNum = 1;
            }

            InitShow(tFirstNum, tShowNum);
            SetLeftRightBtnBk(_mCurSelectHeroNum);
        }


        /// <summary>
        /// 根据英雄的所有属性进行排序，存储进行显示武将信息，筛选条件
        /// </summary>
        private void InitData()
        {
            // ResetHerosPanel runs first so the rebuilt list is shown from the panel's initial
            // scroll. The dictionary is cleared and refilled in place, keeping the current filter
            // ids.
            ResetHerosPanel();
            _mAllHerosInfos = Singleton<HeroMgr>.Instance.GetAllList();
            GetSortHerosInfoDic(_mSortHerosInfoDic, _mSelectStarLevelId, _mSelectBingZhongId, _mSelectQualityId);
        }

        /// <summary>
        /// Rebuilds the sorted dictionary from fresh HeroMgr data without resetting the scroll and
        /// without redrawing the grid or the selected hero.
        /// </summary>
        public void RefreshHerosData()
        {
            _mAllHerosInfos = Singleton<HeroMgr>.Instance.GetAllList();
            GetSortHerosInfoDic(_mSortHerosInfoDic, _mSelectStarLevelId, _mSelectBingZhongId, _mSelectQualityId);
        }

        //默认进入界面显示
        private void InitShow(int firstNum, int showNum)
        {
            // With an empty filtered list nothing changes on screen. Otherwise it clears the
            // highlight on every grid slot and the selection flag of the previous hero, selects
            // the entry at showNum and draws its details, then asks the grid manager to lay out
            // heroes starting from firstNum.
            if (_mSortHerosInfoDic.Count > 0)
            {
                SetAllWidgetsNotSelect();
                if (_mCurHeroInfo != null)
                {
                    SetBeforeIsNotSelect();
                }

                BagHeroInfo tBagHeroInfo = null;
                _mSortHerosInfoDic.TryGetValue(showNum, out tBagHeroInfo);
                if (tBagHeroInfo != null)
                {
                    // Only this entry gets IsValidSelect true; SetBeforeIsNotSelect clears it
                    // again before the next selection change.
                    _mCurHeroInfo = tBagHeroInfo.widgetInfo;
                    tBagHeroInfo.IsValidSelect = true;
                    ShowCurSelectHero();
                }

                //left herosPanel
                ShowLeftHeros(firstNum, showNum);
                ShowSelectNum();
            }
        }

        /// <summary>
        /// Shows filtered count over total count, for example 7 of 20 heroes passing the filters
        /// gives "7/20".
        /// </summary>
        private void ShowSelectNum()
        {
            int totalNum = _mSortHerosInfoDic.Count;
            int totalHeroNum = _mAllHerosInfos.Count;
            _mSelectNumLabel.text = totalNum.ToString() + "/" + totalHeroNum.ToString();
        }


        /// <summary>
        /// 绑定委托
        /// </summary>
        private void AddDelegate()
        {
            // Buttons that need no index get NGUI EventDelegates through
            // PublicFunExt.AttachButtonAnimation. Repeated items instead get an int stored with
            // UIContext.Attach, which their shared onClick handler reads back with UIContext.Get.
            // Tabs store i + 1 so they match ShowWhichItem's cases 1 to 4, while filter buttons
            // and dropdown entries store the zero-based index.
            List<EventDelegate> tDelCloseList = new List<EventDelegate>();
            tDelCloseList.Add(new EventDelegate(OnClick_Close));
            PublicFunExt.AttachButtonAnimation(_mCloseObj, tDelCloseList);

            for (int i = 0; i < _mPrepareHeroObjs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mPrepareHeroObjs[i]);
                tIel.onClick += OnClick_HeroHead;
            }

            List<EventDelegate> tDelJueZhaoDetailsList = new List<EventDelegate>();
            tDelJueZhaoDetailsList.Add(new EventDelegate(OnClick_JueZhaoDetails));
            PublicFunExt.AttachButtonAnimation(_mJueZhaoDetailsObj, tDelJueZhaoDetailsList);

            List<EventDelegate> tDelLianLiDetailsList = new List<EventDelegate>();
            tDelLianLiDetailsList.Add(new EventDelegate(OnClick_ShengJi));
            PublicFunExt.AttachButtonAnimation(_mShengJiObj, tDelLianLiDetailsList);

            List<EventDelegate> tDelJinJieDetailsList = new List<EventDelegate>();
            tDelJinJieDetailsList.Add(new EventDelegate(OnClick_JinJie));
            PublicFunExt.AttachButtonAnimation(_mJinJieObj, tDelJinJieDetailsList);

            List<EventDelegate> tDelFuJiangDetailsList = new List<EventDelegate>();
            tDelFuJiangDetailsList.Add(new EventDelegate(OnClick_FuJiang));
            PublicFunExt.AttachButtonAnimation(_mFuJiangObj, tDelFuJiangDetailsList);

            List<EventDelegate> tDelHeroLiuFangDetailsList = new List<EventDelegate>();
            tDelHeroLiuFangDetailsList.Add(new EventDelegate(OnClick_HeroLiuFang));
            PublicFunExt.AttachButtonAnimation(_mHeroLiuFangObj, tDelHeroLiuFangDetailsList);

            // Touches every one of the MTeXingMaxNum array slots, so Content3 must provide that
            // many TeXing children.
            for (int i = 0; i < MTeXingMaxNum; i++)
            {
                GameObject tTeXingGa = _mTeXingObjs[i].gameObject;
                UIContext.Attach(tTeXingGa, i);
                UIEventListener tIel = UIEventListener.Get(tTeXingGa);
                tIel.onClick += OnClick_TeXingItem;
            }

            for (int i = 0; i < MTabsCount; i++)
            {
                GameObject tTabGa = _mTabOjbs[i].gameObject;
                UIContext.Attach(tTabGa, i + 1);
                UIEventListener tIel = UIEventListener.Get(tTabGa);
                tIel.onClick += OnClick_RightTab;
            }

            // The stored index lets OnClick_SelectBtn tell which of the three dropdowns was
            // clicked, so it can close the other two.
            for (int i = 0; i < _mSelectBtnObjs.Count(); i++)
            {
                UIContext.Attach(_mSelectBtnObjs[i], i);
                UIEventListener tIel = UIEventListener.Get(_mSelectBtnObjs[i]);
                tIel.onClick += OnClick_SelectBtn;
            }


            // The stored index becomes the filter id; because the "all" entry is at index 0,
            // choosing it sets the filter back to 0.
            for (int i = 0; i < _mStarLevelOjbs.Count(); i++)
            {
                UIContext.Attach(_mStarLevelOjbs[i], i);
                UIEventListener tIel = UIEventListener.Get(_mStarLevelOjbs[i]);
                tIel.onClick += OnClick_StarLevelItemBtn;
            }

            for (int i = 0; i < _mBingZhongOjbs.Count(); i++)
            {
                UIContext.Attach(_mBingZhongOjbs[i], i);
                UIEventListener tIel = UIEventListener.Get(_mBingZhongOjbs[i]);
                tIel.onClick += OnClick_BingZhongItemBtn;
            }

            for (int i = 0; i < _mPinZhiOjbs.Count(); i++)
            {
                UIContext.Attach(_mPinZhiOjbs[i], i);
                UIEventListener tIel = UIEventListener.Get(_mPinZhiOjbs[i]);
                tIel.onClick += OnClick_PinZhiItemBtn;
            }

            List<EventDelegate> tDelLeftOneList = new List<EventDelegate>();
            tDelLeftOneList.Add(new EventDelegate(OnClick_LeftOneBtn));
            PublicFunExt.AttachButtonAnimation(_mLeftOneBtn, tDelLeftOneList);

            List<EventDelegate> tDelRightOneList = new List<EventDelegate>();
            tDelRightOneList.Add(new EventDelegate(OnClick_RightOneBtn));
            PublicFunExt.AttachButtonAnimation(_mRightOneBtn, tDelRightOneList);
        }

        /// <summary>
        /// Closes an open filter dropdown when the left mouse button is pressed anywhere outside
        /// it. Each open dropdown is tested separately with a ray from the UI camera through the
        /// mouse position.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < _mSelectBtnObjs.Count(); i++)
                {
                    if (_mSelectBtnObjs[i].transform.Find("Buttons").gameObject.activeSelf)
                    {
                        Camera tCa = GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>();
                        Vector3 tVe = Input.mousePosition;
                        tVe.z = 0;
                        Ray tRay = tCa.ScreenPointToRay(tVe);
                        RaycastHit tHit;
                        // A miss within MMaxRaycastHitDisInScreen counts as a click outside, and
                        // the else branch below closes the dropdown.
                        bool tIsHit = Physics.Raycast(tRay, out tHit, MMaxRaycastHitDisInScreen);
                        if (tIsHit)
                        {

                            bool tIsSame = true;
                            // A hit on the filter button itself leaves the dropdown alone, so
                            // OnClick_SelectBtn can toggle it without it being closed first.
                            if (tHit.collider.transform.name.Equals(_mSelectBtnObjs[i].name))
                            {
                                tIsSame = false;
                            }
                            //解决碰撞体里面碰撞体的问题
                            if (tHit.collider.transform.parent.name.Equals("Buttons"))
                            {
                                tIsSame = false;
                            }

                            if (tIsSame)
                            {
                                _mSelectBtnObjs[i].transform.Find("Buttons").gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            _mSelectBtnObjs[i].transform.Find("Buttons").gameObject.SetActive(false);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// BagHerosMgr receives the whole sorted dictionary and lays out the grid starting at
        /// firstNum, with showNum as the selected key.
        /// </summary>
        private void ShowLeftHeros(int firstNum, int showNum)
        {
            _mGridTrans.GetComponent<BagHerosMgr>().Init(firstNum, showNum, _mSortHerosInfoDic);
        }
        /// <summary>
        /// 根据筛选参数进行排序
        /// </summary>
        /// <param name="sortHerosInfoDic"></param>
        /// <param name="starLevelId"></param>
        /// <param name="bingZhongId"></param>
        /// <param name="qualityId"></param>
        private void GetSortHerosInfoDic(Dictionary<int, BagHeroInfo> sortHerosInfoDic, int starLevelId, int bingZhongId, int qualityId)
        {
            // Keeps heroes whose config star level and quality match the given ids, where 0
            // matches any value. The result is split by Status into three groups, ShangZhen,
            // YiShangZhen and NotShangZhen, and the groups are written in that order with
            // consecutive keys from 1. Each group is sorted by power, then star level, then
            // quality, all descending. A hero with any other status gets no key.
            sortHerosInfoDic.Clear();
            var tWidgetInfoFindList = from tempInfo in _mAllHerosInfos
                                      where (starLevelId == 0 ? true : tempInfo.Cfg.StarLevel == starLevelId) && (qualityId == 0 ? true : tempInfo.Cfg.Quality == qualityId)
                                      select tempInfo;
            var tUnformateList = tWidgetInfoFindList.ToList();
            var tShangZhenList = tUnformateList.FindAll(t => t.Status == EnumHeroStatus.ShangZhen).ToList();
            var tYiShangZHenList = tUnformateList.FindAll(t => t.Status == EnumHeroStatus.YiShangZhen).ToList();
            var tNotShangZhenList = tUnformateList.FindAll(t => t.Status == EnumHeroStatus.NotShangZhen).ToList();

            #region 排序
            var orderedShangZhen = tShangZhenList.OrderByDescending(z => z.getValue(ArmyPropertyType.Power)).ThenByDescending(s => s.Cfg.StarLevel).ThenByDescending(p => p.Cfg.Quality);
            // The counter carries across all three loops, so keys stay contiguous. Example: 2
            // ShangZhen, 1 YiShangZhen and 3 NotShangZhen heroes get keys 1-2, 3 and 4-6.
            int tempCnt = 1;
            foreach (var item in orderedShangZhen)
            {
                BagHeroInfo tBagHeroInfo = new BagHeroInfo();
                tBagHeroInfo.widgetInfo = item;
                tBagHeroInfo.IsValidSelect = false;
                // Only the first group is flagged IsShangZhen; YiShangZhen entries are written
                // with false, the same as NotShangZhen.
                tBagHeroInfo.IsShangZhen = true;
                sortHerosInfoDic.Add(tempCnt, tBagHeroInfo);
                tempCnt++;
            }

            var orderedYiShangZhen = tYiShangZHenList.OrderByDescending(z => z.getValue(ArmyPropertyType.Power)).ThenByDescending(s => s.Cfg.StarLevel).ThenByDescending(p => p.Cfg.Quality);
            foreach (var item in orderedYiShangZhen)
            {
                BagHeroInfo tBagHeroInfo = new BagHeroInfo();
                tBagHeroInfo.widgetInfo = item;
                tBagHeroInfo.IsValidSelect = false;
                tBagHeroInfo.IsShangZhen = false;
                sortHerosInfoDic.Add(tempCnt, tBagHeroInfo);
                tempCnt++;
            }

            var orderedNotShangZhen = tNotShangZhenList.OrderByDescending(z => z.getValue(ArmyPropertyType.Power)).ThenByDescending(s => s.Cfg.StarLevel).ThenByDescending(p => p.Cfg.Quality);
            foreach (var item in orderedNotShangZhen)
            {
                BagHeroInfo tBagHeroInfo = new BagHeroInfo();
                tBagHeroInfo.widgetInfo = item;
                tBagHeroInfo.IsValidSelect = false;
                tBagHeroInfo.IsShangZhen = false;
                sortHerosInfoDic.Add(tempCnt, tBagHeroInfo);
                tempCnt++;
            }

            #endregion
            tShangZhenList.Clear();
            tShangZhenList = null;

            tYiShangZHenList.Clear();
            tYiShangZHenList = null;

            tNotShangZhenList.Clear();
            tNotShangZhenList = null;
        }

        /// <summary>
        /// Removes the object tagged "Hero3DCam" if one exists, then returns to MainUIPanel and
        /// destroys this view, which triggers onDestroy and RemoveDelegate.
        /// </summary>
        private void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            GameObject _mCameraGa = GameObject.FindGameObjectWithTag("Hero3DCam");
            if (_mCameraGa != null)
            {
                Main.DestroyImmediate1(_mCameraGa);
            }
            ViewManager.Ins.ShowView<MainUIPanel>();
            ViewManager.Ins.Destroy<WuJiangPanel>();
        }

        /// <summary>
        /// Reads the hero from the BagHeroWidget on the slot's first child. It compares against
        /// _mCurHeroInfo.Id, so a hero must already be selected. Clicking the hero that is already
        /// selected does nothing.
        /// </summary>
        private void OnClick_HeroHead(GameObject clickObj)
        {
            BagHeroInfo tBagHeroInfo = clickObj.transform.GetChild(0).GetComponent<BagHeroWidget>().WidgetInfo;
            HeroInfo tWidgetInfo = tBagHeroInfo.widgetInfo;
            if (tWidgetInfo.Id != _mCurHeroInfo.Id)
            {
                SetBeforeIsNotSelect();
                _mCurHeroInfo = tWidgetInfo;
                SetAllWidgetsNotSelect();
                clickObj.transform.GetChild(0).Find("Select").gameObject.SetActive(true);
                tBagHeroInfo.IsValidSelect = true;
                // The hero's display key is found by id so the arrows and SetLeftRightBtnBk
                // continue from the clicked position.
                foreach (var pair in _mSortHerosInfoDic)
                {
                    if (Equals(pair.Value.widgetInfo.Id, _mCurHeroInfo.Id))
                    {
                        _mCurSelectHeroNum = pair.Key;
                    }
                }

                ShowCurSelectHero();
                SetLeftRightBtnBk(_mCurSelectHeroNum);
            }
        }

        /// <summary>
        /// Clears the selection flag on the dictionary entry of the hero currently shown, found by
        /// id; it stops at the first match.
        /// </summary>
        private void SetBeforeIsNotSelect()
        {
            foreach (var pair in _mSortHerosInfoDic)
            {
                if (Equals(pair.Value.widgetInfo.Id, _mCurHeroInfo.Id))
                {
                    pair.Value.IsValidSelect = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Hides the "Select" highlight on every grid slot, including slots not currently bound to
        /// a hero.
        /// </summary>
        private void SetAllWidgetsNotSelect()
        {
            int tempCnt = _mPrepareHeroObjs.Count();
            for (int i = 0; i < tempCnt; i++)
            {
                _mPrepareHeroObjs[i].transform.GetChild(0).Find("Select").gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 武将属性，武将技能等筛选参数
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_RightTab(GameObject clickObj)
        {
            // Reads the 1-based tab number attached in AddDelegate and stores it, so later hero
            // changes keep showing this tab.
            _mCurItemNum = UIContext.Get<int>(clickObj);
            ShowWhichItem(_mCurItemNum);
        }

        /// <summary>
        /// Passes the current hero to the skill description view; the view's state is otherwise
        /// unchanged.
        /// </summary>
        private void OnClick_JueZhaoDetails()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(param: _mCurHeroInfo);
        }


        /// <summary>
        /// Passes the current hero and its complete passive skill id list to TeXingPanel, whichever
        /// slot was clicked.
        /// </summary>
        private void OnClick_TeXingItem(GameObject clickObj)
        {
            TeXingFromInfo tTeXingFromInfo = new TeXingFromInfo();
            tTeXingFromInfo.FromHeroInfo = _mCurHeroInfo;
            tTeXingFromInfo.TeXingIdList = Singleton<HeroMgr>.Instance.GetHeroPassiveSkills(_mCurHeroInfo.CfgId).ToList();
            ViewManager.Ins.ShowView<TeXingPanel>(param: tTeXingFromInfo);
        }

        /// <summary>
        /// Moves the selection one key down, with a lower bound of 1, and recomputes the grid
        /// window so the new hero stays in view.
        /// </summary>
        private void OnClick_LeftOneBtn()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mCurSelectHeroNum > 1)
            {
                SetBeforeIsNotSelect();
                SetAllWidgetsNotSelect();
                _mCurSelectHeroNum--;
                int tFirstNum = GetFirstHeroNum(_mCurSelectHeroNum);
                InitShow(tFirstNum, _mCurSelectHeroNum);
                SetLeftRightBtnBk(_mCurSelectHeroNum);
            }
        }

        /// <summary>
        /// Moves the selection one key up, with an upper bound of the filtered count; otherwise
        /// works like OnClick_LeftOneBtn.
        /// </summary>
        private void OnClick_RightOneBtn()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mCurSelectHeroNum < _mSortHerosInfoDic.Count)
            {
                SetBeforeIsNotSelect();
                SetAllWidgetsNotSelect();
                _mCurSelectHeroNum++;
                int tFirstNum = GetFirstHeroNum(_mCurSelectHeroNum);
                InitShow(tFirstNum, _mCurSelectHeroNum);
                SetLeftRightBtnBk(_mCurSelectHeroNum);
            }
        }

        /// <summary>
        /// Example with 5 filtered heroes: at key 5 the right arrow hides and the left arrow shows,
        /// and at key 1 the left arrow hides; with a single hero both arrows are hidden.
        /// </summary>
        private void SetLeftRightBtnBk(int curSelectHeroNum)
        {
            if (_mCurSelectHeroNum >= _mSortHerosInfoDic.Count)
            {
                _mRightOneBtn.SetActive(false);
            }
            else
            {
                _mRightOneBtn.SetActive(true);
            }

            if (_mCurSelectHeroNum > 1)
            {
                _mLeftOneBtn.SetActive(true);
            }
            else
            {
                _mLeftOneBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the model texture and this view, then opens HeroQiangHuaPanel on tab 1 with the
        /// current hero and its key. The key lets the caller pass it back to ShowAfterShengJi,
        /// which turns the texture on again. JinJie and FuJiang below differ only in the tab
        /// number, 2 and 3.
        /// </summary>
        private void OnClick_ShengJi()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mCurHeroInfo != null)
            {
                _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
                HeroQiangHuaInfo tHeroQiangHuaInfo = new HeroQiangHuaInfo();
                tHeroQiangHuaInfo.FromWhich = FromWhichPanel.WuJiangPanel;
                tHeroQiangHuaInfo.BaseInfo = _mCurHeroInfo;
                tHeroQiangHuaInfo.HeroNum = _mCurSelectHeroNum;
                tHeroQiangHuaInfo.WhichTab = 1;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, tHeroQiangHuaInfo);
                ViewManager.Ins.HideView<WuJiangPanel>();
            }
        }

        private void OnClick_JinJie()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mCurHeroInfo != null)
            {
                _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
                HeroQiangHuaInfo tHeroQiangHuaInfo = new HeroQiangHuaInfo();
                tHeroQiangHuaInfo.FromWhich = FromWhichPanel.WuJiangPanel;
                tHeroQiangHuaInfo.BaseInfo = _mCurHeroInfo;
                tHeroQiangHuaInfo.HeroNum = _mCurSelectHeroNum;
                tHeroQiangHuaInfo.WhichTab = 2;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, tHeroQiangHuaInfo);
                ViewManager.Ins.HideView<WuJiangPanel>();
            }
        }

        private void OnClick_FuJiang()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mCurHeroInfo != null)
            {
                _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
                HeroQiangHuaInfo tHeroQiangHuaInfo = new HeroQiangHuaInfo();
                tHeroQiangHuaInfo.FromWhich = FromWhichPanel.WuJiangPanel;
                tHeroQiangHuaInfo.BaseInfo = _mCurHeroInfo;
                tHeroQiangHuaInfo.HeroNum = _mCurSelectHeroNum;
                tHeroQiangHuaInfo.WhichTab = 3;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(100, tHeroQiangHuaInfo);
                ViewManager.Ins.HideView<WuJiangPanel>();
            }
        }

        /// <summary>
        /// Unlike the three handlers above, this reads _mCurHeroInfo without a null check and
        /// leaves this view visible; it passes only the hero id, which ShowAfterLiuFang uses to
        /// find the hero again.
        /// </summary>
        private void OnClick_HeroLiuFang()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            _mModel3DTrans.Find("Texture").GetComponent<UITexture>().enabled = false;
            long tCurHeroId = _mCurHeroInfo.Id;
            ViewManager.Ins.ShowView<HeroLiuFangPanel>(param: tCurHeroId);
        }

        /// <summary>
        /// Redraws the 3D model, the quality-coloured name and whichever tab _mCurItemNum currently
        /// selects.
        /// </summary>
        private void ShowCurSelectHero()
        {
            _mModel3DCamScript.ShowHero3DModel(_mCurHeroInfo.Cfg);
            ShowHeroName(_mCurHeroInfo.Name, _mCurHeroInfo.Cfg.Quality);
            ShowWhichItem(_mCurItemNum);
        }

        /// <summary>
        /// Common.ShowTextAsPinZhi takes the hero's config quality to decide how the name is shown.
        /// </summary>
        private void ShowHeroName(string heroName, int quality)
        {
            Common.ShowTextAsPinZhi(_mHeroNameLabel, heroName, quality);
        }

        /// <summary>
        /// Toggles this button's dropdown and closes the other two, so at most one filter dropdown
        /// is open at a time.
        /// </summary>
        private void OnClick_SelectBtn(GameObject clickObj)
        {
            int tBtnNum = UIContext.Get<int>(clickObj);
            if (!clickObj.transform.Find("Buttons").gameObject.activeSelf)
            {
                clickObj.transform.Find("Buttons").gameObject.SetActive(true);
            }
            else
            {
                clickObj.transform.Find("Buttons").gameObject.SetActive(false);
            }
            for (int i = 0; i < _mSelectBtnObjs.Count(); i++)
            {
                if (i != tBtnNum)
                {
                    if (_mSelectBtnObjs[i].transform.Find("Buttons").gameObject.activeSelf)
                    {
                        _mSelectBtnObjs[i].transform.Find("Buttons").gameObject.SetActive(false);
                    }
                }
            }

        }

        /// <summary>
        /// Closes the dropdown first, then does nothing if the same star level is chosen again. The
        /// new list is built into a separate dictionary, so when no hero matches, the current list,
        /// filter id and selection stay as they were and only an AlertBox with a localized string
        /// is shown.
        /// </summary>
        private void OnClick_StarLevelItemBtn(GameObject clickObj)
        {
            clickObj.transform.parent.gameObject.SetActive(false);
            int tStarLevelId = UIContext.Get<int>(clickObj);
            if (_mSelectStarLevelId != tStarLevelId)
            {
                Dictionary<int, BagHeroInfo> tSortHerosinfoDic = new Dictionary<int, BagHeroInfo>();
                GetSortHerosInfoDic(tSortHerosinfoDic, tStarLevelId, _mSelectBingZhongId, _mSelectQualityId);
                if (tSortHerosinfoDic.Count > 0)
                {
                    // Swapping the reference replaces the list the grid was built from;
                    // ResetHerosPanel and InitShow(1, 1) then redraw from the top with the first
                    // hero selected.
                    _mSortHerosInfoDic = tSortHerosinfoDic;
                    _mSelectStarLevelId = tStarLevelId;
                    SetStarLevelText(_mSelectStarLevelId);
                    ResetHerosPanel();
                    _mCurSelectHeroNum = 1;
                    InitShow(1, 1);
                    SetLeftRightBtnBk(_mCurSelectHeroNum);
                }
                else
                {
                    tSortHerosinfoDic.Clear();
                    tSortHerosinfoDic = null;
                    string tempStr = Utils.GetString(11203);
                    AlertBox.Show(tempStr, 54, 54, 54, 255);
                }
            }
        }

        /// <summary>
        /// The filter id maps onto StarLevelSelect, so 0 shows the "XingJiZi" sprite and ids 1 to 5
        /// show "1Xing" to "5Xing"; an id outside 0..5 leaves the sprite unchanged.
        /// </summary>
        private void SetStarLevelText(int starLevel)
        {
            UISprite tSprite = _mSelectBtnObjs[0].transform.Find("XingJiZi").GetComponent<UISprite>();
            switch ((StarLevelSelect)starLevel)
            {
                case StarLevelSelect.All:
                    tSprite.spriteName = "XingJiZi";
                    break;
                case StarLevelSelect.NotAll:
                    tSprite.spriteName = "1Xing";
                    break;
                case StarLevelSelect.NotAll + 1:
                    tSprite.spriteName = "2Xing";
                    break;
                case StarLevelSelect.NotAll + 2:
                    tSprite.spriteName = "3Xing";
                    break;
                case StarLevelSelect.NotAll + 3:
                    tSprite.spriteName = "4Xing";
                    break;
                case StarLevelSelect.NotAll + 4:
                    tSprite.spriteName = "5Xing";
                    break;
            }
        }

        /// <summary>
        /// Works like the star level handler: the candidate list is built with the new BingZhong id
        /// and swapped in only when it is non-empty.
        /// </summary>
        private void OnClick_BingZhongItemBtn(GameObject clickObj)
        {
            clickObj.transform.parent.gameObject.SetActive(false);
            int tBingZhongId = UIContext.Get<int>(clickObj);
            if (_mSelectBingZhongId != tBingZhongId)
            {
                Dictionary<int, BagHeroInfo> tSortHerosinfoDic = new Dictionary<int, BagHeroInfo>();
                GetSortHerosInfoDic(tSortHerosinfoDic, _mSelectStarLevelId, tBingZhongId, _mSelectQualityId);
                if (tSortHerosinfoDic.Count > 0)
                {
                    _mSortHerosInfoDic = tSortHerosinfoDic;
                    _mSelectBingZhongId = tBingZhongId;
                    SetBingZhongText(_mSelectBingZhongId);
                    ResetHerosPanel();
                    _mCurSelectHeroNum = 1;
                    InitShow(1, 1);
                    SetLeftRightBtnBk(_mCurSelectHeroNum);
                }
                else
                {
                    tSortHerosinfoDic.Clear();
                    tSortHerosinfoDic = null;
                    string tempStr = Utils.GetString(11203);
                    AlertBox.Show(tempStr, 54, 54, 54, 255);
                }
            }
        }

        /// <summary>
        /// Id 0 restores the button's own sprite, and ids 1 to 3 pick the per-type sprites in the
        /// order of _mBingZhongOjbs.
        /// </summary>
        private void SetBingZhongText(int bingZhongId)
        {
            UISprite tSprite = _mSelectBtnObjs[1].transform.Find("BingZhongZi").GetComponent<UISprite>();
            switch ((BingZhongSelect)bingZhongId)
            {
                case BingZhongSelect.All:
                    tSprite.spriteName = "BingZhongZi";
                    break;
                case BingZhongSelect.NotAll:
                    tSprite.spriteName = "BingZhongQiang";
                    break;
                case BingZhongSelect.NotAll + 1:
                    tSprite.spriteName = "BingZhongQi";
                    break;
                case BingZhongSelect.NotAll + 2:
                    tSprite.spriteName = "BingZhongGong";
                    break;
            }
        }

        /// <summary>
        /// Works like the star level handler, for the quality filter; the id is the dropdown index,
        /// 0 to 7.
        /// </summary>
        private void OnClick_PinZhiItemBtn(GameObject clickObj)
        {
            clickObj.transform.parent.gameObject.SetActive(false);
            int tPinZhiId = UIContext.Get<int>(clickObj);
            if (_mSelectQualityId != tPinZhiId)
            {
                Dictionary<int, BagHeroInfo> tSortHerosinfoDic = new Dictionary<int, BagHeroInfo>();
                GetSortHerosInfoDic(tSortHerosinfoDic, _mSelectStarLevelId, _mSelectBingZhongId, tPinZhiId);
                if (tSortHerosinfoDic.Count > 0)
                {
                    _mSortHerosInfoDic = tSortHerosinfoDic;
                    _mSelectQualityId = tPinZhiId;
                    SetPinZhiText(_mSelectQualityId);
                    ResetHerosPanel();
                    _mCurSelectHeroNum = 1;
                    InitShow(1, 1);
                    SetLeftRightBtnBk(_mCurSelectHeroNum);
                }
                else
                {
                    tSortHerosinfoDic.Clear();
                    tSortHerosinfoDic = null;
                    string tempStr = Utils.GetString(11203);
                    AlertBox.Show(tempStr, 54, 54, 54, 255);
                }
            }
        }

        /// <summary>
        /// Id 0 restores "PingZhiZi", and ids 1 to 7 follow the order of _mPinZhiOjbs from
        /// "ibtn_BaiSe" to "ibtn_ZuanShi".
        /// </summary>
        private void SetPinZhiText(int pinZhiId)
        {
            UISprite tSprite = _mSelectBtnObjs[2].transform.Find("PingZhiZi").GetComponent<UISprite>();
            switch ((PinZhiSelect)pinZhiId)
            {
                case PinZhiSelect.All:
                    tSprite.spriteName = "PingZhiZi";
                    break;
                case PinZhiSelect.NotAll:
                    tSprite.spriteName = "PingZhiBai";
                    break;
                case PinZhiSelect.NotAll + 1:
                    tSprite.spriteName = "PingZhiLv";
                    break;
                case PinZhiSelect.NotAll + 2:
                    tSprite.spriteName = "PingZhiLan";
                    break;
                case PinZhiSelect.NotAll + 3:
                    tSprite.spriteName = "PingZhiZiSe";
                    break;
                case PinZhiSelect.NotAll + 4:
                    tSprite.spriteName = "PingZhiCheng";
                    break;
                case PinZhiSelect.NotAll + 5:
                    tSprite.spriteName = "PingZhiHong";
                    break;
                case PinZhiSelect.NotAll + 6:
                    tSprite.spriteName = "PingZhiZuan";
                    break;
            }
        }

        /// <summary>
        /// Removes any NGUI SpringPanel still moving the grid, so it cannot drag the panel away
        /// after the reset. Position and clipOffset are restored together because NGUI scrolling
        /// moves the transform and shifts clipOffset by the opposite amount.
        /// </summary>
        private void ResetHerosPanel()
        {
            if (_mHerosUiPanel.gameObject.GetComponent<SpringPanel>() != null)
            {
                Main.DestroyImmediate1(_mHerosUiPanel.gameObject.GetComponent<SpringPanel>());
            }
            _mHerosUiPanel.transform.localPosition = _mHPanelInitPos;
            _mHerosUiPanel.clipOffset = _mHPanelInitOffset;
        }
        /// <summary>
        /// 根据选择的item数来显示右侧对应的页面
        /// </summary>
        /// <param name="itemNum"></param>
        private void ShowWhichItem(int itemNum)
        {
            // Item numbers outside 1 to 4 fall through, leaving whichever content is currently
            // shown.
            switch (itemNum)
            {
                case 1:
                    ShowHeroAttribute(_mCurHeroInfo);
                    break;
                case 2:
                    ShowUniqueSkill();
                    break;
                case 3:
                    ShowSpeciality();
                    break;
                case 4:
                    ShowIntroduction();
                    break;

            }
        }
        /// <summary>
        /// 显示属性界面
        /// </summary>
        /// <param name="heroInfo"></param>
        private void ShowHeroAttribute(HeroInfo heroInfo)
        {
            // Each tab method activates only its own content object and reparents the shared
            // "Select" marker under its tab, zeroing its local position so the marker sits on that
            // tab.
            _mTabContentObjs[0].SetActive(true);
            _mTabContentObjs[1].SetActive(false);
            _mTabContentObjs[2].SetActive(false);
            _mTabContentObjs[3].SetActive(false);
            _mTabSelectTrans.parent = _mTabOjbs[0].transform;
            _mTabSelectTrans.localPosition = Vector3.zero;
            
            _mLevelLabel.text = heroInfo.Level.ToString();
            _mBingZhongLabel.text = Common.GetBingZhongName();
            _mZhanLiLabel.text = heroInfo.getValue(ArmyPropertyType.Power).ToString();
            _mTongShuaiLabel.text = "0";
            _mWuLiLabel.text = "0";
            _mZhiLiLabel.text = "0";
            _mGongJiLabel.text = heroInfo.getValue(ArmyPropertyType.Atk).ToString();
            _mFangYuLabel.text = heroInfo.getValue(ArmyPropertyType.Def).ToString();
            _mBingLiLabel.text = heroInfo.getValue(ArmyPropertyType.SoulPower).ToString();
        }
        /// <summary>
        /// 显示武将绝技的界
        /// </summary>
        private void ShowUniqueSkill()
        {
            // Takes the first entry of the config's Skills list and reads it as an ActiveSkillCfg,
            // so the hero config must have at least one skill and that skill must be active. The
            // cost label is PublicFun.Cd2Shiqi of the skill's Cd.
            _mTabContentObjs[0].SetActive(false);
            _mTabContentObjs[1].SetActive(true);
            _mTabContentObjs[2].SetActive(false);
            _mTabContentObjs[3].SetActive(false);
            _mTabSelectTrans.parent = _mTabOjbs[1].transform;
            _mTabSelectTrans.localPosition = Vector3.zero;

            int tSkillId = _mCurHeroInfo.Cfg.Skills[0];
            ActiveSkillCfg tUniqueSkillCfg = SkillCfgs.Get(tSkillId) as ActiveSkillCfg;
            Common.ShowTextAsPinZhi(_mJueZhaoNameLabel, tUniqueSkillCfg.Name, _mCurHeroInfo.Cfg.Quality);
            _mJueZhaoDescLabel.text = tUniqueSkillCfg.Desc;
            _mCostShiQiLabel.text = PublicFun.Cd2Shiqi(tUniqueSkillCfg.Cd).ToString();
        }

        /// <summary>
        /// Fills slots from the hero's passive skill ids in order. Example: with 4 passives, slots
        /// 0-3 show their names with colliders enabled, while slots 4-8 have their text hidden and
        /// colliders disabled so they cannot be clicked. Ids beyond the ninth are not shown.
        /// </summary>
        private void ShowSpeciality()
        {
            _mTabContentObjs[0].SetActive(false);
            _mTabContentObjs[1].SetActive(false);
            _mTabContentObjs[2].SetActive(true);
            _mTabContentObjs[3].SetActive(false);
            _mTabSelectTrans.parent = _mTabOjbs[2].transform;
            _mTabSelectTrans.localPosition = Vector3.zero;

            List<int> tTeXingIdList = Singleton<HeroMgr>.Instance.GetHeroPassiveSkills(_mCurHeroInfo.CfgId).ToList();
            int tCnt = tTeXingIdList.Count;
            for (int i = 0; i < MTeXingMaxNum; i++)
            {
                if (i < tCnt)
                {
                    PassiveSkillCfg tPassiveSkillCfg = SkillCfgs.Get(tTeXingIdList[i]) as PassiveSkillCfg;
                    // The passive skill's Level, not the hero's quality, is passed as the value
                    // that sets how the name is shown.
                    Common.ShowTextAsPinZhi(_mTeXingObjs[i].transform.Find("Text").GetComponent<UILabel>(), tPassiveSkillCfg.Name, tPassiveSkillCfg.Level);
                    _mTeXingObjs[i].GetComponent<BoxCollider>().enabled = true;
                    _mTeXingObjs[i].transform.Find("Text").gameObject.SetActive(true);
                }
                else
                {
                    _mTeXingObjs[i].GetComponent<BoxCollider>().enabled = false;
                    _mTeXingObjs[i].transform.Find("Text").gameObject.SetActive(false);
                }
            }
            tTeXingIdList.Clear();
            tTeXingIdList = null;
        }

        /// <summary>
        /// ResetTextPanel runs first so each redraw of the introduction starts scrolled to the top.
        /// </summary>
        private void ShowIntroduction()
        {
            ResetTextPanel();
            _mTabContentObjs[0].SetActive(false);
            _mTabContentObjs[1].SetActive(false);
            _mTabContentObjs[2].SetActive(false);
            _mTabContentObjs[3].SetActive(true);
            _mTabSelectTrans.parent = _mTabOjbs[3].transform;
            _mTabSelectTrans.localPosition = Vector3.zero;

            string tContent = string.Empty;
            int heroGroupId = _mCurHeroInfo.Cfg.GroupId;
            // Tie configs whose MasterGroupId matches this hero's group, in CfgId order; each one
            // becomes a line in the text.
            List<ServantTieCfg> jiBanCfgList = ServantTieCfg.AllList.FindAll(t => t.MasterGroupId == heroGroupId)
                .OrderBy(n => n.CfgId).ToList();
            if (jiBanCfgList != null && jiBanCfgList.Count > 0)
            {
                // The text uses NGUI colour tags: "[rrggbb]" starts a colour and "[-]" returns to
                // the previous one.
                tContent += "[454545]" + Utils.GetString(11909) + "[-]\n";
                string masterCardName = _mCurHeroInfo.Name;
                string heroRedColor = "[f90752]";
                string heroBlueColor = "[0795f9]";

                for (int i = 0; i < jiBanCfgList.Count; i++)
                {
                    // The servant's name is taken from the first card config whose GroupId matches
                    // the tie's ServantGroupId.
                    string cardName = CardsCfg.GetAllList().Find(t => t.GroupId == jiBanCfgList[i].ServantGroupId).Name;
                    // The bonus is Add * 100 truncated to an int, so Add 0.15 prints "15%" and
                    // 0.157 also prints "15%".
                    tContent += "[454545]" + jiBanCfgList[i].Name + ":" + "[-]" + heroRedColor + cardName + "[-][454545]" + Utils.GetString(11910) + "[-]" + heroRedColor + masterCardName +
                                "[-][454545]" + Utils.GetString(11911) + (int)(jiBanCfgList[i].Add * 100) + "%" + "[-]\n";
                }
                // The separator is only added when at least one tie line was written; without ties
                // the text is only the hero's description.
                tContent += heroBlueColor + "-------------------------------------" + "[-]\n";
            }

            tContent += "[454545]" + _mCurHeroInfo.Cfg.Desc + "[-]";
            _mJieShaoLabel.text = tContent;
        }

        /// <summary>
        /// The intro label's grandparent is the scrolling panel. Any SpringPanel on it is removed
        /// so it cannot pull the panel back after the reset, and the panel then returns to a fixed
        /// position with a zero clip offset.
        /// </summary>
        private void ResetTextPanel()
        {
            Transform temp = _mJieShaoLabel.transform.parent.parent;
            SpringPanel tSpringPanel = temp.GetComponent<SpringPanel>();
            if (tSpringPanel != null)
            {
                Main.DestroyImmediate1(tSpringPanel);
            }
            temp.localPosition = new Vector3(-228.7f, -80f, 0);
            temp.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        }

        /// <summary>
        /// Runs when ViewManager destroys the view, for example from OnClick_Close, and detaches
        /// the onClick handlers added in AddDelegate.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// 移除委托
        /// </summary>
        private void RemoveDelegate()
        {
            // Mirrors the UIEventListener subscriptions made in AddDelegate, so each handler added
            // with += is removed here with -=.
            for (int i = 0; i < _mPrepareHeroObjs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mPrepareHeroObjs[i]);
                tIel.onClick -= OnClick_HeroHead;
            }

            for (int i = 0; i < MTeXingMaxNum; i++)
            {
                GameObject tTeXingGa = _mTeXingObjs[i].gameObject;
                UIEventListener tIel = UIEventListener.Get(tTeXingGa);
                tIel.onClick -= OnClick_TeXingItem;
            }

            for (int i = 0; i < MTabsCount; i++)
            {
                GameObject tTabGa = _mTabOjbs[i].gameObject;
                UIEventListener tIel = UIEventListener.Get(tTabGa);
                tIel.onClick -= OnClick_RightTab;
            }

            for (int i = 0; i < _mSelectBtnObjs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mSelectBtnObjs[i]);
                tIel.onClick -= OnClick_SelectBtn;
            }

            for (int i = 0; i < _mStarLevelOjbs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mStarLevelOjbs[i]);
                tIel.onClick -= OnClick_StarLevelItemBtn;
            }

            for (int i = 0; i < _mBingZhongOjbs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mBingZhongOjbs[i]);
                tIel.onClick -= OnClick_BingZhongItemBtn;
            }

            for (int i = 0; i < _mPinZhiOjbs.Count(); i++)
            {
                UIEventListener tIel = UIEventListener.Get(_mPinZhiOjbs[i]);
                tIel.onClick -= OnClick_PinZhiItemBtn;
            }
            StopCoroutine("Begin");
        }

    }
}
