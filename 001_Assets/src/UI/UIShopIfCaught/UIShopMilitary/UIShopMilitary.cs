/*
 * Displays the military shop's goods list, its refresh price and a countdown to the next scheduled
 * refresh. Showing the view requests the list from the ShopMunitions singleton, whose
 * actionShopGoodsListNotify event triggers ShowData to rebuild one row per good from a hidden
 * template row. Manual refresh is requested through the same singleton, so its response also
 * arrives as ShowData. ShowData stores the refresh price and countdown seconds, which the refresh
 * button and the once-a-second timer read later. Clicking an in-stock row opens a buy view chosen
 * by the reward type.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using UnityEngine;

public class UIShopMilitary : View
{
    UIGrid mGridItems;
    UIScrollView mScrollView;
    GameObject mItemTemplate;

    UILabel mLabelNextRefreshTime;
    UILabel mLabelRefreshCost;
    int nextFrefreshSeconds;
    int refreshNeedZuanShi;
    UITitlePanel mTitlePanel;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
        mTitlePanel.EnableUpBackground(true);
        mTitlePanel.SetMenuVisible(true);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void FindObjs()
    {
        mScrollView = transform.Find("Obj/scrollGrid_ShopList").GetComponent<UIScrollView>();
        mGridItems = transform.Find("Obj/scrollGrid_ShopList/grid_ShopGrid").GetComponent<UIGrid>();
        // Destroys every child but the last one, which stays behind as the row template.
        while (mGridItems.transform.childCount > 1)
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        // The template stays inactive, so ClearItems, which only removes active children, never
        // destroys it.
        mItemTemplate.SetActive(false);
        mLabelNextRefreshTime = transform.Find("Obj/below/txt_ShuaXinShiJian").GetComponent<UILabel>();
        mLabelRefreshCost     = transform.Find("Obj/below/JiGe2 /txt_ShuL").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClose;
        UIEventListener.Get(transform.Find("Obj/below/bnt_ShuaXin").gameObject).onClick = OnClickRefresh;    
    }

    void OnClickRefresh(GameObject go)
    {
        // refreshNeedZuanShi is set by ShowData and is 0 until the first list has been shown.
        if (RoleMgr.Instance.Yuanbao < refreshNeedZuanShi)
        {
            AlertBox.Show(Utils.GetString("资源不足"), 54, 54, 54);
            return;
        }
        // The updated list comes back through actionShopGoodsListNotify, which redraws the shop.
        ShopMunitions.Instance.CRefreshShopMunition();
    }

    private void AddDelegate()
    {
        ShopMunitions.Instance.actionShopGoodsListNotify += OnShopGoodsListNotify;
    }

    private void RemoveDelegate()
    {
        ShopMunitions.Instance.actionShopGoodsListNotify -= OnShopGoodsListNotify;
    }

    private void OnShopGoodsListNotify()
    {
        ShowData();
    }

    private void OnClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopMilitary>();
        ViewManager.Ins.ShowView<MainUIPanel>();
    }

    public class InParam
    {
        public FromWhichPanel fromWhich;
    }

    InParam mInParam;
    protected override void onShow(object param = null, Type childView = null)
    {
        // A null param would throw on the next line, because the cast result is read without a
        // check.
        mInParam = (InParam) param;
        if (mInParam.fromWhich == FromWhichPanel.MainUIPanel) mTitlePanel.SetMenuVisible(true);
        else mTitlePanel.SetMenuVisible(false);
        ShopMunitions.Instance.CGetShopMunitionList(0);
    }

    public void ShowData()
    {
        ClearItems();
        int index = 0;
        foreach (var info in ShopMunitions.Instance.ShopListGoods)
        {
            var good = CfgGenericity<ShopMunitionsGoodCfg>.Get(info.IDMunitions);
            if (good == null)
                continue;

            // Each row's name holds the count of rows created before it, and OnClickItem parses
            // that number back out. Goods without a config are skipped and do not advance this
            // count.
            GameObject obj = Instantiate(mItemTemplate) as GameObject;
            obj.SetActive(true);
            obj.name = index.ToString();
            obj.transform.parent = mGridItems.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            string atlasName, spriteName;
            Common.GetGoodsIcon(good.Item.AwardType, good.Item.CfgId, out atlasName, out spriteName);
            SetUISpriteName(obj.transform.Find("GoodsInfo/GoodsIcon").gameObject, atlasName, spriteName);
            string quality = Common.GetGoodsQualityForAward(good.Item.AwardType, good.Item.CfgId);
            SetUISpriteName(obj.transform.Find("GoodsInfo/Frame").gameObject, HeadFrameAtlas, quality);
            string titleOnIcon = Common.GetGoodsTitleOnIcon(good.Item.AwardType);
            obj.transform.Find("GoodsInfo/PromptBox2").gameObject.SetActive(titleOnIcon != string.Empty);
            obj.transform.Find("GoodsInfo/txt_Name").GetComponent<UILabel>().text = titleOnIcon;
            string goodsName = Common.GetGoodsName(good.Item.AwardType, good.Item.CfgId);
            obj.transform.Find("GoodsInfo/txt_GoodsName").GetComponent<UILabel>().text = goodsName;
            obj.transform.Find("GoodsInfo/txt_Number").GetComponent<UILabel>().text = good.Item.AwardNum.ToString();
            if (good.Item.AwardType == EnumRewardType.Hero || good.Item.AwardType == EnumRewardType.Equip)
            {
                obj.transform.Find("GoodsInfo/txt_Number").gameObject.SetActive(false);
                obj.transform.Find("GoodsInfo/PromptBox1").gameObject.SetActive(false);
            }
            else
            {
                obj.transform.Find("GoodsInfo/txt_Number").gameObject.SetActive(true);
                obj.transform.Find("GoodsInfo/PromptBox1").gameObject.SetActive(true);
            }
            if (good.Item.AwardType == EnumRewardType.Hero)
            {
                obj.transform.Find("GoodsInfo/grid_StarIcon").gameObject.SetActive(true);
                // The hero config is read as a CardCfg to get its star count.
                int starLevel = (CfgGenericity<HeroCfg>.Get(good.Item.CfgId) as CardCfg).StarLevel;
                obj.transform.Find("GoodsInfo/grid_StarIcon").GetComponent<StarSet>().SetNum(starLevel);
                obj.transform.Find("GoodsInfo/shadow").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.Find("GoodsInfo/grid_StarIcon").gameObject.SetActive(false);
                obj.transform.Find("GoodsInfo/shadow").gameObject.SetActive(false);
            }

            RolePropertysType currencyType = Common.GetShopGoodsCurrencyType(EnumShopType.ShopArms, good.CfgId);
            var mcTemp = CfgGenericity<MoneyIconCfg>.Get((int)currencyType);
            SetUISpriteName(obj.transform.Find("JiaGe/DiamondIcon").gameObject, mcTemp.MoneyAtlasName, mcTemp.MoneySpriteName);
            int price = Common.GetShopGoodsPrice(EnumShopType.ShopArms, good.CfgId);
            // DisCount is in thousandths: a base price of 250 with DisCount 800 gives 250 * 800 /
            // 1000 = 200.
            price = (int)(price * info.DisCount / 1000f);
            int hasMoney = (int)Common.GetCurCurrencyNumByType(currencyType);
            // These are NGUI colour tags: a reddish tint when the player holds less of the
            // currency than the price, white otherwise.
            if (hasMoney < price)
                obj.transform.Find("JiaGe/txt_Price").GetComponent<UILabel>().text = string.Format("[f0423c]{0}[-]", price);
            else
                obj.transform.Find("JiaGe/txt_Price").GetComponent<UILabel>().text = string.Format("[ffffff]{0}[-]", price);

            bool isShowZhekou = info.DisCount != 1000;
            obj.transform.Find("ZheKou/Discount box").gameObject.SetActive(isShowZhekou);
            Transform tfZhekou = obj.transform.Find("ZheKou/txt_ZheKou");
            tfZhekou.gameObject.SetActive(isShowZhekou);
            // Integer division turns thousandths into a single digit, so 850 shows as 8 and 1000
            // is hidden by the line above.
            tfZhekou.GetComponent<UILabel>().text = string.Format("{0}折", info.DisCount/100);

            // Sold-out rows show their overlays and get no click handler, so they cannot be
            // opened.
            if (info.IsExist)
            {
                obj.transform.Find("SouWan").gameObject.SetActive(false);
                obj.transform.Find("Mask").gameObject.SetActive(false);
                UIEventListener.Get(obj).onClick = OnClickItem;
            }
            else
            {
                obj.transform.Find("SouWan").gameObject.SetActive(true);
                obj.transform.Find("Mask").gameObject.SetActive(true);
            }
            ++index;
        }
        mGridItems.Reposition();
        mScrollView.ResetPosition();

        // The price of the next refresh is keyed by the refresh count plus one and capped at the
        // table size. For example, with 5 entries and 7 refreshes done, key 8 becomes 5.
        int index2 = ShopMunitions.Instance.costRefreeshCount + 1;
        if (index2 > CfgGenericity<ShopMunitionsPrizeCfg>.AllList.Count)
        {
            index2 = CfgGenericity<ShopMunitionsPrizeCfg>.AllList.Count;
        }
        refreshNeedZuanShi = CfgGenericity<ShopMunitionsPrizeCfg>.Get(index2).Prize;
        mLabelRefreshCost.text = refreshNeedZuanShi.ToString();

        nextFrefreshSeconds = GetInitRefreshSeconds();
        // Cancelling first keeps repeated ShowData calls from stacking several one-second timers.
        CancelInvoke("UpdateRefreshTime");
        if (nextFrefreshSeconds>0)
            InvokeRepeating("UpdateRefreshTime", 0, 1);
    }

    void UpdateRefreshTime()
	{
		// When the countdown reaches zero, the timer stops and the list is requested again.
		// ShowData then restarts the countdown for the following refresh time.
		if (nextFrefreshSeconds > 0) {
			nextFrefreshSeconds--;
			if (nextFrefreshSeconds == 0)
			{
				CancelInvoke("UpdateRefreshTime");
				ShopMunitions.Instance.CGetShopMunitionList(0);
			}
		}

		// Splits the seconds without zero padding. For example, 3725 gives h 1, m 2, s 5 and is
		// shown as 1:2:5.
		int h = nextFrefreshSeconds / 3600;
		int m = (nextFrefreshSeconds - h * 3600) / 60;
		int s = nextFrefreshSeconds - h * 3600 - m * 60;
		mLabelNextRefreshTime.text = string.Format("[c4dadf]距离下次刷新[-] [0bfc31]{0}:{1}:{2}[-]", h, m, s);
    }

    int GetInitRefreshSeconds()
    {
        DateTime now = System.DateTime.Now;
        // The list position from GetRefreshTimeIndex, plus one, is used as the config key.
        int refreshIndex = GetRefreshTimeIndex(now) + 1;
        int refreshTimeInMin = CfgGenericity<ShopMunitionsRefreshTimeCfg>.Get(refreshIndex).Time;
        int nowTimeInMin = now.Hour * 60 + now.Minute;
        // If no refresh time later today exists, the index wraps to the day's first entry, and a
        // day of minutes is added. For example, at 22:00 (1320) with a first time of 360, the
        // target becomes 1800, which gives 480 minutes, or 28800 seconds. Seconds of the current
        // time are ignored.
        if (refreshTimeInMin < nowTimeInMin)
            refreshTimeInMin += 60*24;
        // A result of 0 makes ShowData start no countdown.
        return (refreshTimeInMin - nowTimeInMin) * 60;
    }

    /// <summary>
    /// Returns the position of the first configured time strictly after the given minute of the
    /// day, or 0 when none is later. At 10:30 the minute is 630, so an entry at exactly 630 is
    /// skipped.
    /// </summary>
    public int GetRefreshTimeIndex(DateTime checkTime)
	{
		int minute = checkTime.Hour * 60 + checkTime.Minute;
		var times = CfgGenericity<ShopMunitionsRefreshTimeCfg>.GetAllList();
		for (int i = 0; i < times.Count; i++)
		{
			if (minute < times[i].Time)
				return i;
		}
		return 0;
	}

    void OnClickItem(GameObject go)
    {
        // The row name is the display index set in ShowData, and it is passed on as the selection
        // index.
        int index = int.Parse(go.name);
        MsgGoodMunitions info = ShopMunitions.Instance.GetSelItem(index);
		var good = CfgGenericity<ShopMunitionsGoodCfg>.Get(info.IDMunitions);
		EnumRewardType type = good.Item.AwardType;

		// Recover variants share the hero and equipment buy views, and every other reward type
		// uses the generic goods view.
		if (type == EnumRewardType.HeroRecover || type == EnumRewardType.Hero)
		{
			ViewManager.Ins.ShowView<UIShopMilitaryBuyHero>(500, index);
		}
		else if (type == EnumRewardType.Equip || type == EnumRewardType.EquipRecover)
		{
			ViewManager.Ins.ShowView<UIShopMilitaryBuyEquip>(500, index);
		}
		else
		{
			ViewManager.Ins.ShowView<UIShopMilitaryBuyGoods>(500, index);
		}
    }

    private void ClearItems()
    {
		// Children are collected first and destroyed afterwards, so the transform is not changed
		// while it is being enumerated.
		var childs = new List<Transform>();
		foreach (Transform child in mGridItems.transform)
		{
			if (child.gameObject.activeSelf)
				childs.Add(child);
		}
		foreach (var child in childs)
		{
			DestroyImmediate(child.gameObject);
		}
    }
}
