/*
 * Shows the backpack items whose main type falls in one TabsCfg tab as a grid of clickable icons,
 * with a detail window for the selected item that offers use, bulk-use and sell buttons. Awake
 * finds the UI parts, fills _goodsList from BackpackMgr sorted by CfgId and builds the grid once;
 * onShow then selects the first item and, through the base class, subscribes to the use and sell
 * responses. Each grid element is renamed to its item's CfgId, and both the click handler and the
 * use command parse that name back, so the names are the link between UI and data. When a use or
 * sell response arrives, the list is cleared and reloaded and the grid is rebuilt; the detail
 * window then shows the same item again, or closes if the item is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.Equipment;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Audio;
using cfg;
namespace Assets.Scripts.Backpack
{
    /// <summary>
    /// Subclasses can override TabId, ShowDetailWin and LoadGoodsElement to show another tab or
    /// change how elements are drawn.
    /// </summary>
    public class BackpackGoodsPanel: BackpackView
    {

		private const int preConfigIconCount = 4;
        public BackpackGoodsPanel():base()
        {
        }

        /// <summary>
        /// Items shown in the grid, in the same order as the grid children; LoadGoodsCatalogList
        /// only appends, so callers clear it first.
        /// </summary>
        protected List<ItemBase> _goodsList = new List<ItemBase>();
        private GameObject Root;
        private GameObject _goodsGrid;
        protected GameObject _detailWin;
        private GameObject _itemIcon_des;
        private GameObject _goodsName_des;
        private GameObject _ownNum_des;
        private GameObject _goodsName_Low_des;
        private GameObject _desContent;
        private GameObject _btnUseMore;
        protected GameObject _btnUseOnce;
        private GameObject _btnSell;
        private bool needReposTable = false;
        /// <summary>
        /// Row of TabsCfg whose lstContain lists the item main types this panel shows.
        /// </summary>
        protected virtual int TabId { get { return 1; } }//TabsCfg的目录
        //-------------------------------------------------
		///<summary>
		///<Desc>
		/// 这是new机制，大部分构造函数不要有任何操作
		///</Desc>
		///</summary>
		protected override void Awake()
		{
            base.Awake();
            ViewManager.Ins.addView(this);
			Root = transform.Find("Obj").gameObject;
            _goodsGrid = Root.FindChildGameObject("Table/GoodsWin/Grid");
            _detailWin = Root.FindChildGameObject("DetailWin");
            _itemIcon_des = Root.FindChildGameObject("ItemIcon");
            _goodsName_des = Root.FindChildGameObject("txt_GoodsName");
            _goodsName_Low_des = Root.FindChildGameObject("txt_GoodsName_des");
            _ownNum_des = Root.FindChildGameObject("txt_OwnNum");
            _desContent = Root.FindChildGameObject("txt_Description");
            _btnUseMore = Root.FindChildGameObject("btn_UseMore");
            _btnUseOnce = Root.FindChildGameObject("btn_UseOnce");
            _btnSell = Root.FindChildGameObject("btn_Sell");
            _goodsList.Clear();
            // The grid is built here, before onShow, so ShowDefaultItemDetial can select grid
            // child 0 when the panel opens.
            LoadGoodsCatalogList();
            ShowGoodsCatalog();
            AddButtonEvent();
		}

		//-------------------------------------------------
		protected override void onDestroy()
		{
            EventRemove();
		}

		//-------------------------------------------------
		protected override void onInit()
		{
		}

        //-------------------------------------------------
		/// <summary>
		/// 打开界面
		/// </summary>
		protected override void onShow(object param = null, Type childView = null)
		{
            //初始化显示第一个物品详细信息
            ShowDefaultItemDetial();
            // The base call moves the panel to z = -1 and subscribes to the BackpackMgr responses;
            // onHide unsubscribes again through the base.
            base.onShow(param, childView);
		}
        //-------------------------------------------------------
		/// <summary>
		/// 关闭界面。
		/// </summary>
        protected override void onHide(Type childView = null)
		{
            base.onHide(childView);
		}
        #region EventRegister
        //-------------------------------------------------
        protected override void EvenRegister()
        {
            BackpackMgr.Instance.OnUseGoodsRespondEvens += OnClickUseBtnRespond;
            BackpackMgr.Instance.OnSellGoodsRespondEvens += SOnSellGoodsResond;
        }
        //-------------------------------------------------
        protected override void EventRemove()
        {
            BackpackMgr.Instance.OnUseGoodsRespondEvens -= OnClickUseBtnRespond;
            BackpackMgr.Instance.OnSellGoodsRespondEvens -= SOnSellGoodsResond;
        }

        #endregion

        //-------------------------------------------------
        #region Button_Events
        #region AddButtonEvent
        //-------------------------------------------------
        /// <summary>
        /// 添加各种按钮响应事件
        /// </summary>
        private void AddButtonEvent()
        {
            // Only the use-once button is wired here; the bulk-use and sell handlers are assigned
            // per item in ShowDetailWin.
            UIEventListener.Get(_btnUseOnce).onClick = onClickUseOnce;
        }
        #endregion
        #endregion
        //-------------------------------------------------
        protected void LoadGoodsCatalogList()
        {
            //重新获取数据不在此函数负责，此函数对读取的数据进行分类整理
            TabsCfg cfgTab = CfgGenericity<TabsCfg>.Get(TabId);//目录1是道具,这个表在cfg/const目录table_const_tabs.txt，
            if (BackpackMgr.Instance.Items == null)
            {
                UnityEngine.Debug.Log("无装备");
                return;
            }
            foreach (var item in BackpackMgr.Instance.Items)
            {
                // An item is taken if its TypeMain equals any entry of the tab's lstContain; the
                // break keeps it from being added twice when the list repeats a type.
                foreach (int childType in cfgTab.lstContain)
                {
                    if (item.Value.TypeMain == childType)
                    {
                        _goodsList.Add(item.Value);
                        break;
                    }
                }
            }
            //整理_goodsList
            GoodsSortList(_goodsList);
        }

        //-------------------------------------------------
        protected void ShowGoodsCatalog()
        {
            //第一步，激活隐藏显示
            if (_goodsList.Count == 0)
            {
                _goodsGrid.transform.parent.gameObject.SetActive(false);
            }
            // Children beyond the item count are hidden rather than destroyed, so the next rebuild
            // can reuse them. For example, 3 items with 5 children hides children 3 and 4.
            for (int i = _goodsList.Count; i < _goodsGrid.transform.childCount; i++)//先隐藏不需要用到的"Goods"-Obj
            {
                _goodsGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            //第二步，复用先前创建好的Goods-Obj，同时重新注册事件
            for (int i = 0; i < _goodsList.Count; i++)
            {
                GameObject currentChild;
                if (i < _goodsGrid.transform.childCount)
                {
                    currentChild = _goodsGrid.transform.GetChild(i).gameObject;
                    LoadGoodsElement(currentChild, _goodsList[i]);
                }
                else
                {
                    // Missing elements are cloned from child 0, which therefore must exist as the
                    // template, then reset to the grid's local space before loading.
                    currentChild = Instantiate(_goodsGrid.transform.GetChild(0).gameObject) as GameObject;
                    currentChild.transform.parent = _goodsGrid.transform;
                    currentChild.transform.localPosition = new Vector3(0, 0, -1);
                    currentChild.transform.localEulerAngles = Vector3.zero;
                    currentChild.transform.localScale = Vector3.one;
                    LoadGoodsElement(currentChild, _goodsList[i]);
                }
                // Assigning onClick replaces any handler left from an earlier rebuild instead of
                // adding another.
                UIEventListener.Get(currentChild).onClick = (btn) =>
                    {
                        // LoadGoodsElement set the name to the CfgId, so an element named "1005"
                        // opens the detail for CfgId 1005.
                        int cfgId = int.Parse(btn.name);
                        ShowDetailWin(cfgId);
                    };
            }
            // UIGrid lays out the active children again after the set has changed.
            _goodsGrid.GetComponent<UIGrid>().Reposition();
        }

        //-------------------------------------------------
        protected virtual void ShowDetailWin(int cfgId)
        {
            //显示左下角详细信息
            _detailWin.SetActive(true);
            // Indexes Items directly, so cfgId must be a key there; callers either check
            // ContainsKey or take the id from the current list.
            var mitem = BackpackMgr.Instance.Items[cfgId];
            var itemCfg = CfgGenericity<GoodsCfg>.Get(cfgId);

            //显示物品名称
            UILabel labelName = _goodsName_des.GetComponent<UILabel>();
            Common.ShowTextAsPinZhi(labelName, itemCfg.Name, mitem.Quality);
            //Label
            LoadGoodsElement(_itemIcon_des, mitem);
            _ownNum_des.GetComponent<UILabel>().text = mitem.Count.ToString();
            UILabel lableLow = _goodsName_Low_des.GetComponent<UILabel>();
            _desContent.GetComponent<UILabel>().text = itemCfg.Desc;
            //Btn_UseOnce
            _btnUseOnce.SetActive(itemCfg.MainType!=2);
            //Btn_UseMore
            _btnUseMore.SetActive(itemCfg.ContinueUse>1 && mitem.Count > 1);
            // useNum is the smaller of the owned count and ContinueUse: owning 3 with ContinueUse
            // 10 gives 3, and owning 20 gives 10. The bulk button only appears when both exceed 1.
            int useNum = mitem.Count < itemCfg.ContinueUse ? mitem.Count : itemCfg.ContinueUse;
            _btnUseMore.FindChildGameObject("txt_More").GetComponent<UILabel>().text = string.Format("使用{0}次", useNum);
            // The handler captures this call's useNum and is replaced on each ShowDetailWin, so it
            // matches the item last shown.
            UIEventListener.Get(_btnUseMore).onClick = (btn) =>
                {
                    //使用
                    OnClickUseBtn(useNum);
                };
            //Btn_Sell
            _btnSell.SetActive(itemCfg.SellPrice > 0 && itemCfg.MainType != 2);
            // ItemSell is built at click time, so Count is read from mitem as it is then; the
            // result is passed as the parameter of BackpackSellPanel.
            UIEventListener.Get(_btnSell).onClick = (btn) =>
                {
                   //solve data
                    var sellItem = new ItemSell() {
                        CfgId = cfgId,
                       IconSpriteName = itemCfg.Image ,
                       Name = itemCfg.Name,
                       Desc = itemCfg.Desc ,
                       ItemQuality = itemCfg.Quality ,
                       Count = mitem.Count,
                       PricePerUnit = itemCfg.SellPrice ,
                    };
                    //出售
                    ViewManager.Ins.ShowView<BackpackSellPanel>(-10, sellItem, true);
                };
        }	
        //--------------------------------------------------------	
        private void onClickUseOnce(UnityEngine.GameObject go)
        {
            OnClickUseBtn(1);
        }
        private void OnClickSellBtn(UnityEngine.GameObject go)
        {

        }
        //-------------------------------------------------
        private void OnClickUseBtnRespond(object arg)
        {
            // The payload is expected to be an SUseGood; a null payload is logged and ignored.
            if (arg == null)
            {
                UnityEngine.Debug.LogError("[OnClickUseBtnRespond]函数里的arg为Null");
                return;
            }
            SUseGood message = (SUseGood)arg;
            // An empty reward list shows an alert and leaves the grid and the detail window
            // unchanged.
            if (message.lstGetGood.Count != 0)
            {
                List<string> awardDisplay = new List<string>();
                UIGoodsTips.ShowAward(message.lstGetGood);
                //更新界面

                _goodsList.Clear();
                LoadGoodsCatalogList();
                ShowGoodsCatalog();

                // If the used item is no longer in Items, the detail window is closed instead of
                // indexing a missing key.
                if (BackpackMgr.Instance.Items.ContainsKey(message.GoodID))
                {
                    ShowDetailWin(message.GoodID);
                }
                else
                {
                    _detailWin.SetActive(false);
                }
            }
            else
            {
                MsgAlert.AlertBox.Show("无物品", true);
            }
        }

        //---------------------------常规方法------------------
        #region CommonFunction
        //-------------------------------------------------
        private void SOnSellGoodsResond(object arg)
        {
            // Same rebuild as the use response, without the empty-reward branch; the payload must
            // be an SSellGood.
            SSellGood message = (SSellGood)arg;
            _goodsList.Clear();
            LoadGoodsCatalogList();
            ShowGoodsCatalog();
            if (BackpackMgr.Instance.Items.ContainsKey(message.GoodID))
            {
                ShowDetailWin(message.GoodID);
            }
            else
            {
                _detailWin.SetActive(false);
            }
        }
        //-------------------------------------------------
        protected virtual void LoadGoodsElement(GameObject goodsElement, ItemBase mitem, bool isReName2Id = true)
        {
            // Activating first matters for reused children that ShowGoodsCatalog hid earlier.
            goodsElement.SetActive(true);
            if (isReName2Id)
            {
                // The detail icon also uses the default true for isReName2Id, so _itemIcon_des is
                // renamed to the CfgId as well.
                goodsElement.name = mitem.CfgId.ToString();
            }
            GoodsCfg itemCfg = CfgGenericity<GoodsCfg>.Get(mitem.CfgId);
            UISprite frame = goodsElement.FindChildGameObject("Frame").GetComponent<UISprite>();
            UISprite icon = goodsElement.FindChildGameObject("GoodsIcon").GetComponent<UISprite>();
            goodsElement.FindChildGameObject("Number/txt_Number").GetComponent<UILabel>().text = mitem.Count.ToString();
            View.SetItemQualityFrme(frame, mitem.Quality);
            View.SetUiSpriteName(icon, itemCfg.atlas, itemCfg.Image);
        }
        //----------------------------------------------
        //物品使用指令，调用后台消耗物品，同时增加奖品
        private void OnClickUseBtn(int times)
        {
            int cfgId = 0;
            // The selected item is found from the active UIToggle in group LAYER_WAITTING, whose
            // object name is the CfgId; a name that fails to parse leaves cfgId at 0.
            int.TryParse(UIToggle.GetActiveToggle(LAYER_WAITTING).gameObject.name, out cfgId);
            // 0 is treated as no valid selection, so the request is not sent to BackpackMgr.
            if (cfgId == 0)
            {
                MsgAlert.AlertBox.Show("使用失败!", 0x36, 0x36, 0x36, 0xff);
                UnityEngine.Debug.LogError("无法识别物品Id（名字转ID）!");
                return;
            }
            BackpackMgr.Instance.UseGood(cfgId, times);
        }
        //----------------------------------------------
        //物品Cath按照CfgId从小到大排序
        public static void GoodsSortList(List<ItemBase> mlist)
        {
            // Sorts ascending by CfgId: ids 30, 10, 20 come out as 10, 20, 30.
            mlist.Sort(delegate(ItemBase left,ItemBase right)
            {
                if (left.CfgId>right.CfgId)
                {
                    return 1;
                }
                else if (left.CfgId<right.CfgId)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });
        }
        //----------------------------------------------
        /// <summary>
        /// 初始化显示第一个item
        /// </summary>
        private void ShowDefaultItemDetial()
        {
            // The detail window starts hidden and stays hidden when the list is empty.
            _detailWin.SetActive(false);
            if (_goodsList == null || _goodsList.Count == 0)
            {//可能没有item
                return;
            }
            else
            {
                // Child 0 holds _goodsList[0] because both follow the sorted order; setting its
                // toggle makes it the active selection that OnClickUseBtn reads.
                _goodsGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                //执行显示第一个itme详情UI代码
                ShowDetailWin(_goodsList[0].CfgId);
            }
        }
        #endregion
    }
}
