/*
 * Drives the equipment bag screen. It sorts the player's equipment from EquipmentMgr into one
 * dictionary per type tab, plus one for all types. It shows the chosen dictionary in a grid
 * through BagEquipMgr2 and keeps one selected entry, whose details appear in an EquipInfoPanel.
 * Setup runs as a coroutine started from onShow, one frame per step: title panel, node lookup,
 * event wiring, then building the dictionaries and showing the all-types tab. Upgrade and recast
 * replies from EquipmentMgr rebuild the data and reselect the affected item, dismantle replies
 * redraw the current tab, and onDestroy unhooks the click listeners and manager events.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    //装备背包的面板
    public class EquipBagPanel : View
    {
        /// <summary>
        /// 装备类型的tab数量
        /// </summary>
        private const int MTypeTabsCount = 7;
        /// <summary>
        /// 上一个装备
        /// </summary>
        private BagEquipInfo _mLastEquipInfo;
        /// <summary>
        /// 当前装备类型
        /// </summary>
        private EnumItemType _mCurEquipType;
        /// <summary>
        /// 所有的装备
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mAllTypesDic = new Dictionary<int, BagEquipInfo>();

        /// <summary>
        /// 武器装备dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mWuQiDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 盔甲装备 dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mKuiJiaDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 书籍装备dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mShuJiDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 兵符装备dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mBingFuDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 军旗装备的Dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mJunQiDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 坐骑装备的Dic
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mZuoQiDic = new Dictionary<int, BagEquipInfo>();
        /// <summary>
        /// 之前装备类型的装备
        /// </summary>
        private Dictionary<int, BagEquipInfo> _mCurTypeEquipDic = new Dictionary<int, BagEquipInfo>();

        /// <summary>
        /// Root transform of the panel; every FindChild path in FindObjs is relative to it.
        /// </summary>
        private Transform _mCurPanelTrans;

        private GameObject _mCloseObj;
        /// <summary>
        /// Index i of this array stands for (EnumItemType)i: AddDelegate attaches that value to the
        /// tab and SetTabSelectBkParent casts it back to an index, so the array order must match
        /// the enum's numeric values.
        /// </summary>
        private GameObject[] _mTypeTabObjs;
        /// <summary>
        /// One entry per cell under EquipsPanel/Grid, read once in FindObjs; each cell gets
        /// OnClick_Equip in AddDelegate and loses it in RemoveDelegate.
        /// </summary>
        private GameObject[] _mPrepareEquipObjs;


        private GameObject _mSellEquipBtnObj;
        /// <summary>
        /// 装备的网格为止
        /// </summary>
        private Transform _mEquipsGridTrans;

        /// <summary>
        /// 选择装备类型tab的背景
        /// </summary>
        private Transform _mTabSelectBkTrans;

        /// <summary>
        /// 当前选中的装备数量
        /// </summary>
        private UILabel _mCurSelectNumLabel;

        /// <summary>
        /// Buttons that open the upgrade, recast and dismantle views; upgrade and recast need a
        /// selected item in _mLastEquipInfo.
        /// </summary>
        private GameObject _equipUpgradeBtn;
        private GameObject _equipRecastBtn;
        private GameObject _equipBreakUp;

        public EquipBagPanel()
        {
        }

        /// <summary>
        /// Setup is deferred to the Begin coroutine, so the found fields are still unset for the
        /// first frames after onShow.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            StartCoroutine(Begin());
        }

        private IEnumerator Begin()
        {

            // Each yield of a plain value makes Unity resume the coroutine on the next frame, so
            // the steps below run on consecutive frames.
            yield return true;

            // Runs before FindObjs, which looks up the close button under the UITitlePanel path.
            ShowTitleInfo();
            yield return true;

            // Must precede AddDelegate and Init, which use every field it assigns.
            FindObjs();
            yield return true;

            AddDelegate();
            yield return true;

            // Resetting to kNone makes Init show the all-types dictionary first; OnClick_TypeTab
            // compares against this value, so a click on the tab holding kNone is ignored until
            // another tab is picked.
            _mCurEquipType = EnumItemType.kNone;
            Init();
            yield return true;
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Rebuilds all seven dictionaries and redraws the current tab, which reselects its first
        /// entry.
        /// </summary>
        public void ShowAfterSell()
        {
            Init();
        }

        private void ShowTitleInfo()
        {
            AddComponentIfNotExist<UITitlePanel>(gameObject);
        }

        /// <summary>
        /// 查找节点
        /// </summary>
        private void FindObjs()
        {
            _mCurPanelTrans = transform;
            _mCloseObj = PublicFunExt.FindChildGameObject(transform, "UITitlePanel/QB/Up/btn_Return");

            // A missing child makes the following .gameObject or GetComponent call throw
            // NullReferenceException, so these paths must match the prefab.
            _mEquipsGridTrans = _mCurPanelTrans.FindChild("EquipsPanel/Grid");
            _mSellEquipBtnObj = _mCurPanelTrans.FindChild("ibtn_ChuShouZhuangBei").gameObject;
            _mTabSelectBkTrans = _mCurPanelTrans.FindChild("Tabs/Select");
            _mCurSelectNumLabel = _mCurPanelTrans.FindChild("CurSelectNum").GetComponent<UILabel>();

            _equipUpgradeBtn = transform.Find("EquipUpgrade").gameObject;
            _equipRecastBtn = transform.Find("EquipcRecast").gameObject;
            _equipBreakUp = transform.Find("EquipBreakUp").gameObject;
            // Both helpers read _mCurPanelTrans and _mEquipsGridTrans, so they must stay after the
            // lookups above.
            GetTypeTabObjs();
            GetPrepareEquipObjs();
        }

        /// <summary>
        /// 获取类型tab(全部类型，动物，军旗，...)的GameObject
        /// </summary>
        private void GetTypeTabObjs()
        {
            //tab的数量总共有7个，全部，动物，军旗，...
            _mTypeTabObjs = new GameObject[MTypeTabsCount];
            // The order here is the tab-to-type mapping; reordering these lines changes which
            // dictionary each tab shows.
            _mTypeTabObjs[0] = _mCurPanelTrans.FindChild("Tabs/ibtn_QuanBu").gameObject;
            _mTypeTabObjs[1] = _mCurPanelTrans.FindChild("Tabs/ibtn_JunQi").gameObject;
            _mTypeTabObjs[2] = _mCurPanelTrans.FindChild("Tabs/ibtn_WuQi").gameObject;
            _mTypeTabObjs[3] = _mCurPanelTrans.FindChild("Tabs/ibtn_ShuJi").gameObject;
            _mTypeTabObjs[4] = _mCurPanelTrans.FindChild("Tabs/ibtn_KaiJia").gameObject;
            _mTypeTabObjs[5] = _mCurPanelTrans.FindChild("Tabs/ibtn_BingHu").gameObject;
            _mTypeTabObjs[6] = _mCurPanelTrans.FindChild("Tabs/ibtn_ZuoQi").gameObject;
        }

        /// <summary>
        /// 获取 预备装备的Objs
        /// </summary>
        private void GetPrepareEquipObjs()
        {
            //预备装备的数量根据Grid下面的孩子数量决定
            int equipObjsCount = _mEquipsGridTrans.childCount;
            // The array size follows the grid's child count at lookup time; cells added to the
            // grid later get no click handler.
            _mPrepareEquipObjs = new GameObject[equipObjsCount];
            for (int i = 0; i < equipObjsCount; i++)
            {
                _mPrepareEquipObjs[i] = _mEquipsGridTrans.GetChild(i).gameObject;
            }
        }

        protected override void onInit()
        {

        }

        //设置点击事件回调
        private void AddDelegate()
        {
            List<EventDelegate> eCallbacks = new List<EventDelegate>();

            eCallbacks.Add(new EventDelegate(OnClick_Close));

            _mCloseObj.AttachButtonAnimation(eCallbacks);

            //计算 出申请装备类型的tab的点击实践
            for (int i = 0; i < MTypeTabsCount; i++)
            {
                // OnClick_TypeTab reads this value back with UIContext.Get to know which type was
                // clicked.
                UIContext.Attach(_mTypeTabObjs[i], (EnumItemType)i);

                UIEventListener eCurTypesListener = UIEventListener.Get(_mTypeTabObjs[i]);

                eCurTypesListener.onClick += OnClick_TypeTab;
            }

            for (int i = 0; i < _mPrepareEquipObjs.Count(); i++)
            {
                UIEventListener eCurEquipListener = UIEventListener.Get(_mPrepareEquipObjs[i]);

                eCurEquipListener.onClick += OnClick_Equip;
            }

            //处理出售按钮的事件
            _mSellEquipBtnObj.AttachButtonAnimation(new List<EventDelegate>{new EventDelegate(OnClick_SellEquip)});

            // The lambdas pass each button's own object to its handler.
            _equipRecastBtn.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(()=> { OnEquipRecastClick(_equipRecastBtn); }) });

            _equipUpgradeBtn.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(()=> { OnEquipUpgradeClick(_equipUpgradeBtn); }) });

            _equipBreakUp.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(()=> { OnEquipBreakUpClick(_equipBreakUp); }) });

            //升级成功回调
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent += OnSEquipUpgradeEvent;
            //洗练成功回调
            Singleton<EquipmentMgr>.Instance.OnSEquipRecastEvent += OnSEquipRecastEvent;
            // The three EquipmentMgr subscriptions are removed in RemoveDelegate; add and remove
            // them in pairs.
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent += OnSEquipDismantleEvent;
        }

        /// <summary>
        /// Data must be rebuilt before InitShow, because Show reads the dictionaries filled by
        /// InitData.
        /// </summary>
        private void Init()
        {
            InitData();

            InitShow();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {

            // Every call rebuilds all seven dictionaries, not just the one on screen.
            GetTypesDicData();
        }

        /// <summary>
        /// 初始化显示
        /// </summary>
        private void InitShow()
        {
            // Shows whichever tab _mCurEquipType holds, so after a sell or dismantle the user
            // stays on the same tab.
            ShowWhichTabInfo(_mCurEquipType);
        }

        /// <summary>
        /// Unlike upgrade and recast, dismantle opens without needing a selected item.
        /// </summary>
        private void OnEquipBreakUpClick(GameObject obj)
        {
            ViewManager.Ins.ShowView<EquipDismantlePanel>();
        }

        private void OnEquipRecastClick(GameObject obj)
        {
            // Nothing happens until an item has been selected, either by a click or by Show
            // selecting key 1.
            if(_mLastEquipInfo == null || _mLastEquipInfo.EquipInfo == null)
            {
                return;
            }
            EquipUpgradeInfo info = new EquipUpgradeInfo();
            info.Target = _mLastEquipInfo.EquipInfo;
            // The change list is the current tab's equipment in key order, the same order as the
            // grid.
            info.ChangeList = getEquipments();
            info.IsRecast = true;
            ViewManager.Ins.ShowView<EquipUpgradePanel>(30, info);
        }

        private List<Equipment> getEquipments()
        {
            // Points _mCurTypeEquipDic at the dictionary of _mCurEquipType; it is the same object,
            // not a copy, so entries read here are the ones the grid uses.
            GetCurTypeEquipDic();
            List<Equipment> res = new List<Equipment>();
            // Keys run 1..n without gaps, so ordering by key gives display order.
            foreach (int key in _mCurTypeEquipDic.Select(s => s.Key).OrderBy(s => s))
            {
                //获取当前背包中的装备
                //遍历指定类型球背包中的装备
                res.Add(_mCurTypeEquipDic[key].EquipInfo);
            }
                return res;
        }

        /// <summary>
        /// Same as OnEquipRecastClick except that IsRecast is false.
        /// </summary>
        private void OnEquipUpgradeClick(GameObject obj)
        {
            if (_mLastEquipInfo == null || _mLastEquipInfo.EquipInfo == null)
            {
                return;
            }
            EquipUpgradeInfo info = new EquipUpgradeInfo();
            info.Target = _mLastEquipInfo.EquipInfo;
            info.ChangeList = getEquipments();
            info.IsRecast = false;
            ViewManager.Ins.ShowView<EquipUpgradePanel>(30, info);
        }


        /// <summary>
        /// 战斗前显示一下
        /// </summary>
        public void ShowAfterEquipInfo()
        {
            //重置选中状态
            SetAllEquipsNotSelect();
            // Expects a previous selection; _mLastEquipInfo is null after a tab click on an empty
            // tab, and this line would then throw.
            _mLastEquipInfo.IsValidSelect = false;
        }

        /// <summary>
        /// 获取所有类型的装备数据
        /// </summary>
        private void GetTypesDicData()
        {
            // _mAllTypesDic is filled by asking EquipmentMgr for kNone, and its count is the
            // denominator of the count label.
            GetEquipsData(EnumItemType.kNone, ref _mAllTypesDic);

            GetEquipsData(EnumItemType.kWQ, ref _mWuQiDic);

            GetEquipsData(EnumItemType.kKJ, ref _mKuiJiaDic);

            GetEquipsData(EnumItemType.kSJ, ref _mShuJiDic);

            GetEquipsData(EnumItemType.kBF, ref _mBingFuDic);

            GetEquipsData(EnumItemType.kQJ, ref _mJunQiDic);
            GetEquipsData(EnumItemType.ZQ, ref _mZuoQiDic);
        }

        /// <summary>
        /// 获取指定类型背包中的装备Dic
        /// </summary>
        /// <param name="equipType"></param>
        /// <param name="savedEquipDic"></param>
        private void GetEquipsData(EnumItemType equipType, ref Dictionary<int, BagEquipInfo> savedEquipDic)
        {
            // Clears in place so the dictionary object stays the same and _mCurTypeEquipDic, which
            // may point at it, sees the new contents.
            savedEquipDic.Clear();

            // Items returned with the flag true come first and those with false follow, each group
            // sorted by Quality from highest to lowest.
            List<Equipment> tempHasEquipBkEquips = Singleton<EquipmentMgr>.Instance.GetEquipByType(equipType, true).OrderByDescending(t => t.Quality).ToList();
            List<Equipment> tempNoEquipBkEquips = Singleton<EquipmentMgr>.Instance.GetEquipByType(equipType, false).OrderByDescending(t => t.Quality).ToList();
            int curHasEquipBkCount = tempHasEquipBkEquips.Count;
            // Keys start at 1 and continue across both lists: 2 items with the flag true and 3
            // with false get keys 1, 2 and then 3, 4, 5.
            int i = 1;
            for (int j = 0; j < curHasEquipBkCount; j++)
            {
                BagEquipInfo tempInfo = new BagEquipInfo();
                tempInfo.EquipInfo = tempHasEquipBkEquips[j];
                tempInfo.IsValidSelect = false;
                savedEquipDic.Add(i, tempInfo);
                i++;
            }

            int curNoEquipBkCount = tempNoEquipBkEquips.Count;

            for (int j = 0; j < curNoEquipBkCount; j++)
            {
                BagEquipInfo tempInfo = new BagEquipInfo();
                tempInfo.EquipInfo = tempNoEquipBkEquips[j];
                tempInfo.IsValidSelect = false;
                savedEquipDic.Add(i, tempInfo);
                i++;
            }
            tempHasEquipBkEquips.Clear();
            tempHasEquipBkEquips = null;

            tempNoEquipBkEquips.Clear();
            tempNoEquipBkEquips = null;
        }

        private void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
             
            // The info panel belongs to this screen, so it is destroyed before returning to the
            // main UI.
            if(ViewManager.Ins.GetView<EquipInfoPanel>()!=null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
           
            ViewManager.Ins.ShowView<MainUIPanel>();
            ViewManager.Ins.Destroy<EquipBagPanel>();
        }

        private void OnClick_TypeTab(GameObject clickObj)
        {
            //根据序号显示相应的装备信息
            EnumItemType whichTab = UIContext.Get<EnumItemType>(clickObj);
            // A repeated click on the current tab does nothing, which keeps the current selection
            // and info panel.
            if (whichTab == _mCurEquipType)
            {
                return;
            }

            // Clearing the selection makes the next grid click take the first branch of
            // OnClick_Equip; ShowWhichTabInfo sets it again if the new tab has items.
            _mLastEquipInfo = null;

            if (ViewManager.Ins.IsShow<EquipInfoPanel>())
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();

            }

            //设置选择的把你框为当前点击物体下面
            SetTabSelectBkParent((int)whichTab);

            // Shows the new tab before _mCurEquipType is updated; Show does not read
            // _mCurEquipType, so the order does not change the result.
            ShowWhichTabInfo(whichTab);

            _mCurEquipType = whichTab;
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="whichTab"></param>
        private void SetTabSelectBkParent(int whichTab)
        {
            // Reparents the highlight under the clicked tab; the zero local position then centres
            // it on that tab.
            _mTabSelectBkTrans.parent = _mTypeTabObjs[whichTab].transform;
            _mTabSelectBkTrans.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Equip的点击事件回调
        /// </summary>
        /// <param name="clickObj"></param>
        private void OnClick_Equip(GameObject clickObj)
        {
            //如果之前没有选中，那么就直接选中当前物体
            if (_mLastEquipInfo == null)
            {
                // Each grid cell's first child carries the BagEquipWidget2 with the entry and a
                // "Select" highlight object.
                clickObj.transform.GetChild(0).Find("Select").gameObject.SetActive(true);
                _mLastEquipInfo = clickObj.transform.GetChild(0).GetComponent<BagEquipWidget2>().WidgetInfo;
                _mLastEquipInfo.IsValidSelect = true;
                ShowEquipInfoPanel(_mLastEquipInfo.EquipInfo);
            }
            else
            {
                // A different Id, or a selection marked invalid by ShowAfterEquipInfo, moves the
                // selection; the same valid item only reopens the info panel.
                BagEquipInfo curInfo = clickObj.transform.GetChild(0).GetComponent<BagEquipWidget2>().WidgetInfo;
                //如果之前点击物体的ID 与现在点击物体的Id不及
                //或者之前选中装备是无效选中
                if (curInfo.EquipInfo.Id != _mLastEquipInfo.EquipInfo.Id ||
                    !_mLastEquipInfo.IsValidSelect)
                {
                    //之前的无效
                    _mLastEquipInfo.IsValidSelect = false;
                    // Clears every highlight rather than just the old one, because the old cell
                    // may now show a different item.
                    SetAllEquipsNotSelect();
                    clickObj.transform.GetChild(0).Find("Select").gameObject.SetActive(true);

                    _mLastEquipInfo = curInfo;
                    _mLastEquipInfo.IsValidSelect = true;
                    ShowEquipInfoPanel(_mLastEquipInfo.EquipInfo);
                }
                else //如果之前点击物体的ID 与现在点击物体的ID相等
                {
                    // Clicking the already selected item reopens the info panel only if the user
                    // closed it.
                    if (ViewManager.Ins.GetView<EquipInfoPanel>() == null)
                    {
                        ShowEquipInfoPanel(_mLastEquipInfo.EquipInfo);
                    }
                }

            }


        }

        /// <summary>
        /// 显示装备信息面板
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowEquipInfoPanel(Equipment equipInfo)
        {

            // An open info panel is reused through Init, so only one EquipInfoPanel exists at a
            // time.
            if (ViewManager.Ins.GetView<EquipInfoPanel>() != null)
            {
                ViewManager.Ins.GetView<EquipInfoPanel>().Init(equipInfo);
            }
            else
            {
                EquipInfoFromInfo info = new EquipInfoFromInfo
                {
                    WhichPanel = EquipInfoFrom.EquipBag,
                    EquipInfo = equipInfo,
                };
                ViewManager.Ins.ShowView<EquipInfoPanel>(-1, info);
            }
        }

        //设置所有的Equip的select为不可见
        private void SetAllEquipsNotSelect()
        {
            // Walks the grid children directly, so this covers every cell, whether or not it is in
            // _mPrepareEquipObjs.
            int tempEquipObjsCount = _mEquipsGridTrans.childCount;
            for (int i = 0; i < tempEquipObjsCount; i++)
            {
                _mEquipsGridTrans.GetChild(i).GetChild(0).Find("Select").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 打开出售界面
        /// </summary>
        private void OnClick_SellEquip()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<SellEquipsPanel>();
        }

        /// <summary>
        /// 显示查看的装备类型的装备
        /// </summary>
        /// <param name="whichTab"></param>
        private void ShowWhichTabInfo(EnumItemType whichTab)
        {
            //需要更新装备的信息

            switch (whichTab)
            {
                // Handles seven types; any other value logs an error and leaves the grid as it
                // was.
                case EnumItemType.kNone:
                    Show(_mAllTypesDic);
                    break;

                case EnumItemType.kQJ:
                    Show(_mJunQiDic);
                    break;

                case EnumItemType.kWQ:
                    Show(_mWuQiDic);
                    break;

                case EnumItemType.kSJ:
                    Show(_mShuJiDic);
                    break;

                case EnumItemType.kKJ:
                    Show(_mKuiJiaDic);
                    break;

                case EnumItemType.kBF:
                    Show(_mBingFuDic);
                    break;
                case EnumItemType.ZQ:
                    Show(_mZuoQiDic);
                    break;
                default:
                    Debug.LogError("Error:The Equipment Type is Wrong! type: " + whichTab);
                    break;
            }
        }

        private void Show(Dictionary<int, BagEquipInfo> infosDic)
        {
            // The count is the number of entries in the shown dictionary, whatever tab that is.
            int curSelectNum = infosDic.Count;

            ShowCurSelectNum(curSelectNum);

            if (curSelectNum > 0)
            {
                foreach (KeyValuePair<int, BagEquipInfo> it in infosDic)
                {
                    // Resets every entry's flag so only the entry picked below counts as validly
                    // selected.
                    it.Value.IsValidSelect = false;
                }

                // Selects key 1, the first item in display order, and opens its info panel; an
                // empty tab skips this and keeps the old _mLastEquipInfo.
                ShowCurSelect(infosDic, 1);
            }
            // Starts the grid at key 1 with key 1 marked, even when the dictionary is empty.
            _mEquipsGridTrans.GetComponent<BagEquipMgr2>().Init(1, 1, infosDic);
        }

        /// <summary>
        /// 显示选中的装备
        /// </summary>
        /// <param name="curEquipId"></param>
        private void ShowSelectEquip(long curEquipId)
        {
            // Rebuilds every dictionary so changes made by the upgrade or recast reply are picked
            // up before searching.
            InitData();

            GetCurTypeEquipDic();
            // -1 cannot be a key, since keys start at 1, so it marks "not found".
            int curEquipNum = -1;
            foreach (KeyValuePair<int, BagEquipInfo> it in _mCurTypeEquipDic)
            {
                if (it.Value.EquipInfo.Id == curEquipId)
                {
                    curEquipNum = it.Key;
                    break;
                }
            }
            if (curEquipNum == -1)
            {
                Debug.LogError("错误:没查找到当前选中装备");
                return;
            }

            int firstNum = -1;

            firstNum = GetFirstEquipNum(curEquipNum);
            _mCurTypeEquipDic[curEquipNum].IsValidSelect = true;
            _mLastEquipInfo = _mCurTypeEquipDic[curEquipNum];
            ShowEquipInfoPanel(_mLastEquipInfo.EquipInfo);

            // The grid is scrolled so that firstNum is its first slot and curEquipNum is
            // highlighted.
            _mEquipsGridTrans.GetComponent<BagEquipMgr2>().Init(firstNum, curEquipNum, _mCurTypeEquipDic);
        }

        /// <summary>
        /// The switch cases match ShowWhichTabInfo's, so the dictionary used here is the one on
        /// screen.
        /// </summary>
        private void GetCurTypeEquipDic()
        {
            switch (_mCurEquipType)
            {
                case EnumItemType.kNone:
                    _mCurTypeEquipDic = _mAllTypesDic;
                    break;
                case EnumItemType.kWQ:
                    _mCurTypeEquipDic = _mWuQiDic;
                    break;
                case EnumItemType.kKJ:
                    _mCurTypeEquipDic = _mKuiJiaDic;
                    break;
                case EnumItemType.kSJ:
                    _mCurTypeEquipDic = _mShuJiDic;
                    break;
                case EnumItemType.kBF:
                    _mCurTypeEquipDic = _mBingFuDic;
                    break;
                case EnumItemType.kQJ:
                    _mCurTypeEquipDic = _mJunQiDic;
                    break;
                case EnumItemType.ZQ:
                    _mCurTypeEquipDic = _mZuoQiDic;
                    break;
                // Any other type leaves _mCurTypeEquipDic pointing at its previous dictionary.
                default:
                    break;
            }
        }

        /// <summary>
        /// Works out the key of the first slot so that showNum is visible in a 16-slot view made of
        /// rows of 4, keeping the view full near the end. With 30 items, equipNums is 32. showNum
        /// 20 is past 16, so the result is 17 (the last full view); showNum 10 gives (9/4)*4+1 = 9.
        /// Sixteen or fewer items always give 1.
        /// </summary>
        private int GetFirstEquipNum(int showNum)
        {
            int allCount = _mCurTypeEquipDic.Count;
            if (allCount > 16)
            {


                // Rounds the count up to a whole number of rows of 4; for example, 30 becomes 32.
                int equipNums = ((allCount - 1) / 4 + 1) * 4;
                if (showNum > equipNums - 16)
                {
                    int temp = equipNums - 16 + 1;
                    return temp;

                }
                else
                {
                    int temp = (showNum - 1) / 4 * 4 + 1;
                    return temp;
                }


            }
            else
            {
                return 1;
            }

        }

        /// <summary>
        /// 一开始显示选中显示的第一个装备
        /// </summary>
        /// <param name="infosDic"></param>
        /// <param name="equipNum"></param>
        private void ShowCurSelect(Dictionary<int, BagEquipInfo> infosDic, int equipNum)
        {
            // Throws KeyNotFoundException if the key is missing; Show calls this only for a
            // non-empty dictionary, where key 1 always exists.
            infosDic[equipNum].IsValidSelect = true;
            _mLastEquipInfo = infosDic[equipNum];
            ShowEquipInfoPanel(infosDic[equipNum].EquipInfo);
        }

        /// <summary>
        /// 显示当前选中数量
        /// </summary>
        /// <param name="curSelectNum"></param>
        private void ShowCurSelectNum(int curSelectNum)
        {
            // Shows the tab's count over the all-types count; for example, 3 weapons out of 20
            // items gives "3/20".
            _mCurSelectNumLabel.text = curSelectNum.ToString() + "/" + _mAllTypesDic.Count.ToString();
        }

        void OnSEquipUpgradeEvent(SEquipUpgrade msg)
        {
            // The upgrade reply names the item by EquipId; the recast reply below uses Item.Id
            // instead.
            ShowSelectEquip(msg.EquipId);
        }

        void OnSEquipRecastEvent(SEquipRecast msg)
        {
            ShowSelectEquip(msg.Item.Id);
        }

        void OnSEquipDismantleEvent(SEquipDismantle msg)
        {
            // A dismantle removes items, so the whole screen is rebuilt and the first entry of the
            // current tab is reselected.
            Init();
        }

        protected override void onDestroy()
        {


            // Undoes the click listeners and EquipmentMgr subscriptions added in AddDelegate.
            RemoveDelegate();
            // Reverses the true set in Awake and onShow.
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);
        }

        private void RemoveDelegate()
        {
            for (int i = 0; i < MTypeTabsCount; i++)
            {
                UIContext.Attach(_mTypeTabObjs[i], i);

                UIEventListener eCurTypesListener = UIEventListener.Get(_mTypeTabObjs[i]);

                eCurTypesListener.onClick -= OnClick_TypeTab;
            }

            // Uses the array captured in FindObjs, so handlers come off the same cells they were
            // added to.
            int tempPrepareEquipObjsCount = _mPrepareEquipObjs.Count();
            for (int i = 0; i < tempPrepareEquipObjsCount; i++)
            {
                UIEventListener eCurEquipListener = UIEventListener.Get(_mPrepareEquipObjs[i]);

                eCurEquipListener.onClick -= OnClick_Equip;
            }

            StopCoroutine("Begin");
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent -= OnSEquipUpgradeEvent;
            Singleton<EquipmentMgr>.Instance.OnSEquipRecastEvent -= OnSEquipRecastEvent;
            Singleton<EquipmentMgr>.Instance.OnSEquipDismantleEvent -= OnSEquipDismantleEvent;
        }

        public override void RefreshData()
        {
            // Reactivates an existing info panel's GameObject; it does not create one if none
            // exists.
            if(ViewManager.Ins.GetView<EquipInfoPanel>()!= null)
            {
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.SetActive(true);
            }
        }

    }
}
