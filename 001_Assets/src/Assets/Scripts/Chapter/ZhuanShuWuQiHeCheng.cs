/*
 * Shows a scrollable grid with one item per EquipPieceCfg entry, five quality tabs, arrow buttons
 * and an embedded EquipInfoPanel, and lets the player combine the selected entry's pieces into the
 * equipment for the chosen tab. Awake finds the scene objects. onInit wires the handlers, tab
 * contexts and index range, and onShow relies on both when it resets to the first entry and the
 * first tab and builds the grid. _mSelectIndex, _mPinZhiEnum and _mCurEquipInfo form the shared
 * selection that every handler reads and updates. Combining checks the piece count, asks for
 * confirmation and sends the request through EquipmentMgr, and OnHeChengSuiPian rebuilds the grid
 * when the result arrives.
 */
using cfg;

namespace Assets.Scripts.Chapter
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Equipment;
    using Audio;
    using MsgAlert;
    using Public;
    using Resource;
    using Role;
    using Statistics;
    using GameServer.Proto.Protocol;
    using UI;
    using UnityEngine;

    public class ZhuanShuWuQiHeCheng : View
    {
        /// <summary>
        /// Tab qualities; each value minus one indexes an entry's Consumptions, so LanSe (1) reads
        /// index 0 and ZuanShi (5) reads index 4.
        /// </summary>
        public enum PinZhiEnum
        {
            LanSe = 1,
            ZiSe = 2,
            ChengSe = 3,
            HongSe = 4,
            ZuanShi = 5,
        }

        /// <summary>
        /// Must match the Tab1 to Tab5 children and the five PinZhiEnum values, since tab i is
        /// tagged with value i + 1.
        /// </summary>
        private const int TabsCount = 5;
        private GameObject _mItemPrefab;
        private UIPanel _mItemsUiPanel;
        private UIScrollView _mItemsScrollView;
        private Transform _mGridTrans;
        private UIGrid _mGrid;
        /// <summary>
        /// Grid position as found in Awake; DestroyGridObjComponents puts it back before each
        /// rebuild.
        /// </summary>
        private Vector3 _mGridLocalPos;
        private List<EquipPieceCfg> _mEquipPieceCfgs = new List<EquipPieceCfg>();
        private Equipment _mCurEquipInfo;
        /// <summary>
        /// Index of the selected entry in _mEquipPieceCfgs and of its item in the grid; every
        /// change is clamped to the range from _mSelectIndexMin to _mSelectIndexMax.
        /// </summary>
        private int _mSelectIndex;
        private int _mSelectIndexMin;
        private int _mSelectIndexMax;

        private GameObject _mCloseObj;
        private GameObject _mHeChengObj;
        private GameObject _mTipsBtn;
        private GameObject _mLeftBtn;
        private GameObject _mRightBtn;

        private Transform _mCurPanelTrans;

        private GameObject[] _mTabOjbs;
        private PinZhiEnum _mPinZhiEnum;

        protected override void Awake()
        {
            base.Awake();
            _mCurPanelTrans = transform;
            FindObjs();
            ViewManager.GetInstance().addView(this);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            // Every open starts on the first entry and the LanSe tab; SetTabRight then highlights
            // the tab whose attached quality matches.
            _mSelectIndex = 0;
            _mPinZhiEnum = PinZhiEnum.LanSe;
            SetTabRight();
            // The clamp uses the range that onInit sets from the config list.
            _mSelectIndex = Mathf.Clamp(_mSelectIndex, _mSelectIndexMin, _mSelectIndexMax);
            ShowLeftRightBtn();
            ShowLeftItems(_mSelectIndex);
        }

        /// <summary>
        /// Hides the left arrow on the first entry and the right arrow on the last; with a single
        /// entry both are hidden.
        /// </summary>
        private void ShowLeftRightBtn()
        {
            _mLeftBtn.SetActive(true);
            _mRightBtn.SetActive(true);
            if (_mSelectIndex == _mSelectIndexMin)
            {
                _mLeftBtn.SetActive(false);
            }
            if (_mSelectIndex == _mSelectIndexMax)
            {
                _mRightBtn.SetActive(false);
            }
        }

        private void FindObjs()
        {
            _mItemPrefab = Resources.Load("UI/ZhuanShuWuQiItem") as GameObject;
            _mItemsUiPanel = _mCurPanelTrans.Find("LeftPanel").GetComponent<UIPanel>();
            _mItemsScrollView = _mCurPanelTrans.Find("LeftPanel").GetComponent<UIScrollView>();
            _mGridTrans = _mItemsUiPanel.transform.Find("Grid");
            _mGrid = _mGridTrans.GetComponent<UIGrid>();
            _mGridLocalPos = _mGridTrans.localPosition;

            _mCloseObj = _mCurPanelTrans.Find("GuanBiAnNiu").gameObject;
            _mHeChengObj = _mCurPanelTrans.Find("HeChengAnNiu").gameObject;

            _mTipsBtn = _mCurPanelTrans.Find("Details").gameObject;
            _mLeftBtn = _mCurPanelTrans.Find("ZuoJianTou").gameObject;
            _mRightBtn = _mCurPanelTrans.Find("YouJianTou").gameObject;

            _mTabOjbs = new GameObject[TabsCount];
            for (int i = 0; i < TabsCount; i++)
            {
                string tabStr = "Tabs/Tab" + (i + 1).ToString();
                _mTabOjbs[i] = _mCurPanelTrans.FindChild(tabStr).gameObject;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void onInit()
        {
            AddDelegate();
            _mEquipPieceCfgs.Clear();
            // The list is replaced by the full config list, so grid item i, index i and config
            // entry i refer to the same entry.
            _mEquipPieceCfgs = CfgGenericity<EquipPieceCfg>.AllList;
            _mSelectIndexMin = 0;
            // The selection range covers every config entry; for example, 12 entries give 0 to 11.
            _mSelectIndexMax = _mEquipPieceCfgs.Count - 1;
        }

        private void AddDelegate()
        {
            List<EventDelegate> closeClickList = new List<EventDelegate>();
            closeClickList.Add(new EventDelegate(OnClick_Close));
            _mCloseObj.AttachButtonAnimation(closeClickList);

            List<EventDelegate> heChengClickList = new List<EventDelegate>();
            heChengClickList.Add(new EventDelegate(OnClick_HeCheng));
            _mHeChengObj.AttachButtonAnimation(heChengClickList);

            List<EventDelegate> tipsClickList = new List<EventDelegate>();
            tipsClickList.Add(new EventDelegate(OnClick_Tips));
            _mTipsBtn.AttachButtonAnimation(tipsClickList);

            List<EventDelegate> zuoBtnClickList = new List<EventDelegate>();
            zuoBtnClickList.Add(new EventDelegate(OnClick_LeftBtn));
            _mLeftBtn.AttachButtonAnimation(zuoBtnClickList);

            List<EventDelegate> youBtnClickList = new List<EventDelegate>();
            youBtnClickList.Add(new EventDelegate(OnClick_RightBtn));
            _mRightBtn.AttachButtonAnimation(youBtnClickList);

            // Each tab carries its quality as UIContext data, from Tab1 as LanSe to Tab5 as
            // ZuanShi, and OnClickTab and SetTabRight read it back.
            for (int i = 0; i < TabsCount; i++)
            {
                GameObject tabObj = _mTabOjbs[i].gameObject;
                UIContext.Attach(tabObj, (PinZhiEnum) (i + 1));
                UIEventListener tab = UIEventListener.Get(tabObj);
                tab.onClick += OnClickTab;
            }
            // Combine results arrive through OnSPieceMake; RemoveDelegate has to unsubscribe both
            // events when the view is destroyed.
            EquipmentMgr.Instance.OnSPieceMake += OnHeChengSuiPian;
            RoleEvent.SuiPianChanged += OnSuiPianChanged;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Clears the grid and the embedded detail panel, so ShowCurSelectZhuangBei creates a fresh
        /// EquipInfoPanel afterwards.
        /// </summary>
        private void DestroyGridObjComponents()
        {
            _mGridTrans.localPosition = _mGridLocalPos;
            DestroyAllChildren(_mGridTrans.gameObject);
            if (ViewManager.GetInstance().IsShow<EquipInfoPanel>())
            {
                ViewManager.GetInstance().Destroy<EquipInfoPanel>();
            }
        }

        /// <summary>
        /// Full rebuild, used on open, on a tab change and after a successful combine, because
        /// every item's frame, count and colour depend on the tab and the owned pieces.
        /// </summary>
        private void ShowLeftItems(int selectIndex)
        {
            DestroyGridObjComponents();
            ShowZhuangBei(selectIndex);
            ShowCurSelectZhuangBei();
        }

        private void ShowZhuangBei(int selectIndex)
        {
            Vector2 panelSize = new Vector2(_mItemsUiPanel.finalClipRegion.z, _mItemsUiPanel.finalClipRegion.w);
            Vector2 gridCellSize = new Vector2(_mGrid.cellWidth, _mGrid.cellHeight);
            // Puts the first cell in the top-left corner of the clip region: a 600x400 region with
            // 100x120 cells gives (-250, 140).
            _mGridTrans.localPosition = new Vector3(-panelSize.x/2 + gridCellSize.x/2, panelSize.y/2 - gridCellSize.y/2,
                                                    0);

            for (int i = 0; i < _mEquipPieceCfgs.Count; i++)
            {
                GameObject zhuangBei = NGUITools.AddChild(_mGridTrans.gameObject, _mItemPrefab);
                _mGrid.Reposition();
                ZhuanShuWuQiItem zhuangBei2 = zhuangBei.AddComponentIfNotExist<ZhuanShuWuQiItem>();
                zhuangBei2.Init(_mPinZhiEnum, _mEquipPieceCfgs[i].CfgId);
                // The collider is sized to one cell so the whole cell receives clicks for
                // OnClickZhuangBei.
                BoxCollider cubanBox = zhuangBei.AddComponentIfNotExist<BoxCollider>();
                cubanBox.size = new Vector3(gridCellSize.x, gridCellSize.y, 1);
                UIEventListener listener = UIEventListener.Get(zhuangBei);
                listener.onClick = OnClickZhuangBei;
                // The item index is stored on the object, and OnClickZhuangBei reads it back to
                // select the entry.
                UIContext.Attach(zhuangBei, i);

                // Lets drags that start on an item scroll the list panel.
                UIDragScrollView drag = zhuangBei.AddComponentIfNotExist<UIDragScrollView>();
                drag.scrollView = _mItemsUiPanel.GetComponent<UIScrollView>();

            }
            // The detail data is the equipment that this entry combines into for the current tab.
            _mCurEquipInfo = new Equipment(_mEquipPieceCfgs[selectIndex].Consumptions[(int) _mPinZhiEnum - 1].EquipId,
                                           selectIndex + 1);
            // GetChild(selectIndex) finds the right item because the items are added in config
            // order.
            _mGrid.GetChild(selectIndex).GetComponent<ZhuanShuWuQiItem>().SetSelect(true);
            SetHeChengBtnRight();
        }

        private void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Closes the embedded detail panel through ViewManager before this view goes, then
            // makes ZhanYiPanel visible again.
            if (ViewManager.Ins.IsShow<EquipInfoPanel>())
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
            ViewManager.Ins.Destroy<ZhuanShuWuQiHeCheng>();
            ViewManager.GetInstance().GetView<ZhanYiPanel>().SetVisible(true);
        }

        // 合成专属武器碎片
        private void OnClick_HeCheng()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            // The same check that SetHeChengBtnRight uses to grey the button; when pieces are
            // short, only an alert is shown.
            if (!EquipmentMgr.Instance.CheckSuiPianIsEnough(_mEquipPieceCfgs[_mSelectIndex].CfgId, (int) _mPinZhiEnum))
            {
                AlertBox.Show(Utils.GetString(StringsConst.WU_QI_SUI_PIAN_HE_CHENG_NOT_ENOUGH), 54, 54, 54, 255);
                return;
            }

            HeChengNameCost pairNameCost = GetPairNameCost(_mEquipPieceCfgs[_mSelectIndex].CfgId);
            string heChengColorStr = PublicFunExt.GetPinZhiColorStr(pairNameCost.PinZhi);
            string costColorStr = Utils.GetString(StringsConst.COLOUR_GREEN);
            // Fills the localized template with the coloured target name, the plain name and the
            // green cost; [-] closes each NGUI colour tag, and each backslash-n sequence becomes a
            // real line break.
            string tipsStr = Utils.GetString(StringsConst.WU_QI_SUI_PIAN_HE_CHENG, heChengColorStr + pairNameCost.HeChengName + "[-]", pairNameCost.HeChengName, costColorStr + pairNameCost.HeChengCost + "[-]").Replace("\\n", "\n");
            // Each line becomes its own row in the message box.
            string[] clipStrs = tipsStr.Split('\n');

            MessageBoxContext boxContext = new MessageBoxContext();
            boxContext.IsHaveBiaoTi = true;
            boxContext.BiaoTiAtlas = "GongYongZiYuan";
            boxContext.BiaoTiSprite = "HeChengQueRen";
            boxContext.IsShowWuPin = false;
            boxContext.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
            for (int i = 0; i < clipStrs.Length; i++)
            {
                var boxContent = new MessageBoxContext.MessageBoxContent();
                boxContent.TextStr = clipStrs[i];
                boxContext.MessageBoxContentList.Add(boxContent);
            }

            // OnHeChengConfirm runs only when the player confirms.
            MessageBox.Show(boxContext, OnHeChengConfirm);
        }

        private void OnHeChengConfirm()
        {
            // Sends the selected entry's id and the target equipment id for the current tab; the
            // answer comes later through OnSPieceMake into OnHeChengSuiPian.
            EquipPieceCfg equipPieceCfg = CfgGenericity<EquipPieceCfg>.Get(_mEquipPieceCfgs[_mSelectIndex].CfgId);
            int heChengPinZhi = equipPieceCfg.Consumptions[(int) _mPinZhiEnum - 1].EquipId;
            Singleton<EquipmentMgr>.Instance.ZhuangBeiHeCheng(equipPieceCfg.CfgId, heChengPinZhi);
        }

        /// <summary>
        /// Collects what the confirmation text needs for the current tab: the pieces required, from
        /// the entry's Consumptions, and the name and quality, from the EquipmentCfg of the
        /// resulting equipment.
        /// </summary>
        private HeChengNameCost GetPairNameCost(int cfgId)
        {
            var heChengNameCost = new HeChengNameCost();

            EquipPieceCfg equipPieceCfg = CfgGenericity<EquipPieceCfg>.Get(cfgId);
            PieceConsumption pieceConsumption = equipPieceCfg.Consumptions[(int) _mPinZhiEnum - 1];

            heChengNameCost.HeChengCost = pieceConsumption.NeedNum;

            var equipmentCfg = CfgGenericity<EquipmentCfg>.Get(pieceConsumption.EquipId);
            heChengNameCost.HeChengName = equipmentCfg.Name;
            heChengNameCost.PinZhi = equipmentCfg.Quality;

            return heChengNameCost;
        }

        private class HeChengNameCost
        {
            public string HeChengName;
            public int HeChengCost;
            public int PinZhi;
        }

        /// <summary>
        /// The shared selection path for item clicks and the arrow buttons. It unhighlights the old
        /// item, takes the index attached to the clicked object, rebuilds the detail data, then
        /// refreshes the arrows, detail panel, highlight and combine button in that order.
        /// </summary>
        private void OnClickZhuangBei(GameObject clickObj)
        {
            _mGrid.GetChild(_mSelectIndex).GetComponent<ZhuanShuWuQiItem>().SetSelect(false);

            _mSelectIndex = UIContext.Get<int>(clickObj);
            _mSelectIndex = Mathf.Clamp(_mSelectIndex, _mSelectIndexMin, _mSelectIndexMax);
            _mCurEquipInfo = new Equipment(_mEquipPieceCfgs[_mSelectIndex].Consumptions[(int) _mPinZhiEnum - 1].EquipId,
                                           _mSelectIndex + 1);

            ShowLeftRightBtn();
            ShowCurSelectZhuangBei();
            _mGrid.GetChild(_mSelectIndex).GetComponent<ZhuanShuWuQiItem>().SetSelect(true);
            SetHeChengBtnRight();
        }

        /// <summary>
        /// The button is enabled by default, then disabled and greyed when the owned pieces of the
        /// selected entry are short for the current tab.
        /// </summary>
        private void SetHeChengBtnRight()
        {
            UIButton heChengBtn = _mHeChengObj.GetComponent<UIButton>();
            heChengBtn.isEnabled = true;
            heChengBtn.SetState(UIButtonColor.State.Normal, true);
            if (!EquipmentMgr.Instance.CheckSuiPianIsEnough(_mEquipPieceCfgs[_mSelectIndex].CfgId, (int) _mPinZhiEnum))
            {
                heChengBtn.isEnabled = false;
                heChengBtn.SetState(UIButtonColor.State.Disabled, true);
            }
        }

        /// <summary>
        /// Moves back one entry, staying at 0 when already first, then passes the grid child at
        /// that index to OnClickZhuangBei, which reads the same index from its context.
        /// </summary>
        private void OnClick_LeftBtn()
        {
            _mGrid.GetChild(_mSelectIndex).GetComponent<ZhuanShuWuQiItem>().SetSelect(false);
            _mSelectIndex--;
            _mSelectIndex = Mathf.Clamp(_mSelectIndex, _mSelectIndexMin, _mSelectIndexMax);
            ShowLeftRightBtn();
            GameObject selectObj = _mGridTrans.transform.GetChild(_mSelectIndex).gameObject;

            OnClickZhuangBei(selectObj);

            // Scrolls the list only when the move crossed into the previous row.
            AdjustScrollViewPosRight(false);
        }

        /// <summary>
        /// Mirrors OnClick_LeftBtn in the other direction, clamped at the last entry, and scrolls
        /// when the move crossed into the next row.
        /// </summary>
        private void OnClick_RightBtn()
        {
            _mGrid.GetChild(_mSelectIndex).GetComponent<ZhuanShuWuQiItem>().SetSelect(false);
            _mSelectIndex++;
            _mSelectIndex = Mathf.Clamp(_mSelectIndex, _mSelectIndexMin, _mSelectIndexMax);
            ShowLeftRightBtn();
            GameObject selectObj = _mGridTrans.transform.GetChild(_mSelectIndex).gameObject;

            OnClickZhuangBei(selectObj);

            AdjustScrollViewPosRight(true);
        }

        private void OnClick_Tips()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowModalView<HeChengTips>(LAYER_ALERT);
        }

        // 调整ScrollView位置
        private void AdjustScrollViewPosRight(bool moveRight)
        {
            float x = 0;
            int maxPerLine = _mGrid.maxPerLine;
            //一共几行
            int s = (_mEquipPieceCfgs.Count/maxPerLine) + 1;
            //当前选择的知道第几排
            int current = _mSelectIndex/maxPerLine + 1;
            // Moving right, the list scrolls only when the new item starts a row: with 10 entries
            // and 4 per line, s is 3, and stepping to index 4 gives zuoIndex 3, 3 % 4 == 3,
            // current 2, and a vertical drag amount of 2/3 - 0.02, about 0.647.
            if (moveRight)
            {
                int zuoIndex = _mSelectIndex - 1;
                int zuoTest = zuoIndex%maxPerLine;
                if (zuoTest == maxPerLine - 1)
                {
                    x = current/((float) s) - 0.02f*(s - current);
                    _mItemsScrollView.SetDragAmount(0, x, false);
                }
            }
            else
            {
                // Moving left, the list scrolls only when the new item ends a row: stepping to
                // index 3 gives youIndex 4, 4 % 4 == 0, current 1, and a drag amount of 0.
                int youIndex = _mSelectIndex + 1;
                int youTest = youIndex%maxPerLine;
                if (youTest == 0)
                {
                    x = (current - 1)/((float) s);
                    _mItemsScrollView.SetDragAmount(0, x, false);
                }
            }
        }


        // 3 显示选中武器
        private void ShowCurSelectZhuangBei()
        {
            // The detail panel is created and embedded only once: it is moved under this view at
            // (3, 2, 0) and its Close child is hidden, so it has no close button of its own.
            if (!ViewManager.Ins.IsShow<EquipInfoPanel>())
            {
                EquipInfoFromInfo context = new EquipInfoFromInfo();
                context.WhichPanel = EquipInfoFrom.EquipBag;
                context.EquipInfo = _mCurEquipInfo;
                ViewManager.Ins.ShowView<EquipInfoPanel>(-1, context, false);
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.parent = gameObject.transform;
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.localPosition = new Vector3(3, 2, 0);
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.Find("Close").gameObject.SetActive(
                    false);
            }
            // Runs on every call, so the panel shows the current _mCurEquipInfo.
            ViewManager.Ins.GetView<EquipInfoPanel>().InitShow(_mCurEquipInfo);
        }

        protected override void onDestroy()
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);
            RemoveDelegate();
        }

        /// <summary>
        /// Undoes the handlers added in AddDelegate; without it, the manager events would keep
        /// calling this destroyed view.
        /// </summary>
        private void RemoveDelegate()
        {
            for (int i = 0; i < TabsCount; i++)
            {
                UIEventListener tab = UIEventListener.Get(_mTabOjbs[i].gameObject);
                tab.onClick -= OnClickTab;
            }
            EquipmentMgr.Instance.OnSPieceMake -= OnHeChengSuiPian;
            RoleEvent.SuiPianChanged -= OnSuiPianChanged;
        }

        private void OnClickTab(GameObject clickObj)
        {
            PinZhiEnum pinZhi = UIContext.Get<PinZhiEnum>(clickObj);
            // Clicking the active tab does nothing and skips a rebuild.
            if (_mPinZhiEnum == pinZhi)
            {
                return;
            }
            _mPinZhiEnum = pinZhi;
            SetTabRight();

            // The selected index is kept across tabs, so the same entry stays selected under the
            // new quality.
            _mSelectIndex = Mathf.Clamp(_mSelectIndex, _mSelectIndexMin, _mSelectIndexMax);
            ShowLeftRightBtn();
            ShowLeftItems(_mSelectIndex);
        }

        private void SetTabRight()
        {
            foreach (GameObject tabObj in _mTabOjbs)
            {
                // Only the tab whose attached quality matches shows its Select child; all the
                // others show NotSelect.
                if (UIContext.Get<PinZhiEnum>(tabObj) == _mPinZhiEnum)
                {
                    tabObj.transform.Find("Select").gameObject.SetActive(true);
                    tabObj.transform.Find("NotSelect").gameObject.SetActive(false);
                }
                else
                {
                    tabObj.transform.Find("Select").gameObject.SetActive(false);
                    tabObj.transform.Find("NotSelect").gameObject.SetActive(true);
                }
            }
        }

        private void OnSuiPianChanged(int cfgId, int value)
        {
        }


        // 合成后响应
        private void OnHeChengSuiPian(SPieceMake msg)
        {
            if (msg.IsSuccess)
            {
                // Rebuilds the grid so the counts, colours and combine button reflect the spent
                // pieces.
                ShowLeftItems(_mSelectIndex);
                // The reward box gets the config id of the new equipment, looked up by the
                // equipment id in the reply.
                HeChengHuoDeKuang.Show(new SuiPianHeChengContext {CfgId = Singleton<EquipmentMgr>.Instance[msg.EquipId].CfgId});
                // Records the combine under the entry's id and the quality tab.
                Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().ZhuanShuWuQiHeChengStatistics(_mEquipPieceCfgs[_mSelectIndex].CfgId, (int)_mPinZhiEnum);
                
            }
            else
            {
                string tipsStr = Utils.GetString(StringsConst.WU_QI_SUI_PIAN_HE_CHENG_FAIL);
                AlertBox.Show(tipsStr, 54, 54, 54, 255);
            }
        }
    }
}
