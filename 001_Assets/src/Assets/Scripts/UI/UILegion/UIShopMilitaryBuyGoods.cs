/*
 * Runs a popup for buying one military-shop munitions item. onShow receives the item's index,
 * loads its shop record and config, caches the currency type, balance and unit price, then fills
 * the icon, name and description. Every quantity button goes through SetBuyNum, which checks the
 * shop limit and affordability before it updates the count and price labels. Buying asks
 * ShopMunitions to purchase by index. The purchase notification, subscribed in Awake and removed
 * in onDestroy, closes the popup and refreshes UIShopMilitary.
 */
using System;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using cfg;
using GameServer.Proto.Commom;
using Assets.Scripts.ShopMunitions;

public class UIShopMilitaryBuyGoods : View
{
    private UISprite mSpriteRightIcon;
    private UILabel mLabelRightName;
    private UILabel mLabelRightDesc;
    private UILabel mLabelRightBuyNum;
    private UISprite mSpriteRightCurrencyType;
    private UILabel mLabelRihgtPrice;

    private MsgGoodMunitions mGoodsInfo;
    private ShopMunitionsGoodCfg mGoodsCfg;
    private int mCurBuyNum;
    /// <summary>
    /// Index into ShopMunitions' selection list, taken from the onShow parameter and sent as-is in
    /// the buy request.
    /// </summary>
    private int mIndex;
    RolePropertysType mCurrencyType;
    /// <summary>
    /// Balance and price cached once in onShow; CheckCostNotEnough and the price label use these,
    /// while SetDefaultBuyNum and OnClickMaxNum query fresh values.
    /// </summary>
    private int mCurCurrencyNum;
    private int mPrice;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);

        FindObjs();
        AddDelegate();
        this.gameObject.AddComponent<UIMask>();
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
	
    private void FindObjs()
    {
        mSpriteRightIcon = this.transform.Find("QB/Up/GoodsIcon/GoodsIcon").GetComponent<UISprite>();
        mLabelRightName = this.transform.Find("QB/Up/txt_Name").GetComponent<UILabel>();
        mLabelRightDesc = this.transform.Find("QB/Mid/txt_JieSao").GetComponent<UILabel>();
        mLabelRightBuyNum = this.transform.Find("QB/Mid1/ZengJia/txt_Number ").GetComponent<UILabel>();
        mSpriteRightCurrencyType = this.transform.Find("QB/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelRihgtPrice = this.transform.Find("QB/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();

        // Several paths contain trailing or embedded spaces, so they must match the prefab's
        // object names exactly or Find returns null.
        UIEventListener.Get(this.transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;
        UIEventListener.Get(this.transform.Find("QB/Mid1/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;
        UIEventListener.Get(this.transform.Find("QB/Mid1/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;
        UIEventListener.Get(this.transform.Find("QB/Mid1/bnt_Max").gameObject).onClick = OnClickMaxNum;
        UIEventListener.Get(this.transform.Find("QB/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;
    }

    private void AddDelegate()
    {
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify += OnBuyGoods;
    }

    private void RemoveDelegate()
    {
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify -= OnBuyGoods;
    }

    private void OnClickBuy(GameObject go)
    {
        if (mCurBuyNum == 0)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("购买数量不能为0", 54, 54, 54, 255);
            return;
        }
        // The affordability check runs again at click time, showing the matching shortage popup if
        // it fails.
        if (!CheckCostNotEnough(mCurBuyNum))
        {
            return;
        }
        // The request carries only the goods index; mCurBuyNum is used here just for the local
        // cost check.
        ShopMunitions.Instance.CBuyShopMunitionGood(mIndex);
    }

    private void OnClickMaxNum(GameObject go)
    {
        RolePropertysType costType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        int curNum = (int)Common.GetCurCurrencyNumByType(costType);
        int price = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        if (price == 0)
        {
            Debug.LogError("price is zero");
            return;
        }
        // Uses the undiscounted price, so the result can be lower than what the discounted cost
        // allows. Example: balance 1000, price 300 gives 3, then it is capped at militaryGoodsNum.
        int inputNum = (int)(curNum / price);
        if (inputNum > ShopMunitions.militaryGoodsNum)
        {
            inputNum = ShopMunitions.militaryGoodsNum;
        }
        SetBuyNum(inputNum);
    }

    private void OnBuyGoods(SBuyShopMunitionGood obj)
    {
        // The purchase reply closes this popup and makes the shop list redraw from updated data.
        OnClickClose(null);
        ViewManager.Ins.GetView<UIShopMilitary>().ShowData();
    }

    private void OnClickNumAdd(GameObject go)
    {
        SetBuyNum(mCurBuyNum+1);
    }

    private void OnClickNumMinus(GameObject go)
    {
        // Stops at 1, so the minus button never brings the count to zero.
        if (mCurBuyNum - 1 == 0)
        {
            return;
        }
        SetBuyNum(mCurBuyNum-1);
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopMilitaryBuyGoods>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // A collider is added to the popup root, and its z centre is moved to 1.
        NGUITools.AddWidgetCollider(this.transform.gameObject);
        Vector3 v = this.transform.gameObject.GetComponent<BoxCollider>().center;
        this.transform.gameObject.GetComponent<BoxCollider>().center = new Vector3(v.x, v.y, 1f); 
        // The parameter must be a boxed int; anything else throws on the cast.
        mIndex = (int)param;
        mGoodsInfo = ShopMunitions.Instance.GetSelItem(mIndex);
        mGoodsCfg = CfgGenericity<ShopMunitionsGoodCfg>.Get(mGoodsInfo.IDMunitions);
        mCurrencyType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        mCurCurrencyNum = (int)Common.GetCurCurrencyNumByType(mCurrencyType);
        mPrice = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        ShowData();
    }

    private void ShowData()
    {
        int itemId = mGoodsCfg.Item.CfgId;
        GoodsCfg goodCfg = CfgGenericity<GoodsCfg>.Get(itemId);
        SetUISpriteName(mSpriteRightIcon.gameObject, goodCfg.atlas, goodCfg.Image);
        mLabelRightName.text = string.Format("{0} X {1}", goodCfg.Name, mGoodsCfg.Item.AwardNum);
        mLabelRightDesc.text = string.Format("物品介绍\n{0}", goodCfg.Desc);
        SetDefaultBuyNum();
        RolePropertysType costType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        MoneyIconCfg moneyIcon = CfgGenericity<MoneyIconCfg>.Get((int)costType);
        SetUISpriteName(mSpriteRightCurrencyType.gameObject, moneyIcon.MoneyAtlasName, moneyIcon.MoneySpriteName);
    }

    private void SetDefaultBuyNum()
    {
        RolePropertysType costType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        int curNum = (int)Common.GetCurCurrencyNumByType(costType);
        int price = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.ST_MILITARY, mGoodsCfg.CfgId);
        int num = 0;
        // Starts at 1 when one unit is affordable, otherwise passes 0, which SetBuyNum still
        // displays as 1.
        if (price <= curNum)
        {
            num = 1;
        }
        SetBuyNum(num);
    }

    private bool CheckCostNotEnough(int num)
    {
        // Cost scales with the record's DisCount over 1000. Example: price 200, num 3, DisCount
        // 800 gives 200*3*800/1000 = 480. Only diamond and HuiZhang shortages show a popup; other
        // currencies fail silently.
        int cost = (int)(mPrice * num * mGoodsInfo.DisCount / 1000f);
        if (cost > mCurCurrencyNum)
        {
            if (mCurrencyType == RolePropertysType.Role_Property_Diamond)
            {
                ShowNotEnoughDiamond(cost);
            }
            else if (mCurrencyType == RolePropertysType.Role_Property_HuiZhang)
            {
                ShowNotEnoughHuiZhang(cost);
            }
            return false;
        }
        return true;
    }

    private void SetBuyNum(int num)
    {
        if (num < 0)
        {
            return;
        }
        // Asking for more than militaryGoodsNum leaves the count unchanged and shows an alert.
        if (num > ShopMunitions.militaryGoodsNum)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("已经达到购买最大值", 54, 54, 54, 255);
            return;
        }
        // Rejects unaffordable counts, so a nonzero count reaching the lines below is always
        // affordable. A count of 0 always passes because its cost is 0.
        if (!CheckCostNotEnough(num))
        {
            return;
        }
        mCurBuyNum = num;
        // Zero is shown as 1, so mCurBuyNum is at least 1 after any accepted call.
        mCurBuyNum = mCurBuyNum == 0 ? 1 : mCurBuyNum;
        mLabelRightBuyNum.text = string.Format("{0}/{1}",mCurBuyNum, ShopMunitions.militaryGoodsNum);
        int price = (int)(mPrice * mCurBuyNum * mGoodsInfo.DisCount / 1000f);
        // This is true only when 0 was passed in and a single unit is unaffordable. The label then
        // shows the one-unit cost in red.
        if (price > mCurCurrencyNum)
        {
            mLabelRihgtPrice.text = string.Format("[f0423c]{0}[-]", price);
        }
        else
        {
            mLabelRihgtPrice.text = string.Format("[ffffff]{0}[-]",price);
        }
    }
}
