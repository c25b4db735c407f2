/*
 * Runs a shop view where the player spends the HuiZhang balance held by RoleMgr.Instance on heroes
 * or equipment listed in HuiZhangShopCfg. Awake caches scene objects, onInit wires click handlers
 * and event subscriptions and creates the three config lists, and onShow sorts every config into
 * those lists by Type, then builds the left grid with row 0 selected. Selecting a row builds a
 * HeroInfo or Equipment from the row's GoodsCfgId and fills either the four-tab hero panel or an
 * embedded EquipInfoPanel. Exchange checks the balance, asks for confirmation, then calls
 * ShopMgr.HuiZhangExchange, and the reply comes back through OnHuiZhangPurchase. The handlers
 * share _mHuiZhangExchangeType, _mSelectIndex, _mSelectCfgId and the current hero or equipment
 * object.
 */
namespace Assets.Scripts.JJC
{
    using Assets.Scripts.Audio;
    using Assets.Scripts.Battle;
    using Assets.Scripts.Equipment;
    using Assets.Scripts.MsgAlert;
    using Assets.Scripts.Public;
    using Assets.Scripts.Resource;
    using Assets.Scripts.Role;
    using Assets.Scripts.Shop;
    using Assets.Scripts.Statistics;
    using Assets.Scripts.UI;
    using cfg;
    using GameServer.Proto.Commom;
    using GameServer.Proto.Protocol.JJC;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class HuiZhangShangDian : View
    {
        /// <summary>
        /// Hero sub-tab shown on the right, from 1 to 4, matching the cases in ShowWhichItem; it
        /// survives row changes, so picking another hero reopens the same sub-tab.
        /// </summary>
        private int _mCurItemNum = 1;
        private GameObject _mItemPrefab;
        private Transform _mModel3DTrans;
        private HeroModel3DCam _mModel3DCamScript;
        private GameObject _mHeroRightPanel;
        private GameObject _mOtherPanel;
        private UILabel _mHeroNameLabel;
        /// <summary>
        /// Count of hero sub-tabs under HeroRightPanel (Tab1..Tab4 with Content1..Content4); the
        /// loops use the literal 4.
        /// </summary>
        private const int MTabsCount = 4;
        private UILabel _mLevelLabel;
        private UILabel _mBingZhongLabel;
        private UILabel _mZhanLiLabel;
        private UILabel _mTongShuaiLabel;
        private UILabel _mWuLiLabel;
        private UILabel _mZhiLiLabel;
        private UILabel _mGongJiLabel;
        private UILabel _mFangYuLabel;
        private UILabel _mBingLiLabel;
        private UIPanel _mItemsUiPanel;
        private Transform _mGridTrans;
        private UIGrid _mGrid;
        private Vector3 _mGridLocalPos;
        private Transform _mTabSelectTrans;
        /// <summary>
        /// Local offset of the sub-tab highlight, reapplied each time the highlight is reparented
        /// under another sub-tab.
        /// </summary>
        private readonly Vector3 _mSelectTabInitLocalPos = new Vector3(-6.699997f, -6.39994f, 0f);
        private GameObject[] _mHeroTabOjbs;
        private GameObject[] _mTabContentObjs;
        private UILabel _mJueZhaoNameLabel;
        private UILabel _mJueZhaoDescLabel;
        private GameObject _mJueZhaoDetailsObj;
        private UILabel _mCostShiQiLabel;
        /// <summary>
        /// Count of TeXing slots; AddDelegate, RemoveDelegate, GetTeXingObjs and ShowSpeciality all
        /// use 9.
        /// </summary>
        private const int MTeXingMaxNum = 9;
        private GameObject[] _mTeXingObjs;
        private UILabel _mJieShaoLabel;
        private Transform _mSelectBkTrans;
        private Vector3 _mSelectBkInitLocalPos = new Vector3(-0.85f, -13.72f, 0f);
        private HeroInfo _mCurHeroInfo;
        private Assets.Scripts.Equipment.Equipment _mCurEquipInfo;
        /// <summary>
        /// CfgId of the selected HuiZhangShopCfg; set to -1 in onShow until ShowItems(0) picks row
        /// 0, and it is what OnExchangeConfirm sends.
        /// </summary>
        private int _mSelectCfgId;
        /// <summary>
        /// Index of the selected row, valid both for the grid children and for the current tab's
        /// config list, since both are built in the same order.
        /// </summary>
        private int _mSelectIndex;
        private GameObject _mCloseObj;
        private GameObject _mExchangeObj;
        private GameObject _mHuiZhangCost;
        /// <summary>
        /// Goods type of the active shop tab; onInit starts it at WUJIANG and every selection,
        /// exchange and statistics call reads it.
        /// </summary>
        private HuiZhangGoodsType _mHuiZhangExchangeType;
        private Transform _mCurPanelTrans;
        private UILabel _mHuiZhangNumLabel;
        /// <summary>
        /// Count of shop tabs along the top (Tabs/Tab1..Tab3).
        /// </summary>
        private const int TabsCount = 3;
        /// <summary>
        /// Per-type config lists created in onInit, filled by GetHuiZhangShopCfgs and cleared in
        /// onDestroy; list order is the grid order.
        /// </summary>
        private List<HuiZhangShopCfg> _mHuiZhangShopCfgsWuJiang;
        private List<HuiZhangShopCfg> _mHuiZhangShopCfgsZhuangBei;
        private List<HuiZhangShopCfg> _mHuiZhangShopCfgsQiTa;
        private GameObject[] _mTabOjbs;

        /// <summary>
        /// Must run after FindObjs, because it reads the slot and tab arrays filled there;
        /// RemoveDelegate detaches the same listener handlers and events.
        /// </summary>
        private void AddDelegate()
        {
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(new EventDelegate.Callback(this.OnClick_Close)));
            this._mCloseObj.AttachButtonAnimation(list);
            List<EventDelegate> list2 = new List<EventDelegate>();
            list2.Add(new EventDelegate(new EventDelegate.Callback(this.OnClick_Exchange)));
            this._mExchangeObj.AttachButtonAnimation(list2);
            List<EventDelegate> list3 = new List<EventDelegate>();
            list3.Add(new EventDelegate(new EventDelegate.Callback(this.OnClick_JueZhaoDetails)));
            this._mJueZhaoDetailsObj.AttachButtonAnimation(list3);
            // Each TeXing slot carries its 0-based index as context.
            for (int num = 0; num < 9; num++)
            {
                GameObject gameObject = this._mTeXingObjs[num].gameObject;
                UIContext.Attach(gameObject, num);
                UIEventListener listener = UIEventListener.Get(gameObject);
                listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(this.OnClick_TeXingItem));
            }
            for (int i = 0; i < 4; i++)
            {
                GameObject go = this._mHeroTabOjbs[i].gameObject;
                // Hero sub-tabs carry 1-based numbers, so Tab1 maps to case 1 (attributes) in
                // ShowWhichItem.
                UIContext.Attach(go, i + 1);
                UIEventListener listener2 = UIEventListener.Get(go);
                listener2.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener2.onClick, new UIEventListener.VoidDelegate(this.OnClick_RightTab));
            }
            for (int j = 0; j < 3; j++)
            {
                GameObject obj3 = this._mTabOjbs[j].gameObject;
                // Shop tab j carries the HuiZhangGoodsType whose numeric value is j + 1;
                // OnClickTab reads it back and SetTabRight compares it with the active type.
                UIContext.Attach(obj3, (HuiZhangGoodsType) (j + 1));
                UIEventListener listener3 = UIEventListener.Get(obj3);
                listener3.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener3.onClick, new UIEventListener.VoidDelegate(this.OnClickTab));
            }
            // Purchase replies and HuiZhang balance changes arrive through these two events for as
            // long as the view is subscribed.
            ShopMgr.Instance.OnSHuiZhangPurchase += new Action<SHuiZhangPurchase>(this.OnHuiZhangPurchase);
            RoleEvent.HuiZhangChanged += new Utils.IntDelegate(this.OnHuiZhangChanged);
        }

        protected override void Awake()
        {
            base.Awake();
            // The transform is cached before FindObjs, since every lookup there is a path relative
            // to it.
            this._mCurPanelTrans = base.transform;
            this.FindObjs();
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Empties the grid so a tab's rows can be rebuilt from scratch: restores the grid position
        /// saved in FindObjs, destroys every row, hides both right-side panels and destroys any
        /// EquipInfoPanel that ShowCurSelectZhuangBei parented under this view.
        /// </summary>
        private void DestroyGridObjComponents()
        {
            this._mGridTrans.localPosition = this._mGridLocalPos;
            View.DestroyAllChildren(this._mGridTrans.gameObject);
            this._mHeroRightPanel.SetActive(false);
            if (ViewManager.GetInstance().IsShow<EquipInfoPanel>())
            {
                ViewManager.GetInstance().Destroy<EquipInfoPanel>();
            }
            this._mOtherPanel.SetActive(false);
        }

        /// <summary>
        /// Resolves every child by a fixed path; if a path is renamed, Find returns null and the
        /// following GetComponent or gameObject access throws.
        /// </summary>
        private void FindObjs()
        {
            this._mItemPrefab = Resources.Load("UI/HuiZhangExchangeItem") as GameObject;
            this._mItemsUiPanel = this._mCurPanelTrans.Find("LeftPanel").GetComponent<UIPanel>();
            this._mGridTrans = this._mItemsUiPanel.transform.Find("Grid");
            this._mGrid = this._mGridTrans.GetComponent<UIGrid>();
            // Saved so DestroyGridObjComponents can put the grid back before ShowItems repositions
            // it.
            this._mGridLocalPos = this._mGridTrans.localPosition;
            this._mHeroRightPanel = this._mCurPanelTrans.Find("HeroRightPanel").gameObject;
            this._mHeroNameLabel = this._mCurPanelTrans.Find("HeroRightPanel/HeroName").GetComponent<UILabel>();
            this._mLevelLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_DengJi").GetComponent<UILabel>();
            this._mBingZhongLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_BingZhong").GetComponent<UILabel>();
            this._mZhanLiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_ZhanDouLi").GetComponent<UILabel>();
            this._mTongShuaiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_TongShuai").GetComponent<UILabel>();
            this._mWuLiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_WuLi").GetComponent<UILabel>();
            this._mZhiLiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_ZhiLi").GetComponent<UILabel>();
            this._mGongJiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_GongJi").GetComponent<UILabel>();
            this._mFangYuLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_FangYu").GetComponent<UILabel>();
            this._mBingLiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content1/txt_BingLi").GetComponent<UILabel>();
            this._mTabSelectTrans = this._mCurPanelTrans.Find("HeroRightPanel/Select");
            this._mJueZhaoNameLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content2/Name").GetComponent<UILabel>();
            this._mJueZhaoDescLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content2/Text").GetComponent<UILabel>();
            this._mJueZhaoDetailsObj = this._mCurPanelTrans.FindChild("HeroRightPanel/Content2/Details").gameObject;
            this._mCostShiQiLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content2/CostShiQiValue").GetComponent<UILabel>();
            this._mJieShaoLabel = this._mCurPanelTrans.Find("HeroRightPanel/Content4/Text").GetComponent<UILabel>();
            // OtherPanel is created as a new empty scene object rather than found under this view.
            this._mOtherPanel = new GameObject("OtherPanel");
            this._mCloseObj = this._mCurPanelTrans.Find("GuanBiAnNiu").gameObject;
            this._mExchangeObj = this._mCurPanelTrans.Find("DuiHuanAnNiu").gameObject;
            this._mHuiZhangCost = this._mCurPanelTrans.Find("DuiHuanAnNiu/Animation/UILabel").gameObject;
            this._mHuiZhangNumLabel = this._mCurPanelTrans.Find("HuiZhangDi/Txt_BaiFenBi").GetComponent<UILabel>();
            this.GetTabObjs();
            this.GetHeroTabObjs();
            this.GetTeXingObjs();
            this._mModel3DTrans = this._mCurPanelTrans.Find("HeroRightPanel/Model3D");
            this._mModel3DCamScript = this._mModel3DTrans.GetComponent<HeroModel3DCam>();
        }

        /// <summary>
        /// Tab(i+1) and Content(i+1) are stored at the same index i, so ShowHeroAttribute and the
        /// other Show methods can toggle a content page and move the highlight to its tab with one
        /// index.
        /// </summary>
        private void GetHeroTabObjs()
        {
            this._mHeroTabOjbs = new GameObject[4];
            this._mTabContentObjs = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                string str = "Tab" + (i + 1);
                Transform transform = this._mCurPanelTrans.FindChild("HeroRightPanel");
                this._mHeroTabOjbs[i] = transform.FindChild(str).gameObject;
                string str2 = "Content" + (i + 1);
                this._mTabContentObjs[i] = transform.FindChild(str2).gameObject;
            }
        }

        private void GetTabObjs()
        {
            this._mTabOjbs = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                string str = "Tabs/Tab" + (i + 1);
                this._mTabOjbs[i] = this._mCurPanelTrans.FindChild(str).gameObject;
            }
            // The third shop tab (attached value 3) is hidden, leaving only the first two tabs
            // clickable.
            this._mTabOjbs[2].SetActive(false);
        }

        /// <summary>
        /// Slots are looked up by name TeXing1, TeXing2 and so on, for as many slots as Content3
        /// has children, so slot n is the child with that name rather than the n-th child by order.
        /// </summary>
        private void GetTeXingObjs()
        {
            this._mTeXingObjs = new GameObject[9];
            Transform transform = this._mCurPanelTrans.FindChild("HeroRightPanel/Content3");
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                string str = "TeXing" + (i + 1);
                this._mTeXingObjs[i] = transform.FindChild(str).gameObject;
            }
        }

        /// <summary>
        /// Clears before refilling, so a second call does not duplicate rows; configs keep their
        /// AllList order, and any config with an unknown Type is logged and left out of all three
        /// lists.
        /// </summary>
        private void GetHuiZhangShopCfgs()
        {
            this._mHuiZhangShopCfgsWuJiang.Clear();
            this._mHuiZhangShopCfgsZhuangBei.Clear();
            this._mHuiZhangShopCfgsQiTa.Clear();
            List<HuiZhangShopCfg> allList = CfgGenericity<HuiZhangShopCfg>.AllList;
            foreach (HuiZhangShopCfg cfg in allList)
            {
                switch (cfg.Type)
                {
                    case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_WUJIANG:
                        this._mHuiZhangShopCfgsWuJiang.Add(cfg);
                        break;

                    case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_ZHUANGBEI:
                        this._mHuiZhangShopCfgsZhuangBei.Add(cfg);
                        break;

                    case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_QITA:
                        this._mHuiZhangShopCfgsQiTa.Add(cfg);
                        break;

                    default:
                        GameDebug.LogError("--->HuiZhangShangDian.GetHuiZhangShopCfgs.huiZhangShopCfg.Type ERROR! Type: " + cfg.Type);
                        break;
                }
            }
        }

        protected override void onDestroy()
        {
            this._mHuiZhangShopCfgsWuJiang.Clear();
            this._mHuiZhangShopCfgsZhuangBei.Clear();
            this._mHuiZhangShopCfgsQiTa.Clear();
            this.RemoveDelegate();
        }

        /// <summary>
        /// The lists are created here, so onShow's PrepareData and ShowItems depend on onInit
        /// having run first.
        /// </summary>
        protected override void onInit()
        {
            this.AddDelegate();
            this._mCurItemNum = 1;
            this._mHuiZhangExchangeType = HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_WUJIANG;
            this._mHuiZhangShopCfgsWuJiang = new List<HuiZhangShopCfg>();
            this._mHuiZhangShopCfgsZhuangBei = new List<HuiZhangShopCfg>();
            this._mHuiZhangShopCfgsQiTa = new List<HuiZhangShopCfg>();
        }

        /// <summary>
        /// Clears the JjcMgr RefreshOpps flag, destroys the object tagged Hero3DCam if one exists,
        /// closes this view and any EquipInfoPanel, and shows TelvarelJiChangPanel.
        /// </summary>
        private void OnClick_Close()
        {
            AudioMgr.Instance.PlayClickButton();
            JjcMgr.Instance.RefreshOpps = false;
            GameObject gameObject = GameObject.FindGameObjectWithTag("Hero3DCam");
            if (gameObject != null)
            {
                Main.DestroyImmediate1(gameObject, false);
            }
            ViewManager.Ins.Destroy<HuiZhangShangDian>();
            ViewManager.Ins.Destroy<EquipInfoPanel>();
            ViewManager.GetInstance().ShowView<TelvarelJiChangPanel>(-1, null, false);
        }

        /// <summary>
        /// Reads the cost from the selected config; with too little HuiZhang only an alert is shown
        /// and nothing is sent.
        /// </summary>
        private void OnClick_Exchange()
        {
            AudioMgr.Instance.PlayClickButton();
            HuiZhangShopCfg cfg = CfgGenericity<HuiZhangShopCfg>.Get(this._mSelectCfgId);
            if (RoleMgr.Instance.HuiZhang < cfg.Cost)
            {
                AlertBox.Show(Utils.GetString(StringsConst.JJC_HUI_ZHANG_DUI_HUAN_NOT_ENOUGH, new object[0]), 0x36, 0x36, 0x36, 0xff);
            }
            else
            {
                ExchangeNameCost pairNameCost = this.GetPairNameCost(this._mSelectCfgId);
                string pinZhiColorStr = PublicFunExt.GetPinZhiColorStr(pairNameCost.PinZhi);
                string str2 = Utils.GetString(StringsConst.COLOUR_GREEN, new object[0]);
                // The template gets the name in its quality colour and the cost in green, each
                // closed with the NGUI colour end tag "[-]"; the literal backslash-n in the string
                // is turned into real newlines so it can be split.
                string str3 = Utils.GetString(StringsConst.JJC_HUI_ZHANG_DUI_HUAN, new object[] { pinZhiColorStr + pairNameCost.ExchangeName + "[-]", str2 + pairNameCost.ExchangeCost + "[-]" }).Replace(@"\n", "\n");
                string[] strArray = str3.Split(new char[] { '\n' });
                MessageBoxContext context = new MessageBoxContext {
                    IsHaveBiaoTi = true,
                    BiaoTiAtlas = "GongYongZiYuan",
                    BiaoTiSprite = "DuiHuanQueRen",
                    IsShowWuPin = false,
                    MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>()
                };
                // Each line of the text becomes one content entry in the message box.
                for (int i = 0; i < strArray.Length; i++)
                {
                    MessageBoxContext.MessageBoxContent item = new MessageBoxContext.MessageBoxContent {
                        TextStr = strArray[i]
                    };
                    context.MessageBoxContentList.Add(item);
                }
                // Entry 1 is rewritten to show the currency icon (HuiBi sprite 12) beside the
                // green cost, so the template must produce at least two lines or this index
                // throws.
                context.MessageBoxContentList[1].Atlas = Utils.GetString(StringsConst.HUO_BI, new object[0]);
                context.MessageBoxContentList[1].Sprite = RoleMgr.Instance.GetHuoBiSprite(12);
                context.MessageBoxContentList[1].TextStr = str2 + pairNameCost.ExchangeCost + "[-]";
                // Nothing is sent until the player confirms; OnExchangeConfirm then sends
                // _mSelectCfgId.
                MessageBox.Show(context, new Utils.VoidDelegate(this.OnExchangeConfirm), null, null);
            }
        }

        private void OnClick_JueZhaoDetails()
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(-1, this._mCurHeroInfo, false);
        }

        private void OnClick_RightTab(GameObject clickObj)
        {
            // The number attached in AddDelegate (1 to 4) is stored so that ShowCurSelectHero
            // reopens the same sub-tab for the next hero.
            this._mCurItemNum = UIContext.Get<int>(clickObj);
            this.ShowWhichItem(this._mCurItemNum);
        }

        private void OnClick_TeXingItem(GameObject clickObj)
        {
            // Passes every skill after the first (the first is shown as the unique skill in
            // ShowUniqueSkill) to TeXingPanel with the current hero.
            TeXingFromInfo info = new TeXingFromInfo {
                FromHeroInfo = this._mCurHeroInfo,
                TeXingIdList = CardsCfg.Get(this._mCurHeroInfo.CfgId).Skills.Skip<int>(1).ToList<int>()
            };
            ViewManager.Ins.ShowView<TeXingPanel>(-1, info, false);
        }

        /// <summary>
        /// The previous row is deselected first, using the old _mSelectIndex, then the row index
        /// attached in ShowItems becomes the new selection.
        /// </summary>
        private void OnClickExchangeItem(GameObject go)
        {
            this._mGrid.GetChild(this._mSelectIndex).gameObject.GetComponent<HuiZhangExchangeItem>().SetSelect(false);
            this._mSelectIndex = UIContext.Get<int>(go);
            this._mGrid.GetChild(this._mSelectIndex).gameObject.GetComponent<HuiZhangExchangeItem>().SetSelect(true);
            switch (this._mHuiZhangExchangeType)
            {
                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_WUJIANG:
                    // The hero is built from the row's GoodsCfgId with selectIndex + 1 as its
                    // second argument; _mSelectCfgId takes the shop config id, not the goods id.
                    this._mCurHeroInfo = new HeroInfo(this._mHuiZhangShopCfgsWuJiang[this._mSelectIndex].GoodsCfgId, (long) (this._mSelectIndex + 1));
                    this._mSelectCfgId = this._mHuiZhangShopCfgsWuJiang[this._mSelectIndex].CfgId;
                    this.ShowCurSelectHero(this._mSelectIndex);
                    break;

                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_ZHUANGBEI:
                    this._mCurEquipInfo = new Assets.Scripts.Equipment.Equipment(this._mHuiZhangShopCfgsZhuangBei[this._mSelectIndex].GoodsCfgId, (long) (this._mSelectIndex + 1));
                    this._mSelectCfgId = this._mHuiZhangShopCfgsZhuangBei[this._mSelectIndex].CfgId;
                    this.ShowCurSelectZhuangBei(this._mSelectIndex);
                    break;
            }
        }

        /// <summary>
        /// Clicking the active tab does nothing; any other tab updates the tab highlight and
        /// rebuilds the grid with row 0 selected.
        /// </summary>
        private void OnClickTab(GameObject clickObj)
        {
            HuiZhangGoodsType type = UIContext.Get<HuiZhangGoodsType>(clickObj);
            if (this._mHuiZhangExchangeType != type)
            {
                this._mHuiZhangExchangeType = type;
                this.SetTabRight();
                this.ShowItems(0);
            }
        }

        private void OnExchangeConfirm()
        {
            ShopMgr.Instance.HuiZhangExchange(this._mSelectCfgId);
        }

        private void OnHuiZhangChanged(int value)
        {
            this._mHuiZhangNumLabel.text = value.ToString();
        }

        /// <summary>
        /// On success the config named in the reply gives the goods type and GoodsCfgId for the
        /// obtained-goods dialog; the statistics call uses the current tab and selection instead of
        /// the reply.
        /// </summary>
        private void OnHuiZhangPurchase(SHuiZhangPurchase msg)
        {
            if (msg.IsSuccess)
            {
                HuiZhangShopCfg cfg = CfgGenericity<HuiZhangShopCfg>.Get(msg.Id);
                JjcHuiZhangExchangeContext context = new JjcHuiZhangExchangeContext {
                    GoodsType = cfg.Type,
                    CfgId = cfg.GoodsCfgId
                };
                HuiZhangDuiHuanHuoDeKuang.Show(context);
                Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().HuiZhangTuiHuanStatistics(this._mHuiZhangExchangeType, this._mSelectCfgId);
            }
            else
            {
                string str = Utils.GetString(StringsConst.JJC_HUI_ZHANG_DUI_HUAN_FAIL, new object[0]);
                AlertBox.Show(str, 0x36, 0x36, 0x36, 0xff);
            }
        }

        /// <summary>
        /// Delegate.Remove drops a handler that equals the new delegate by target and method, so
        /// the fresh instances here do remove the ones added in AddDelegate; the three button
        /// handlers from AttachButtonAnimation are not detached here.
        /// </summary>
        private void RemoveDelegate()
        {
            for (int num = 0; num < 9; num++)
            {
                UIEventListener listener = UIEventListener.Get(this._mTeXingObjs[num].gameObject);
                listener.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(this.OnClick_TeXingItem));
            }
            for (int i = 0; i < 4; i++)
            {
                UIEventListener listener2 = UIEventListener.Get(this._mHeroTabOjbs[i].gameObject);
                listener2.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener2.onClick, new UIEventListener.VoidDelegate(this.OnClick_RightTab));
            }
            for (int j = 0; j < 3; j++)
            {
                UIEventListener listener3 = UIEventListener.Get(this._mTabOjbs[j].gameObject);
                listener3.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener3.onClick, new UIEventListener.VoidDelegate(this.OnClickTab));
            }
            ShopMgr.Instance.OnSHuiZhangPurchase -= new Action<SHuiZhangPurchase>(this.OnHuiZhangPurchase);
            RoleEvent.HuiZhangChanged -= new Utils.IntDelegate(this.OnHuiZhangChanged);
        }

        /// <summary>
        /// Waits until the end of the frame so the rows rebuilt this frame are laid out before the
        /// scroll view is dragged back to its start (0, 0).
        /// </summary>
        private IEnumerator ResetScrollViewCronroutine()
        {
            yield return new WaitForEndOfFrame();
            this._mItemsUiPanel.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            // Selection is reset to -1, and ShowItems(0) below sets it to row 0.
            this._mSelectIndex = -1;
            this._mSelectCfgId = -1;
            // The label starts from RoleMgr's current balance; OnHuiZhangChanged keeps it current
            // afterwards.
            this.ShowPlayerHuiZhangNum();
            this.SetTabRight();
            this.PrepareData();
            this.ShowItems(0);
            BoxCollider component = this._mExchangeObj.GetComponent<BoxCollider>();
            // The exchange button's collider depth grows by 3 here, on top of the 3 added by
            // SetTabRight above, so each onShow adds 6 and each tab switch adds 3 more.
            component.size = new Vector3(component.size.x, component.size.y, component.size.z + 3f);
        }

        /// <summary>
        /// Loads the 3D model, writes the name in its quality colour, reopens sub-tab _mCurItemNum
        /// and shows the row's cost on the exchange button.
        /// </summary>
        private void ShowCurSelectHero(int index)
        {
            this._mModel3DCamScript.ShowHero3DModel(this._mCurHeroInfo.Cfg);
            this.ShowHeroName(this._mCurHeroInfo.Name, this._mCurHeroInfo.Cfg.Quality);
            this.ShowWhichItem(this._mCurItemNum);
            View.SetLabelText(this._mHuiZhangCost, this._mHuiZhangShopCfgsWuJiang[index].Cost.ToString());
        }

        /// <summary>
        /// The first time, the EquipInfoPanel is opened in EquipBag mode, reparented under this
        /// view at (3, -32, 0) and has its Close button hidden; later calls only refresh it with
        /// InitShow.
        /// </summary>
        private void ShowCurSelectZhuangBei(int index)
        {
            if (!ViewManager.Ins.IsShow<EquipInfoPanel>())
            {
                EquipInfoFromInfo data = new EquipInfoFromInfo {
                    WhichPanel = EquipInfoFrom.EquipBag,
                    EquipInfo = this._mCurEquipInfo
                };
                ViewManager.Ins.ShowView<EquipInfoPanel>(-1, data, false);
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.parent = base.gameObject.transform;
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.localPosition = new Vector3(3f, -32f, 0f);
                ViewManager.Ins.GetView<EquipInfoPanel>().gameObject.transform.Find("Close").gameObject.SetActive(false);
            }
            ViewManager.Ins.GetView<EquipInfoPanel>().InitShow(this._mCurEquipInfo);
            View.SetLabelText(this._mHuiZhangCost, this._mHuiZhangShopCfgsZhuangBei[index].Cost.ToString());
        }

        /// <summary>
        /// Shows Content1, moves the highlight to Tab1 and fills the labels from the hero's level
        /// and its fighting power, attack, defence and troops values.
        /// </summary>
        private void ShowHeroAttribute(HeroInfo heroInfo)
        {
            this._mTabContentObjs[0].SetActive(true);
            this._mTabContentObjs[1].SetActive(false);
            this._mTabContentObjs[2].SetActive(false);
            this._mTabContentObjs[3].SetActive(false);
            this._mTabSelectTrans.parent = this._mHeroTabOjbs[0].transform;
            this._mTabSelectTrans.localPosition = this._mSelectTabInitLocalPos;
            this._mLevelLabel.text = heroInfo.Level.ToString();
            this._mBingZhongLabel.text = Common.GetBingZhongName();
            this._mZhanLiLabel.text = heroInfo.getValue(ArmyPropertyType.FIGHTINGPOWER).ToString();
            this._mTongShuaiLabel.text = "0";
            this._mWuLiLabel.text = "0";
            this._mZhiLiLabel.text = "0";
            this._mGongJiLabel.text = heroInfo.getValue(ArmyPropertyType.ATTACK_VALUE).ToString();
            this._mFangYuLabel.text = heroInfo.getValue(ArmyPropertyType.DEFENCE_VALUE).ToString();
            this._mBingLiLabel.text = heroInfo.getValue(ArmyPropertyType.TROOPS_NUM).ToString();
        }

        private void ShowHeroName(string heroName, int quality)
        {
            Common.ShowTextAsPinZhi(this._mHeroNameLabel, heroName, quality);
        }

        private void ShowIntroduction()
        {
            this._mTabContentObjs[0].SetActive(false);
            this._mTabContentObjs[1].SetActive(false);
            this._mTabContentObjs[2].SetActive(false);
            this._mTabContentObjs[3].SetActive(true);
            this._mTabSelectTrans.parent = this._mHeroTabOjbs[3].transform;
            this._mTabSelectTrans.localPosition = this._mSelectTabInitLocalPos;
            this._mJieShaoLabel.text = this._mCurHeroInfo.Cfg.Desc;
        }

        private void ShowItems(int selectIndex)
        {
            this.ShowLeftItems(selectIndex);
        }

        /// <summary>
        /// Places the grid so the first cell's centre sits in the top-left corner of the clip
        /// region: x = -width/2 + cellWidth/2, y = height/2 - cellHeight/2; with a 400x600 region
        /// and 100x120 cells that gives (-150, 240).
        /// </summary>
        private void ShowItems(List<HuiZhangShopCfg> cfgs)
        {
            Vector2 itemsPanelSize = new Vector2(this._mItemsUiPanel.finalClipRegion.z, this._mItemsUiPanel.finalClipRegion.w);
            Vector2 gridItemSize = new Vector2(this._mGrid.cellWidth, this._mGrid.cellHeight);
            this._mGridTrans.localPosition = new Vector3((-itemsPanelSize.x / 2f) + (gridItemSize.x / 2f), (itemsPanelSize.y / 2f) - (gridItemSize.y / 2f), 0f);
            for (int i = 0; i < cfgs.Count; i++)
            {
                GameObject go = NGUITools.AddChild(this._mGridTrans.gameObject, this._mItemPrefab);
                // Reposition runs after each added row so the grid lays out the rows added so far.
                this._mGrid.Reposition();
                HuiZhangExchangeItem item = View.AddComponentIfNotExist<HuiZhangExchangeItem>(go);
                item.Init(this._mHuiZhangExchangeType, cfgs[i].GoodsCfgId);
                BoxCollider collider = View.AddComponentIfNotExist<BoxCollider>(go);
                // The click collider is sized to one grid cell so taps land on the whole cell.
                collider.size = new Vector3(gridItemSize.x, gridItemSize.y, 1f);
                UIEventListener listener = UIEventListener.Get(go);
                // Plain assignment replaces any handler on the new row; the index attached next is
                // what OnClickExchangeItem reads back.
                listener.onClick = new UIEventListener.VoidDelegate(this.OnClickExchangeItem);
                UIContext.Attach(go, i);
                // Lets drags that start on a row move the list's scroll view.
                View.AddComponentIfNotExist<UIDragScrollView>(go).scrollView = this._mItemsUiPanel.GetComponent<UIScrollView>();
            }
        }

        /// <summary>
        /// Rebuilds the grid for the active tab and selects row selectIndex; for heroes and
        /// equipment the list is indexed directly, so an empty list or an index past its end
        /// throws.
        /// </summary>
        private void ShowLeftItems(int selectIndex)
        {
            this.DestroyGridObjComponents();
            switch (this._mHuiZhangExchangeType)
            {
                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_WUJIANG:
                    this._mHeroRightPanel.SetActive(true);
                    this.ShowItems(this._mHuiZhangShopCfgsWuJiang);
                    this._mCurHeroInfo = new HeroInfo(this._mHuiZhangShopCfgsWuJiang[selectIndex].GoodsCfgId, (long) (selectIndex + 1));
                    this._mSelectCfgId = this._mHuiZhangShopCfgsWuJiang[selectIndex].CfgId;
                    this.ShowCurSelectHero(selectIndex);
                    break;

                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_ZHUANGBEI:
                    this.ShowItems(this._mHuiZhangShopCfgsZhuangBei);
                    this._mCurEquipInfo = new Assets.Scripts.Equipment.Equipment(this._mHuiZhangShopCfgsZhuangBei[selectIndex].GoodsCfgId, (long) (selectIndex + 1));
                    this._mSelectCfgId = this._mHuiZhangShopCfgsZhuangBei[selectIndex].CfgId;
                    this.ShowCurSelectZhuangBei(selectIndex);
                    break;

                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_QITA:
                    this._mOtherPanel.SetActive(true);
                    this.ShowItems(this._mHuiZhangShopCfgsQiTa);
                    break;

                default:
                    GameDebug.LogError("--->HuiZhangShangDian.ShowLeftItems.HuiZhangExchangeType ERROR! HuiZhangExchangeType: " + this._mHuiZhangExchangeType);
                    break;
            }
            // The selection is stored after the switch and its grid row is highlighted, so the
            // next OnClickExchangeItem knows which row to deselect.
            this._mSelectIndex = selectIndex;
            this._mGrid.GetChild(this._mSelectIndex).GetComponent<HuiZhangExchangeItem>().SetSelect(true);
        }

        private void ShowPlayerHuiZhangNum()
        {
            this._mHuiZhangNumLabel.text = RoleMgr.Instance.HuiZhang.ToString();
        }

        /// <summary>
        /// Fills the TeXing slots from the card's skills after the first; for example, 4 skills
        /// give 3 names in slots 0 to 2, while slots 3 to 8 lose their text and their click
        /// collider, and any skills past the ninth are not shown.
        /// </summary>
        private void ShowSpeciality()
        {
            this._mTabContentObjs[0].SetActive(false);
            this._mTabContentObjs[1].SetActive(false);
            this._mTabContentObjs[2].SetActive(true);
            this._mTabContentObjs[3].SetActive(false);
            this._mTabSelectTrans.parent = this._mHeroTabOjbs[2].transform;
            this._mTabSelectTrans.localPosition = this._mSelectTabInitLocalPos;
            List<int> list = CardsCfg.Get(this._mCurHeroInfo.CfgId).Skills.Skip<int>(1).ToList<int>();
            int count = list.Count;
            for (int i = 0; i < 9; i++)
            {
                if (i < count)
                {
                    string name = SkillCfgs.Get(list[i]).Name;
                    this._mTeXingObjs[i].transform.FindChild("Text").GetComponent<UILabel>().text = name;
                    this._mTeXingObjs[i].GetComponent<BoxCollider>().enabled = true;
                    this._mTeXingObjs[i].transform.FindChild("Text").gameObject.SetActive(true);
                }
                else
                {
                    this._mTeXingObjs[i].GetComponent<BoxCollider>().enabled = false;
                    this._mTeXingObjs[i].transform.FindChild("Text").gameObject.SetActive(false);
                }
            }
            list.Clear();
            list = null;
        }

        /// <summary>
        /// Shows the hero's first skill, taken as an ActiveSkillCfg, with its name in the hero's
        /// quality colour, its description and its Cd value in the cost label.
        /// </summary>
        private void ShowUniqueSkill()
        {
            this._mTabContentObjs[0].SetActive(false);
            this._mTabContentObjs[1].SetActive(true);
            this._mTabContentObjs[2].SetActive(false);
            this._mTabContentObjs[3].SetActive(false);
            this._mTabSelectTrans.parent = this._mHeroTabOjbs[1].transform;
            this._mTabSelectTrans.localPosition = this._mSelectTabInitLocalPos;
            int num = this._mCurHeroInfo.Cfg.Skills[0];
            ActiveSkillCfg cfg = SkillCfgs.Get(num) as ActiveSkillCfg;
            Common.ShowTextAsPinZhi(this._mJueZhaoNameLabel, cfg.Name, this._mCurHeroInfo.Cfg.Quality);
            this._mJueZhaoDescLabel.text = cfg.Desc;
            this._mCostShiQiLabel.text = cfg.Cd.ToString();
        }

        /// <summary>
        /// Numbers outside 1 to 4 leave the right panel unchanged.
        /// </summary>
        private void ShowWhichItem(int itemNum)
        {
            switch (itemNum)
            {
                case 1:
                    this.ShowHeroAttribute(this._mCurHeroInfo);
                    break;

                case 2:
                    this.ShowUniqueSkill();
                    break;

                case 3:
                    this.ShowSpeciality();
                    break;

                case 4:
                    this.ShowIntroduction();
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Turns on the Select child of the tab whose attached type is active and the NotSelect
        /// child of the others, then resets the scroll on the next frame end.
        /// </summary>
        private void SetTabRight()
        {
            foreach (GameObject go in this._mTabOjbs)
            {
                if (UIContext.Get<HuiZhangGoodsType>(go) == this._mHuiZhangExchangeType)
                {
                    go.transform.Find("Select").gameObject.SetActive(true);
                    go.transform.Find("NotSelect").gameObject.SetActive(false);
                }
                else
                {
                    go.transform.Find("Select").gameObject.SetActive(false);
                    go.transform.Find("NotSelect").gameObject.SetActive(true);
                }
            }
            BoxCollider component = this._mExchangeObj.GetComponent<BoxCollider>();
            component.size = new Vector3(component.size.x, component.size.y, component.size.z + 3f);
            base.StartCoroutine(this.ResetScrollViewCronroutine());
        }

        private void PrepareData()
        {
            this.GetHuiZhangShopCfgs();
        }

        /// <summary>
        /// Name and quality come from the card config or the equipment config according to the
        /// active tab, not the config's own Type; for any other tab the result keeps a null name
        /// and zero cost.
        /// </summary>
        private ExchangeNameCost GetPairNameCost(int cfgId)
        {
            ExchangeNameCost cost = new ExchangeNameCost();
            HuiZhangShopCfg cfg = CfgGenericity<HuiZhangShopCfg>.Get(cfgId);
            switch (this._mHuiZhangExchangeType)
            {
                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_WUJIANG:
                {
                    cost.ExchangeCost = cfg.Cost;
                    CardCfg cfg2 = CardsCfg.Get(cfg.GoodsCfgId);
                    cost.ExchangeName = cfg2.Name;
                    cost.PinZhi = cfg2.Quality;
                    break;
                }
                case HuiZhangGoodsType.HUI_ZHANG_GOODS_TYPE_ZHUANGBEI:
                {
                    cost.ExchangeCost = cfg.Cost;
                    EquipmentCfg cfg3 = CfgGenericity<EquipmentCfg>.Get(cfg.GoodsCfgId);
                    cost.ExchangeName = cfg3.Name;
                    cost.PinZhi = cfg3.Quality;
                    break;
                }
            }
            return cost;
        }

        /// <summary>
        /// Carries the name, cost and quality that OnClick_Exchange puts into the confirmation
        /// text.
        /// </summary>
        private class ExchangeNameCost
        {
            public string ExchangeName;
            public int ExchangeCost;
            public int PinZhi;
        }
    }
}
