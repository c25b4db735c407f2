/*
 * Runs a modal panel for buying a chosen quantity of one common-shop entry. onShow takes a boxed
 * int index into the ShopCommonCfg list and caches that entry's currency type, the player's
 * balance and the unit price. It then fills the icon, texts and a starting quantity. Every
 * quantity button goes through SetBuyNum, which rejects unaffordable amounts, applies the daily
 * limit and repaints the count and price labels. Buying sends the request through the
 * ShopMunitions singleton, whose OnBuyGoodsNotify event (subscribed in Awake, removed in
 * onDestroy) shows a success alert and closes the panel.
 */
using Assets.Scripts.MsgAlert;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using System;
using UnityEngine;
using cfg;

public class UIShopBuyGoods : View
{
    UISprite mSpriteRightIcon;
    UILabel mLabelRightName;
    UILabel mLabelRightDesc;

    UILabel mLabelRightBuyNum;
    UISprite mSpriteRightCurrencyType;
    UILabel mLabelRihgtPrice;
    /// <summary>
    /// Assigned in onShow; the click handlers dereference it, so they rely on onShow having run
    /// first.
    /// </summary>
    ShopCommonCfg mShopData;
    /// <summary>
    /// The quantity on screen; SetBuyNum may lower it to what remains of the daily limit.
    /// </summary>
    int mCurBuyNum = 0;

    int mIndex;
    RolePropertysType mCurrencyType;
    /// <summary>
    /// Balance snapshot taken in onShow and not re-read, so later affordability checks and the
    /// price colour use this value.
    /// </summary>
    int mCurCurrencyNum;
    int mPrice;//每个物品价格
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        // Unsubscribing stops the long-lived singleton event from calling into this destroyed
        // view.
        RemoveDelegate();
    }


    void FindObjs()
    {
        mSpriteRightIcon = transform.Find("QB/Up/GoodsIcon/GoodsIcon").GetComponent<UISprite>();
        mLabelRightName = transform.Find("QB/Up/txt_Name").GetComponent<UILabel>();
        mLabelRightDesc = transform.Find("QB/Mid/txt_JieSao").GetComponent<UILabel>();        
        // The trailing spaces in these paths are part of the object names; if a name differs, Find
        // returns null and GetComponent throws.
        mLabelRightBuyNum = transform.Find("QB/Mid1/ZengJia/txt_Number ").GetComponent<UILabel>();
        mSpriteRightCurrencyType = transform.Find("QB/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelRihgtPrice = transform.Find("QB/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();
        mLabelRightBuyNum.text = string.Format("{0}/{1}", 0, 0);

        UIEventListener.Get(transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("QB/Mid1/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;
        UIEventListener.Get(transform.Find("QB/Mid1/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;
        UIEventListener.Get(transform.Find("QB/Mid1/bnt_Max").gameObject).onClick = OnClickMaxNum;
        UIEventListener.Get(transform.Find("QB/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;
    }

    void AddDelegate()
    {
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify += OnBuyGoods;
    }

    void RemoveDelegate()
    {
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify -= OnBuyGoods;
    }
    void OnClickBuy(GameObject go)
    {
        if (mCurBuyNum == 0)
        {
            AlertBox.Show("购买数量不能为0");
            return;
        }

        // Despite its name, CheckCostNotEnough returns true when the cost is affordable, and it
        // shows its own shortage prompt before returning false.
        if (!CheckCostNotEnough(mCurBuyNum))
        {
            return;
        }


        Singleton<ShopMunitions>.Instance.BuyShopCommonGood(mShopData.CfgId, mCurBuyNum);
    }


    /// <summary>
    /// Discount is read in tenths, e.g. price 100, quantity 3, Discount 8 gives 100*3*8/10 = 240,
    /// and the cast truncates any fraction. On a shortfall only cash and badge currencies get a
    /// prompt; other types fail silently.
    /// </summary>
    bool CheckCostNotEnough(int num)
    {
        int cost = (int)(mPrice * num * mShopData.Discount / 10.0f);
        if (cost > mCurCurrencyNum)
        {
            if (mCurrencyType == RolePropertysType.RPT_CASH)
            {
                ShowNotEnoughDiamond(cost);
            }
            else if (mCurrencyType == RolePropertysType.RPT_BADGE)
            {
                ShowNotEnoughHuiZhang(cost);
            }


            return false;
        }
        return true;
    }

    void OnClickMaxNum(GameObject go)
    {
        // Reads type, balance and price afresh from config and player data rather than the cached
        // fields.
        RolePropertysType type = Common.GetShopGoodsCurrencyType(EnumShopType.SHOP_COMMON, mShopData.CfgId);

        int num = (int)Common.GetCurCurrencyNumByType(type);
        int price = Common.GetShopGoodsPrice(EnumShopType.SHOP_COMMON, mShopData.CfgId);
        if (price == 0)
        {
            Debug.LogError("price is zero");
            return;
        }
        // Undiscounted division, e.g. balance 2500 and price 300 give 8; SetBuyNum then rechecks
        // the discounted cost against the cached balance.
        int max = num / price;
        if (max > 999)
        {
            max = 999;
        }
        SetBuyNum(max);
    }

    void OnBuyGoods(SShopCommonBuyGood obj)
    {
        AlertBox.Show("购买成功");
        ViewManager.Ins.Destroy<UIShopBuyGoods>();
    }
    void OnClickNumAdd(GameObject go)
    {
        int num = mCurBuyNum + 1;
        if (num > 999)
        {
            num = 999;
        }
        SetBuyNum(num);

    }
    void OnClickNumMinus(GameObject go)
    {
        // Keeps the quantity at 1 or more.
        if (mCurBuyNum - 1 <= 0)
        {
            return;
        }

        SetBuyNum(mCurBuyNum - 1);
    }
    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopBuyGoods>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        NGUITools.AddWidgetCollider(transform.gameObject);
        // Moves the collider's centre to z = 1 while keeping its x and y.
        Vector3 center = transform.gameObject.GetComponent<BoxCollider>().center;
        transform.gameObject.GetComponent<BoxCollider>().center = new Vector3(center.x, center.y, 1);
        // param must be a boxed int; null or any other type makes this unboxing throw.
        mIndex = (int)param;       
        mShopData = CfgGenericity<ShopCommonCfg>.AllList[mIndex];
        mCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.SHOP_COMMON, mShopData.CfgId);
        mCurCurrencyNum = (int)Common.GetCurCurrencyNumByType(mCurrencyType);
        mPrice = Common.GetShopGoodsPrice(EnumShopType.SHOP_COMMON, mShopData.CfgId);
        ShowData();
    }


    void ShowData()
    {
        int id = mShopData.GoodID;
        GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(id);
        SetUISpriteName(mSpriteRightIcon.gameObject, cfg.atlas, cfg.Image);
        mLabelRightName.text = cfg.Name;
        mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", cfg.Desc);

        SetDefaultBuyNum();

       
        RolePropertysType type = Common.GetShopGoodsCurrencyType(EnumShopType.SHOP_COMMON, mShopData.CfgId);

        // The currency icon config is keyed by the enum's integer value.
        MoneyIconCfg moneyCfg = CfgGenericity<MoneyIconCfg>.Get((int)type);
        SetUISpriteName(mSpriteRightCurrencyType.gameObject, moneyCfg.MoneyAtlasName, moneyCfg.MoneySpriteName);
    }

    void SetDefaultBuyNum()
    {
        RolePropertysType currencyType = Common.GetShopGoodsCurrencyType(EnumShopType.SHOP_COMMON, mShopData.CfgId);

        int curCurrencyNum = (int)Common.GetCurCurrencyNumByType(currencyType);
        int price = Common.GetShopGoodsPrice(EnumShopType.SHOP_COMMON, mShopData.CfgId);

        int defalutNum = 0;
        // Passes 0 when even one unit is unaffordable, which SetBuyNum then shows as 1 with a red
        // price.
        if (price <= curCurrencyNum)
        {
            defalutNum = 1;
        }
        SetBuyNum(defalutNum);

    }

    void SetBuyNum(int num)
    {
        if (num < 0)
        {
            return;
        }

        // A zero quantity costs 0 and always passes this check.
        if (!CheckCostNotEnough(num))
        {
            return;
        }
        mCurBuyNum = num;
        // A request for 0 is stored as 1.
        mCurBuyNum = mCurBuyNum == 0 ? 1 : mCurBuyNum;
        int limitNum = 0;
        if (mShopData.buyDayLimit == 0)
        {
            mLabelRightBuyNum.text = string.Format("{0}", mCurBuyNum);
        }
        else
        {
            limitNum = mShopData.buyDayLimit;
            // Remaining allowance is the daily limit minus today's purchases, e.g. limit 5 with 3
            // logged leaves 2, so a request for 4 shows "2/2".
            if (Singleton<ShopMunitions>.Instance.lstBuyLog.ContainsKey(mShopData.CfgId))
            {    limitNum -=Singleton<ShopMunitions>.Instance.lstBuyLog[mShopData.CfgId];
            }
            mCurBuyNum = mCurBuyNum > limitNum ? limitNum : mCurBuyNum;
            mLabelRightBuyNum.text = string.Format("{0}/{1}", mCurBuyNum, limitNum);

        }

        // Price label turns red (f0423c) when the discounted total exceeds the cached balance,
        // white otherwise.
        int needCurrencyNum = (int)(mPrice * mCurBuyNum * mShopData.Discount / 10.0f);
        if (needCurrencyNum > mCurCurrencyNum)
        {
            mLabelRihgtPrice.text = string.Format("[f0423c]{0}[-]", needCurrencyNum);
        }
        else
        {
            mLabelRihgtPrice.text = string.Format("[ffffff]{0}[-]", needCurrencyNum);
        }
    }
}
