/*
 * Shows the items of one shop type, given through InParam, as a grid of cloned template rows. Each
 * row shows an icon, a quality frame, a name, a count, a star rating for heroes, a discounted
 * price in red when the player can't pay, a discount badge, and a sold-out state once the daily
 * buy limit is used up. A purchase notice from ShopMunitions rebuilds the whole list, first
 * clearing the old rows, which leaves the hidden template. Clicking a row opens a hero, equipment
 * or goods buy view, chosen by the item's type. On close, the view returns to MainUIPanel unless
 * it was opened from the arena panel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;
using Assets.Scripts.Audio;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto;
using Assets.Scripts.ShopMunitions;
using GameServer.Proto.Public;

public class UIShop : View
{
    public class InParam
    {
        public FromWhichPanel fromWhich;  //主界面打开，还是竞技场打开
        public EnumShopType shopType;  //哪个商城
    }

    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;
  
    private EnumShopType mShopType;

    private UITitlePanel mTitlePanel;

    /// <summary>
    /// Set in onShow and read again by OnClickClose to choose where to return.
    /// </summary>
    private UIShop.InParam mInParam;

    private UISprite mSpriteCostIcon;

    private UILabel mLabelCost;
    private GameObject _mTitleLabel; 

    /// <summary>
    /// 当前打开的商城类型
    /// </summary>
    public EnumShopType CurShopType
    {
        get { return mShopType; }
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        mTitlePanel = View.AddComponentIfNotExist<UITitlePanel>(this.gameObject);
        mTitlePanel.EnableUpBackground(true);
        mTitlePanel.SetMenuVisible(true);
        FindObjs();
        AddDelegate();
        // UIMask is added once per view instance, in Awake.
        this.gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
       
        RemoveDelegate();
    }
    void FindObjs()
    {
        mScrollView = transform.Find("Obj/scrollGrid_ShopList").GetComponent<UIScrollView>();
        mGridItems = transform.Find("Obj/scrollGrid_ShopList/grid_ShopGrid").GetComponent<UIGrid>();
        // Same template setup as the clan shop: DestroyImmediate keeps childCount falling, and the
        // last child is kept hidden as the template.
        while (mGridItems.transform.childCount > 1)
            GameObject.DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);
        mSpriteCostIcon = transform.Find("Obj/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelCost = transform.Find("Obj/JiGe2 /txt_ShuL").GetComponent<UILabel>();
        _mTitleLabel = transform.Find("Obj/Title").gameObject;
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
    }

    void AddDelegate()
    {
        // Subscribes to the ShopMunitions singleton; RemoveDelegate in onDestroy must undo this,
        // or the singleton keeps calling into a destroyed view.
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify += OnBuyGoods;
    }

    void RemoveDelegate()
    {
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify -= OnBuyGoods;
    }

    void OnBuyGoods(SShopCommonBuyGood obj)
    {
        // Rebuilds every row after a purchase, so remaining limits, price colours and the balance
        // update.
        ShowData();
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShop>();
        // Opened from TelvarelJiChangPanel, the view only closes itself; from anywhere else it
        // also shows MainUIPanel.
        if (mInParam.fromWhich != FromWhichPanel.TelvarelJiChangPanel)
        {
            ViewManager.Ins.ShowView<MainUIPanel>();
        }
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // With a null param nothing is built, and mInParam stays unset.
        if (param == null)
            return;
        mInParam = (UIShop.InParam)param;
        // The title menu shows only when the shop was opened from MainUIPanel.
        mTitlePanel.SetMenuVisible(mInParam.fromWhich== FromWhichPanel.MainUIPanel);
        mShopType = mInParam.shopType;
        ShowData();
        // Only the medal shop gets its own title; the label resizes freely so the text fits.
        if(mInParam.shopType==EnumShopType.ST_Medal)
        {
            _mTitleLabel.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            SetLabelText(_mTitleLabel,"徽章商城");
        }
    }

    void ShowData()
    {
        // Old rows are removed first, because ShowData runs again after each purchase.
        ClearItems();
        // These keep the currency of the last row built, and the header balance after the loop
        // shows that currency.
        MoneyIconCfg moneyIconCfg = null;
        RolePropertysType moneyType = RolePropertysType.AssetCoin;
        for (int i = 0; i < CfgGenericity<ShopCommonCfg>.AllList.Count; i++)
        {
            ShopCommonCfg shopCfg = CfgGenericity<ShopCommonCfg>.AllList[i];
            if (shopCfg.ShopType != mShopType)
                continue;

            if(shopCfg.Discount==0)
                continue;

            GameObject go = GameObject.Instantiate(mItemTemplate) as GameObject;
            go.SetActive(true);
            go.name = i.ToString();
            go.transform.parent = mGridItems.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            string atlasName,spriteName;
            Common.GetGoodsIcon((EnumRewardType)shopCfg.GoodTypeMain, shopCfg.GoodID, out atlasName, out spriteName);
            View.SetUISpriteName(go.transform.Find("GoodsInfo/GoodsIcon").gameObject, atlasName, spriteName, false, false);
            string frameSprite = Common.GetGoodsQualityForAward((EnumRewardType)shopCfg.GoodTypeMain, shopCfg.GoodID);   //获取商品品质颜色框
            View.SetUISpriteName(go.transform.Find("GoodsInfo/Frame").gameObject,HeadFrameAtlas, frameSprite, false, false);
			string title = Common.GetGoodsTitleOnIcon((EnumRewardType)shopCfg.GoodTypeMain);
            go.transform.Find("GoodsInfo/PromptBox2").gameObject.SetActive(title != string.Empty);
            go.transform.Find("GoodsInfo/txt_Name").GetComponent<UILabel>().text=title;
            go.transform.Find("GoodsInfo/txt_GoodsName").GetComponent<UILabel>().text = Common.GetGoodsName((EnumRewardType)shopCfg.GoodTypeMain, shopCfg.GoodID);
            go.transform.Find("GoodsInfo/txt_Number").GetComponent<UILabel>().text = shopCfg.buyUnit.ToString();
            // Heroes and weapons hide the count label and its box; other types show the buyUnit
            // amount.
            if (shopCfg.GoodTypeMain == (int)EnumRewardType.RT_Hero || shopCfg.GoodTypeMain == (int)EnumRewardType.RT_Weapon)
            {
                go.transform.Find("GoodsInfo/txt_Number").gameObject.SetActive(false);
                go.transform.Find("GoodsInfo/PromptBox1").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("GoodsInfo/txt_Number").gameObject.SetActive(true);
                go.transform.Find("GoodsInfo/PromptBox1").gameObject.SetActive(true);
            }

            if (shopCfg.GoodTypeMain ==(int) EnumRewardType.RT_Hero)
            {
                go.transform.Find("GoodsInfo/grid_StarIcon").gameObject.SetActive(true);
                // The star count comes from HeroCfg, looked up by GoodID.
                int star  =  CfgGenericity<HeroCfg>.Get(shopCfg.GoodID).StarLevel;
                go.transform.Find("GoodsInfo/grid_StarIcon").GetComponent<StarSet>().SetNum(star);
                go.transform.Find("GoodsInfo/shadow").gameObject.SetActive(true);
              
            }
            else
            {
                go.transform.Find("GoodsInfo/grid_StarIcon").gameObject.SetActive(false);
                go.transform.Find("GoodsInfo/shadow").gameObject.SetActive(false);
            }
            moneyType = (RolePropertysType)Common.GetShopGoodsCurrencyType(EnumShopType.ST_Top, shopCfg.CfgId);
            moneyIconCfg = CfgGenericity<MoneyIconCfg>.Get((int)moneyType);
            View.SetUISpriteName(go.transform.Find("JiaGe/DiamondIcon").gameObject, moneyIconCfg.MoneyAtlasName, moneyIconCfg.MoneySpriteName, false, false);
            int price = Common.GetShopGoodsPrice(EnumShopType.ST_Top, shopCfg.CfgId);
            // Discount is in tenths and the result is truncated: price 300 at discount 7 gives
            // 210.
            price = (int)(price * shopCfg.Discount / 10f);
            int curValue = (int)Common.GetCurCurrencyNumByType(moneyType);
            // Uses NGUI colour tags: red when the player's balance of that currency is below the
            // discounted price, white otherwise.
            if (curValue < price)   //钱不够，提示钱不数量显示红色
            {
                go.transform.Find("JiaGe/txt_Price").GetComponent<UILabel>().text = string.Format("[f0423c]{0}[-]", price);
            }
            else
            {
                go.transform.Find("JiaGe/txt_Price").GetComponent<UILabel>().text = string.Format("[ffffff]{0}[-]", price);
            }

            // The badge shows only when Discount is below 10; for example, 8 shows "8折".
            bool visible = shopCfg.Discount < 10;
            go.transform.Find("ZheKou/Discount box").gameObject.SetActive(visible);
            Transform txt = go.transform.Find("ZheKou/txt_ZheKou");
            txt.gameObject.SetActive(visible);
            txt.GetComponent<UILabel>().text = string.Format("{0}折", shopCfg.Discount);     //折扣
            int limit = shopCfg.buyDayLimit;
            // A buyDayLimit of 0 means no limit, so the row is always clickable.
            if (limit == 0)     //没有记录限制
            {
                go.transform.Find("SouWan").gameObject.SetActive(false);
                go.transform.Find("Mask").gameObject.SetActive(false);
                UIEventListener.Get(go).onClick = OnClickItem;
                
            }
            else
            {
                if (Singleton<ShopMunitions>.Instance.lstBuyLog.ContainsKey(shopCfg.CfgId))
                {
                    // The remaining count is the limit minus the bought count that ShopMunitions
                    // has logged for this CfgId.
                    limit -= Singleton<ShopMunitions>.Instance.lstBuyLog[shopCfg.CfgId];
                }
                // Limit 3 with 3 bought leaves 0, so the row is marked sold out.
                if (limit > 0)
                {
                    go.transform.Find("SouWan").gameObject.SetActive(false);
                    go.transform.Find("Mask").gameObject.SetActive(false);
                    UIEventListener.Get(go).onClick = OnClickItem;
                }
                else
                {
                    // This branch assigns no click handler, so a sold-out row opens no buy view.
                    go.transform.Find("SouWan").gameObject.SetActive(true);
                    go.transform.Find("Mask").gameObject.SetActive(true);
                }
            }
        }
        mGridItems.Reposition();
        mScrollView.ResetPosition();
        // The header shows the icon and balance of the currency tracked in the loop.
        View.SetUISpriteName(mSpriteCostIcon.gameObject, moneyIconCfg.MoneyAtlasName, moneyIconCfg.MoneySpriteName,false,false);
        mLabelCost.text = Common.GetCurCurrencyNumByType(moneyType).ToString();
    }

    void OnClickItem(GameObject go)
    {
        int index = int.Parse(go.name);
        ShopCommonCfg shopCfg = CfgGenericity<ShopCommonCfg>.AllList[index];
        EnumRewardType goodsType = (EnumRewardType)shopCfg.GoodTypeMain;
        // Heroes and fashion go to UIShopBuyHero, weapons and props to UIShopBuyEquip, and every
        // other type to UIShopBuyGoods, each given 500 and the config index.
        if(goodsType == EnumRewardType.RT_Fashion || goodsType==EnumRewardType.RT_Hero)
            ViewManager.Ins.ShowView<UIShopBuyHero>(500, index);
        else if(goodsType == EnumRewardType.RT_Weapon || goodsType==EnumRewardType.RT_Prop)
            ViewManager.Ins.ShowView<UIShopBuyEquip>(500, index);
        else
            ViewManager.Ins.ShowView<UIShopBuyGoods>(500, index);
    }
    /// <summary>
    /// 清除掉所有的商品Item
    /// </summary>
    void ClearItems()
    {
        // The children are collected first and destroyed afterwards, so the transform is not
        // changed while it is being enumerated.
        List<Transform> items = new List<Transform>();
        foreach (Transform child in mGridItems.transform)
        {  
            // Only active children are removed, which keeps the inactive template for the next
            // ShowData.
            if (child.gameObject.activeSelf)
            {
                items.Add(child);
            }
        }
        foreach(var item in items)
            GameObject.DestroyImmediate(item.gameObject);
    }
}
