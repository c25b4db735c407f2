using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.ShopMunitions;
using cfg;

/// <summary>
/// 军需商店购买武将/武将DNA：显示武将(头像、品质、星级、名字、介绍)，选数量，检查花费后购买
/// </summary>
public class UIShopMilitaryBuyHero : View
{
    UISprite mSpriteIcon;
    UISprite mSpriteIconQuality;
    GameObject mGoStar;
    UILabel mLabelName;
    UILabel mLabelDesc;
    UILabel mLabelBuyNum;
    UISprite mSpriteCurrencyType;
    UILabel mLabelPrice;

    MsgGoodMunitions mGoodsInfo;
    ShopMunitionsGoodCfg mGoodsCfg;
    int mIndex;
    int mCurBuyNum = 0;
    RolePropertysType mCurrencyType;
    int mCurCurrencyNum;
    int mPrice;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        // Unsubscribed in onDestroy, so the shop singleton stops calling into a destroyed view.
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify += OnBuyGoods;
        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify -= OnBuyGoods;
    }

    void FindObjs()
    {
        mSpriteIcon = transform.Find("QB/Right/Up/HeroIcon/HeroIcon").GetComponent<UISprite>();
        mSpriteIconQuality = transform.Find("QB/Right/Up/HeroIcon/Frame").GetComponent<UISprite>();
        mGoStar = transform.Find("QB/Right/Up/HeroIcon/grid_StarIcon").gameObject;
        mLabelName = transform.Find("QB/Right/Up/txt_Name").GetComponent<UILabel>();
        mLabelDesc = transform.Find("QB/Right/Mid/txt_JieSao").GetComponent<UILabel>();
        mLabelBuyNum = transform.Find("QB/Right/Mid1/ZengJia/txt_Number").GetComponent<UILabel>();
        // The space in "JiGe2 /" must match the object name in the hierarchy.
        mSpriteCurrencyType = transform.Find("QB/Right/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelPrice = transform.Find("QB/Right/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();

        UIEventListener.Get(transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_minus").gameObject).onClick = go => { if (mCurBuyNum > 1) SetBuyNum(mCurBuyNum - 1); };
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_add").gameObject).onClick = go => SetBuyNum(mCurBuyNum + 1);
        UIEventListener.Get(transform.Find("QB/Right/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;
        AddComponentIfNotExist<StarSet>(mGoStar);
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        // param must be the boxed int goods index. Any other type throws here.
        mIndex = (int)param;
        mGoodsInfo = ShopMunitions.Instance.GetSelItem(mIndex);
        mGoodsCfg = CfgGenericity<ShopMunitionsGoodCfg>.Get(mGoodsInfo.IDMunitions);
        mCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.Munitions, mGoodsCfg.CfgId);
        mCurCurrencyNum = (int)Common.GetCurCurrencyNumByType(mCurrencyType);
        mPrice = Common.GetShopGoodsPrice(EnumShopType.Munitions, mGoodsCfg.CfgId);
        ShowData();
    }

    void ShowData()
    {
        //武将DNA(HeroRecover)卖的是物品，合成目标为 lstSynthetic[1]
        int heroCfgId = mGoodsCfg.Item.CfgId;
        // For HeroRecover the item id is a goods config. The hero shown is its lstSynthetic[1].
        if (mGoodsCfg.Item.AwardType == EnumRewardType.HeroRecover)
        {
            GoodsCfg dna = CfgGenericity<GoodsCfg>.Get(heroCfgId);
            heroCfgId = dna.lstSynthetic[1];
        }
        HeroCfg hero = CfgGenericity<HeroCfg>.Get(heroCfgId);
        SetUISpriteName(mSpriteIcon.gameObject, hero.HeroModelCfg.headAtlas, hero.HeroModelCfg.headSprite);
        SetUISpriteName(mSpriteIconQuality.gameObject, HeadFrameAtlas, HeadFrame + hero.Quality);
        mGoStar.GetComponent<StarSet>().SetNum(hero.StarLevel);
        mLabelName.text = Common.GetColorStringAsPinZhi(hero.Quality, hero.Name);
        if (mGoodsCfg.Item.AwardNum > 1)
            mLabelName.text = string.Format("{0} X {1}", mLabelName.text, mGoodsCfg.Item.AwardNum);
        mLabelDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", hero.Desc);

        MoneyIconCfg moneyIcon = CfgGenericity<MoneyIconCfg>.Get((int)mCurrencyType);
        SetUISpriteName(mSpriteCurrencyType.gameObject, moneyIcon.MoneyAtlasName, moneyIcon.MoneySpriteName);
        // Starts at 1 if one unit is affordable. Otherwise 0 is passed, which passes the cost
        // check and is stored as 1 with a red price.
        SetBuyNum(mPrice <= mCurCurrencyNum ? 1 : 0);
    }

    bool CheckCostNotEnough(int num)
    {
        // DisCount is in thousandths. Price 200, count 3 and DisCount 800 give 480, truncated.
        int cost = (int)(mPrice * num * mGoodsInfo.DisCount / 1000f);
        // Returns true when affordable. When not, it shows a tip for diamonds or honour and
        // returns false.
        if (cost > mCurCurrencyNum)
        {
            if (mCurrencyType == RolePropertysType.ROLE_PROP_MONEY)
                ShowNotEnoughDiamond(cost);
            else if (mCurrencyType == RolePropertysType.ROLE_PROP_HONOUR)
                ShowNotEnoughHuiZhang(cost);
            return false;
        }
        return true;
    }

    void SetBuyNum(int num)
    {
        // Rejected counts leave mCurBuyNum unchanged.
        if (num < 0)
            return;
        if (num > ShopMunitions.militaryGoodsNum)
        {
            AlertBox.Show("已经达到最大值");
            return;
        }
        if (!CheckCostNotEnough(num))
            return;
        // 0 is stored and shown as 1.
        mCurBuyNum = num == 0 ? 1 : num;
        mLabelBuyNum.text = string.Format("{0}/{1}", mCurBuyNum, ShopMunitions.militaryGoodsNum);
        int price = (int)(mPrice * mCurBuyNum * mGoodsInfo.DisCount / 1000f);
        mLabelPrice.text = string.Format(price > mCurCurrencyNum ? "[f0423c]{0}[-]" : "[ffffff]{0}[-]", price);
    }

    void OnClickBuy(GameObject go)
    {
        // mCurBuyNum stays 0 only until ShowData has run.
        if (mCurBuyNum == 0)
        {
            AlertBox.Show("购买数量不能为0");
            return;
        }
        if (!CheckCostNotEnough(mCurBuyNum))
            return;
        // Only the goods index is sent. The chosen count is not part of this call.
        ShopMunitions.Instance.CBuyShopMunitionGood(mIndex);
    }

    /// <summary>
    /// A server reply closes this view and refreshes the shop list.
    /// </summary>
    void OnBuyGoods(SBuyShopMunitionGood obj)
    {
        OnClickClose(null);
        ViewManager.Ins.GetView<UIShopMilitary>().ShowData();
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopMilitaryBuyHero>();
    }
}
