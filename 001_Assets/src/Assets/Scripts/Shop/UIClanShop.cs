/*
 * Lists the discounted ShopCommonCfg entries of one shop type in a scroll grid, cloning a hidden
 * template row for each, and opens a buy view when a row is clicked. onShow sets the shop type and
 * builds the rows; each row's name is its index in the config list, and OnClickItem uses that
 * index to find the entry again. The CameraRotate object is switched off for as long as the view
 * lives.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;
using Assets.Scripts.Audio;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto;
using Assets.Scripts.ShopMunitions;
using GameServer.Proto.Public;

public class UIClanShop : View
{
    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;
  
    private EnumShopType mShopType;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        View.AddComponentIfNotExist<UITitlePanel>(this.gameObject);
        FindObjs();
        AddDelegate();
        // Camera rotation stays off while this view exists; onDestroy turns it back on.
        CameraRotate.SetActive(false);
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
        CameraRotate.SetActive(true);
    }
    void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_BGGouMai").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_BGGouMai/Grid").GetComponent<UIGrid>();
        // DestroyImmediate is needed here: Destroy is deferred to the end of the frame, so
        // childCount would not drop and the loop would never end. The last remaining child becomes
        // the template.
        while (mGridItems.transform.childCount > 1)
            GameObject.DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
    }

    void AddDelegate()
    {
    }

    void RemoveDelegate()
    {
        
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIClanShop>();
        ViewManager.Ins.ShowView<MainUIPanel>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // The param must be a boxed integer shop type; a null param throws on unboxing.
        mShopType = (EnumShopType)(int)param;
 
        ShowData();
    }

    void ShowData()
    {
        for (int i = 0; i < CfgGenericity<ShopCommonCfg>.AllList.Count; i++)
        {
            ShopCommonCfg shopCfg = CfgGenericity<ShopCommonCfg>.AllList[i];
            if (shopCfg.ShopType != mShopType)
                continue;

            // Entries with Discount 0 are left out of the list.
            if (shopCfg.Discount == 0)
                continue;

            GameObject go = GameObject.Instantiate(mItemTemplate) as GameObject;
            go.SetActive(true);
            // The index into AllList, not a position in the grid, so OnClickItem can parse it back
            // to the same config entry.
            go.name = i.ToString();
            go.transform.parent = mGridItems.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            string atlasName, spriteName;
            Common.GetGoodsIcon((EnumRewardType)shopCfg.GoodTypeMain, shopCfg.GoodID, out atlasName, out spriteName);
            View.SetUISpriteName(go.transform.Find("HeroIcon/GoodsIcon").gameObject, atlasName, spriteName, false, false);
            string title = Common.GetGoodsTitleOnIcon((EnumRewardType)shopCfg.GoodTypeMain);
            go.transform.Find("HeroIcon/PromptBox").gameObject.SetActive(title != string.Empty);
            go.transform.Find("HeroIcon/txt_DNA").GetComponent<UILabel>().text = title;
            go.transform.Find("GoodsInfo/txt_Number").GetComponent<UILabel>().text = "1";

            // Currency type and base price are both looked up under ST_Top by CfgId, whatever
            // mShopType is.
            RolePropertysType moneyType = (RolePropertysType)Common.GetShopGoodsCurrencyType(EnumShopType.ST_Top, shopCfg.CfgId);
            MoneyIconCfg moneyIcon = CfgGenericity<MoneyIconCfg>.Get((int)moneyType);
            View.SetUISpriteName(go.transform.Find("JiaGe/DiamondIcon").gameObject, moneyIcon.MoneyAtlasName, moneyIcon.MoneySpriteName, false, false);
            int price = Common.GetShopGoodsPrice(EnumShopType.ST_Top, shopCfg.CfgId);
            // Discount is counted in tenths and the result is truncated: price 199 at discount 8
            // gives 159.2, shown as 159.
            price = (int)(price * shopCfg.Discount / 10f);
            go.transform.Find("JiaGe/txt_ShuL").GetComponent<UILabel>().text = price.ToString();

            UIEventListener.Get(go).onClick = OnClickItem;
        }
        // Lays out all rows, then scrolls back to the start.
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    void OnClickItem(GameObject go)
    {
        // The row name was set from its AllList index in ShowData.
        int index = int.Parse(go.name);
        ShopCommonCfg shopCfg = CfgGenericity<ShopCommonCfg>.AllList[index];
        EnumRewardType goodsType = (EnumRewardType)shopCfg.GoodTypeMain;
        if (goodsType == EnumRewardType.RT_Fashion || goodsType == EnumRewardType.RT_Hero)
            ViewManager.Ins.ShowView<UIShopBuyHero>(30, index);
        else if (goodsType == EnumRewardType.RT_Weapon || goodsType == EnumRewardType.RT_Prop)
            ViewManager.Ins.ShowView<UIShopBuyEquip>(30, index);
        else
            ViewManager.Ins.ShowView<UIShopBuyGoods>(30, index);
    }
}
