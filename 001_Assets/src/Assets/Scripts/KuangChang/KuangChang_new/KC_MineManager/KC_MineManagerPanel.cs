/*
 * Runs the window that develops an unopened mine slot or upgrades an opened one. Awake builds a
 * KC_MineManager to find the widgets, copies the references, wires the buttons and subscribes to
 * two FactoryMgr events. onShow gets the slot index and opened flag, reads that slot's cached item
 * from FactoryMgr and draws the matching state from FactoryCfg. The develop or upgrade button
 * checks the chosen currency against the role's balance and sends a request; the level event then
 * replaces the cached item and redraws. Closing unsubscribes before the view is destroyed.
 */
using System;
using UnityEngine;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Factory;
using Assets.Scripts.Audio;
using Assets.Scripts.Factory;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;

using Assets.Scripts.UI;

namespace Assets.Scripts.KuangChang
{
    public class KC_MineManagerPanel : View
    {
        // 图片字符串
        const string LevelBlank = "KuangChang_Kuang0";
        /// <summary>
        /// The grid is painted over MaxFarmerNum child slots using these two sprite names, so
        /// FarmerNumGrid needs at least that many children.
        /// </summary>
        const string LevelGreen = "KuangChang_Kuang1";
        const int MaxFarmerNum = 10;
        private KC_MineManager _kcMineManager;
        // 控件
        private GameObject _btnClose;
        private GameObject _unOpenStateWin;
        private GameObject _iconMineLabelUnOpen;
        private GameObject _lCrystalCostUnOpen;
        private GameObject _lDiamondCostUnOpen;
        private GameObject _crystalCheckBoxUnOpen;
        private GameObject _diamondCheckBoxUnOpen;
        private GameObject _btnDevelop;
        private GameObject _isOpenStateWin;
        private GameObject _iconMineLabelIsOpen;

        private GameObject _lCrystalCostIsOpen;
        private GameObject _lDiamondCostIsOpen;
        private GameObject _farmerNumGrid;				// 工人评级
        private GameObject L_FarmerNum;					// 工人数量
        private GameObject L_ProductPerHour;			// 每小时生产数量
        private GameObject L_ProductMax;				// 最大生产数量
        private GameObject FarmerNum_Next;				// 下级工人数量
        private GameObject ProductPerH_Next;			// 下级每小时生产数量
        private GameObject ProductMax_Next;				// 下级最大生产数量
        private GameObject _crystalCheckBoxIsOpen;
        private GameObject _diamondCheckBoxIsOpen;
        private GameObject _btnUpgrade;
        private GameObject StateLow;
        private GameObject State_MaxLevel;
        // 缓存
        SFactoryItem _factoryDataItem;
        // 开启了
        bool _isOpened;
        // 分矿ID
        int _mineIndex;
        // 使用金币
        bool _isUseCrystal = true;


        /// <summary>
        /// The widget references must be copied before AddButtonEvents attaches handlers to them,
        /// so this order cannot change.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<UIMask>();
            _kcMineManager = new KC_MineManager();
            _kcMineManager.Init(gameObject);
            _btnClose = _kcMineManager.BtnClose;
            _unOpenStateWin = _kcMineManager.UnOpenStateWin;
            _isOpenStateWin = _kcMineManager.IsOpenStateWin;
            _iconMineLabelUnOpen = _kcMineManager.IconMineLabel_UnOpen;
            _iconMineLabelIsOpen = _kcMineManager.IconMineLabel_IsOpen;
            _lCrystalCostUnOpen = _kcMineManager.L_CrystalCost_UnOpen;
            _lDiamondCostUnOpen = _kcMineManager.L_DiamondCost_UnOpen;
            _lCrystalCostIsOpen = _kcMineManager.L_CrystalCost_IsOpen;
            _lDiamondCostIsOpen = _kcMineManager.L_DiamondCost_IsOpen;
            _crystalCheckBoxUnOpen = _kcMineManager.CrystalCheckBox_UnOpen;
            _diamondCheckBoxUnOpen = _kcMineManager.DiamondCheckBox_UnOpen;
            _crystalCheckBoxIsOpen = _kcMineManager.CrystalCheckBox_IsOpen;
            _diamondCheckBoxIsOpen = _kcMineManager.DiamondCheckBox_IsOpen;
            _btnDevelop = _kcMineManager.BtnDevelop;
            _btnUpgrade = _kcMineManager.BtnUpgrade;
            _farmerNumGrid = _kcMineManager.FarmerNumGrid;
            L_FarmerNum = _kcMineManager.L_FarmerNum;
            L_ProductPerHour = _kcMineManager.L_ProductPerHour;
            L_ProductMax = _kcMineManager.L_ProductMax;
            FarmerNum_Next = _kcMineManager.FarmerNum_Next;
            ProductPerH_Next = _kcMineManager.ProductPerH_Next;
            ProductMax_Next = _kcMineManager.ProductMax_Next;
            StateLow = _kcMineManager.StateLow;
            State_MaxLevel = _kcMineManager.State_MaxLevel;
            AddButtonEvents();
            EventResgit();
            ViewManager.GetInstance().addView(this);
        }

        // 打开界面时
        protected override void onShow(object param = null, Type childView = null)
        {
            // Expects object[] { int slotIndex, bool opened }, as sent by
            // FactoryItemCell.OnClickUpgrade; a param that is not an array fails this cast.
            object[] p = (object[])param;
            if (p != null)
            {
                _mineIndex = (int)p[0];
                _isOpened = (bool)p[1];
            }
            else
            {
                // On null, the previous _mineIndex and _isOpened stay in use (0 and false on the
                // first show), and drawing goes on with those values.
                Debug.LogError("OnShow函数参数为空");
            }
            // _mineIndex is used directly as a position in FactoryItems, so it must be a valid
            // index there. This item stays cached until OnFactoryLevelEvent replaces it.
            _factoryDataItem = FactoryMgr.Instance.FactorySyncInfo.FactoryData.FactoryItems[_mineIndex];
            MineStateView(_isOpened);
        }

        // Use this for initialization
        protected override void onInit()
        {
        }

        protected override void onDestroy()
        {
        }

        #region Controls Event

        /// <summary>
        /// Both toggles of a state share one handler. Develop and Upgrade share OnClickBtnUpgrade,
        /// which tells them apart by the object that was clicked.
        /// </summary>
        void AddButtonEvents()
        {
            UIEventListener.Get(_btnClose).onClick = OnClickClose;
            UIEventListener.Get(_crystalCheckBoxUnOpen).onClick = OnCheckBoxUnOpen;
            UIEventListener.Get(_diamondCheckBoxUnOpen).onClick = OnCheckBoxUnOpen;

            UIEventListener.Get(_crystalCheckBoxIsOpen).onClick = OnCheckBoxIsOpen;
            UIEventListener.Get(_diamondCheckBoxIsOpen).onClick = OnCheckBoxIsOpen;


            UIEventListener.Get(_btnDevelop).onClick = OnClickBtnUpgrade;
            UIEventListener.Get(_btnUpgrade).onClick = OnClickBtnUpgrade;
        }

        #endregion

        #region Game Evnets

        // 注册事件监听
        void EventResgit()
        {
            // FactoryLevelDelegate is static, so this subscription stays in place until
            // EventRemove runs; OnClickClose runs it before destroying the view.
            FactoryMgr.FactoryLevelDelegate += OnFactoryLevelEvent;	// 返回分矿数据
            FactoryMgr.Instance.SFactoryUpgradeEvent += OnRespondMineUpgrade;	// 服务器应答升级结果
        }

        // 移除事件监听
        void EventRemove()
        {
            FactoryMgr.FactoryLevelDelegate -= OnFactoryLevelEvent;
            FactoryMgr.Instance.SFactoryUpgradeEvent -= OnRespondMineUpgrade;
        }

        #endregion

        #region Simulate Events

        // 分矿未开发 开发状态
        void MineStateView(bool isdeveloped)
        {
            // Both windows get the same index label, so a later switch between states needs no
            // relabel.
            _iconMineLabelUnOpen.GetComponent<UILabel>().text = SingleNumToChinese(_mineIndex);
            _iconMineLabelIsOpen.GetComponent<UILabel>().text = SingleNumToChinese(_mineIndex);
            // Only one window is active, but UpdatePanelInfor fills widgets in both windows,
            // visible or not.
            _unOpenStateWin.SetActive(!isdeveloped);
            _isOpenStateWin.SetActive(isdeveloped);
            UpdatePanelInfor();
        }

        // 升级分矿
        bool CanDevelopMine(int mineIndex, bool isCrystal)
        {
            if (isCrystal)
            {
                // 是否已经是最大等级（当前等级=最大等级）
                int cost;
                // A false result means the current level's config lists no costs; this code logs
                // that as max level and refuses.
                if (CanGetMineUpCost(GetMineId(_mineIndex), RolePropertysType.RolePropertysType_HuoBi_2, out cost) == false)
                {
                    Debug.Log(Utils.GetColorLog("Max Level", Color.white));
                    return false;
                }
                // Crystal upgrades are priced in HuoBi_2 and checked against LiangShi; the other
                // branch checks Yuanbao against Yuanbao. An equal balance passes, for example 500
                // against a cost of 500.
                if (RoleMgr.Instance.LiangShi < cost)
                {
                    // Passes the field rather than isCrystal; on the click path OnClickBtnUpgrade
                    // has just set both to the same value.
                    ShowNotEnoughResource(_isUseCrystal, cost);
                    return false;
                }
                return true;
            }
            else
            {
                int cost;
                if (CanGetMineUpCost(GetMineId(_mineIndex), RolePropertysType.RolePropertysType_Yuanbao, out cost) == false)
                {
                    Debug.Log(Utils.GetColorLog("Max Level", Color.white));
                    return false;
                }
                if (RoleMgr.Instance.Yuanbao < cost)
                {
                    ShowNotEnoughResource(_isUseCrystal, cost);
                    return false;
                }
                return true;
            }
        }

        // 更新界面数据显示
        void UpdatePanelInfor()
        {
            // 当前等级
            FactoryCfg factorycfg = CfgGenericity<FactoryCfg>.Get(GetMineId(_mineIndex));
            // Current figures come from the config id for the slot's present level.
            int currFc = factorycfg.WorkerNum;
            L_ProductPerHour.GetComponent<UILabel>().text = factorycfg.OutEfficiency.ToString();
            L_ProductMax.GetComponent<UILabel>().text = factorycfg.OutLimit.ToString();
            // 下一等级
            if (_factoryDataItem.FactoryLevel < factorycfg.MaxLevel)
            {
                // This branch runs while FactoryLevel is below MaxLevel and shows the next level's
                // figures; otherwise StateLow is swapped for the max-level view.
                FactoryCfg nextFactoryCfg = CfgGenericity<FactoryCfg>.Get(GetMineId(_mineIndex, true));
                ShowMaxLevelStateWin(false);
                FarmerNum_Next.GetComponent<UILabel>().text = nextFactoryCfg.WorkerNum.ToString();
                ProductPerH_Next.GetComponent<UILabel>().text = nextFactoryCfg.OutEfficiency.ToString();
                ProductMax_Next.GetComponent<UILabel>().text = nextFactoryCfg.OutLimit.ToString();
            }
            else
            {
                ShowMaxLevelStateWin(true);
            }
            // 刷新界面数据
            L_FarmerNum.GetComponent<UILabel>().text = currFc.ToString();
            // Fills worker slots from the left. With WorkerNum 3, children 0 to 2 turn green and 3
            // to 9 turn blank, so WorkerNum must not exceed the grid's child count.
            for (int i = 0; i < currFc; i++)
                _farmerNumGrid.transform.GetChild(i).GetComponent<UISprite>().spriteName = LevelGreen;
            for (int i = currFc; i < MaxFarmerNum; i++)
                _farmerNumGrid.transform.GetChild(i).GetComponent<UISprite>().spriteName = LevelBlank;
            // 升级按钮提示金币 钻石的数额
            int lscost;
            // Costs are read from the current level's config. If either currency lookup fails, as
            // at max level, the method returns early and the cost labels keep their earlier text.
            if (CanGetMineUpCost(GetMineId(_mineIndex), RolePropertysType.RolePropertysType_HuoBi_2, out lscost) == false)
                return;
            int dmcost;
            if(CanGetMineUpCost(GetMineId(_mineIndex), RolePropertysType.RolePropertysType_Yuanbao, out dmcost)==false)
                return;
            _lCrystalCostUnOpen.GetComponent<UILabel>().text = lscost.ToString();
            _lCrystalCostIsOpen.GetComponent<UILabel>().text = lscost.ToString();
            _lDiamondCostUnOpen.GetComponent<UILabel>().text = dmcost.ToString();
            _lDiamondCostIsOpen.GetComponent<UILabel>().text = dmcost.ToString();
        }

        // 发送服务器升级请求
        void RequseMineUpgrade(bool isCyrstal, int mineIndex)
        {
            // The request names the next level's config id, not the current one, together with the
            // currency picked on the toggle.
            var sParambox = new CFactoryUpgrade();
            sParambox.CostHuoBiType = isCyrstal ? RolePropertysType.RolePropertysType_HuoBi_2 : RolePropertysType.RolePropertysType_Yuanbao;
            sParambox.FactoryUpgradeId = GetMineId(mineIndex, true);
            FactoryMgr.Instance.UpgradeFactory(sParambox);
        }

        #endregion

        #region Buttons Event

        void OnClickClose(GameObject btn)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Handlers come off first so that no FactoryMgr event reaches the panel after it is
            // destroyed.
            EventRemove();
            ViewManager.GetInstance().Destroy<KC_MineManagerPanel>();
        }

        // 是否使用金币
        void OnCheckBoxUnOpen(GameObject gobj)
        {
            // Only the crystal toggle is read, so _isUseCrystal is true exactly when that toggle
            // is on. OnBuyResourceConfirm later uses the same field to choose between the shop and
            // the alert.
            _isUseCrystal = _crystalCheckBoxUnOpen.GetComponent<UIToggle>().value;
            Debug.Log("isUseCrystal:" + _isUseCrystal);
        }

        void OnCheckBoxIsOpen(GameObject gobj)
        {
            _isUseCrystal = _crystalCheckBoxIsOpen.GetComponent<UIToggle>().value;
            Debug.Log("isUseCrystal[IsOpen]:" + _isUseCrystal);
        }
        // 检查资源 发送升级请求
        void OnClickBtnUpgrade(GameObject btn)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // 未开启分矿
            if (btn == _btnDevelop)
            {
                // Which toggle counts depends on the sender: Develop belongs to the unopened
                // window and Upgrade to the opened one.
                _isUseCrystal = _crystalCheckBoxUnOpen.GetComponent<UIToggle>().value;
            }
            // 已经开启分矿
            else
            {
                _isUseCrystal = _crystalCheckBoxIsOpen.GetComponent<UIToggle>().value;
            }
            // When CanDevelopMine returns false, it has already logged max level or shown the
            // shortage message.
            if (CanDevelopMine(_mineIndex, _isUseCrystal) == false)
            {
                Debug.Log("资源不足");
                return;
            }
            // Nothing is changed locally here; the panel redraws in OnFactoryLevelEvent.
            RequseMineUpgrade(_isUseCrystal, _mineIndex);
            GameDebug.Log(Utils.GetColorLog("[" + DateTime.Now + "]升级分矿请求" + _mineIndex + " 是否金币:" + _isUseCrystal, Color.blue));
        }

        /// <summary>
        /// Runs as the confirm callback of the shortage message box. Crystal opens the currency
        /// shop; the other currency only shows an alert.
        /// </summary>
        void OnBuyResourceConfirm()
        {
            if (_isUseCrystal)
            {
                ViewManager.GetInstance().ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Crystal);
            }
            else
            {
                MsgAlert.AlertBox.Show(Utils.ColorToStringColor(Color.cyan, "暂时不支持充值元宝"));
            }
        }

        #endregion

        #region Recieve Events

        // 分矿数据
        void OnFactoryLevelEvent(int level)
        {
            // The reply's item replaces the cached one. A level of 0 redraws the unopened state
            // and any higher level redraws the opened state.
            _factoryDataItem = FactoryMgr.Instance.FactoryUpgradeInfo.FactoryItem;
            // 是否开启过该分矿0：未开启
            if (level == 0)
                MineStateView(false);
            else
            {
                MineStateView(true);
                UpdatePanelInfor();
            }
            GameDebug.Log(Utils.GetColorLog("[" + DateTime.Now + "]返回: 分矿:" + _mineIndex + "@LV" + level + "  是否金币:" + _isUseCrystal, Color.yellow));
        }

        void OnRespondMineUpgrade(SFactoryUpgrade obj)
        {
            // Only failure is handled, by logging it; the redraw after a success happens in
            // OnFactoryLevelEvent.
            if (!obj.IsSuceess)
            {
                Debug.Log("[服务器]升级失败");
                return;
            }
        }

        void ShowNotEnoughResource(bool isCrystal, int cost)
        {
            string str = Utils.GetString(StringsConst.COLOUR_RED);
            // The text id is picked by currency, and the cost is wrapped in the red colour code
            // and closed with NGUI's [-].
            int id = isCrystal ? 11900 : 13096;
            // Escaped \n sequences in the text become real line breaks before the split.
            string s = Utils.GetString(id, str + cost + "[-]").Replace("\\n", "\n");
            var msgs = s.Split('\n');
            var msg = string.Empty;
            // The loop leaves msg holding the last line, so text "A\nB" shows only "B". Split
            // always returns at least one element, so msg is always set.
            for (int i = 0; i < msgs.Length; i++)
            {
                msg = msgs[i];
            }
            MsgAlert.MessageBoxShort.Show(msg, OnBuyResourceConfirm);
        }

        #endregion

        #region 公共函数

        /// <summary>
        /// Turns a slot index into a FactoryCfg id through FactoryMgr; isNextLevel asks for the id
        /// one level up.
        /// </summary>
        int GetMineId(int mineIndex, bool isNextLevel = false)
        {
            return FactoryMgr.Instance.GetMineId(mineIndex, isNextLevel);
        }

        /// <summary>
        /// 获取资源类型的分矿升级价格，返回是否获取成功
        /// </summary>
        bool CanGetMineUpCost(int mineId, RolePropertysType costType, out int cost)
        {
            // Returns false only when the config lists no costs; when entries exist, the requested
            // currency key is read directly.
            cost = 0;
            FactoryCfg factorycfg = CfgGenericity<FactoryCfg>.Get(mineId);
            if (factorycfg.CostDic.Count <= 0)
                return false;
            cost = CfgGenericity<FactoryCfg>.Get(mineId).CostDic[costType];
            return true;
        }

        /// <summary>
        /// Shows either StateLow or State_MaxLevel. The opened-state cost toggles and next-level
        /// labels sit under StateLow and hide with it.
        /// </summary>
        void ShowMaxLevelStateWin(bool isShow)
        {
            State_MaxLevel.SetActive(isShow);
            StateLow.SetActive(!isShow);
        }

        #endregion
    }
}
