/*
 * Shows a confirmation dialog for buying one of two currencies with Yuanbao, chosen by the
 * CurrencyType passed to onShow. onShow stores the type and calls ShowData, which fills the icons
 * and labels and computes NeedCostZhuangShi from today's purchase count held by RoleMgr. OnClickOk
 * then reads that cached cost and the same daily count. It refuses when the daily limit is reached
 * or Yuanbao is short; otherwise it sends the purchase request to ShopMunitions and closes the
 * dialog.
 */
using UnityEngine;
using cfg;
using Assets.Scripts.UI;
using Assets.Scripts.Role;
using Assets.Scripts.ShopMunitions;

public class UIShopBuyCurrency : Assets.Scripts.UI.View
{
    private UISprite mSpriteCostIcon;
    private UILabel mLabelCostNum;
    private UISprite mSpriteBuyCurrencyIcon;
    private UILabel mLabelBuyCurrencyNum;
    private UILabel mLabelBuyLimit;

    /// <summary>
    /// Selects which branch ShowData and OnClickOk take; a value of this enum must be passed boxed
    /// as the onShow parameter.
    /// </summary>
    public enum CurrencyType
    {
        Crystal,
        Engergy,
    }
    private CurrencyType _mCurrencyType;

    /// <summary>
    /// Registers the view with ViewManager before looking up its child widgets and wiring the two
    /// buttons, then adds a UIMask component to the dialog's object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }


    private void FindObjs()
    {
        mLabelBuyLimit = transform.Find("QB/txt_JRYiGouMai").GetComponent<UILabel>();
        mSpriteCostIcon = transform.Find("QB/Mid/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelCostNum = transform.Find("QB/Mid/JiGe2 /txt_ShuL").GetComponent<UILabel>();
        mSpriteBuyCurrencyIcon = transform.Find("QB/Mid/JiaGe/ShuiTelvarelIcon").GetComponent<UISprite>();
        mLabelBuyCurrencyNum = transform.Find("QB/Mid/JiaGe/txt_ShuL").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("QB/btn/btn_sure").gameObject).onClick = OnClickOk;
        UIEventListener.Get(transform.Find("QB/btn/btn_ cancel").gameObject).onClick = OnClickCancel;

    }

    private void OnClickCancel(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopBuyCurrency>();
    }

    /// <summary>
    /// Runs the same two checks for either type: first the daily count against its limit, then
    /// Yuanbao against the cost ShowData cached. Either failure shows a prompt and returns with the
    /// dialog still open; only a sent request falls through to the Destroy call.
    /// </summary>
    private void OnClickOk(GameObject go)
    {
        if (_mCurrencyType == CurrencyType.Crystal)
        {
            var buyTimes = Singleton<RoleMgr>.Instance.BuyCrystalDayCount;
            if (buyTimes >= Consts.CrystalBuyLimit)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("今日购买次数已用完");
                return;
            }
            var cost = NeedCostZhuangShi;
            if (!(Singleton<RoleMgr>.Instance.Yuanbao >= cost))
            {
                View.ShowNotEnoughDiamond((int)cost);
                return;
            }
            Singleton<ShopMunitions>.Instance.RequestBuyItem(GameServer.Proto.Public.EnumBuyOther.Gold);
        }
        else if (_mCurrencyType == CurrencyType.Engergy)
        {
            var buyTimes = Singleton<RoleMgr>.Instance.BuyEnergyDayCount;
            if (buyTimes >= Consts.EnergyBuyLimit)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("今日购买次数已用完");
                return;
            }
            var cost = NeedCostZhuangShi;
            if (!(Singleton<RoleMgr>.Instance.Yuanbao >= cost))
            {
                View.ShowNotEnoughDiamond((int)cost);
                return;
            }
            Singleton<ShopMunitions>.Instance.RequestBuyItem(GameServer.Proto.Public.EnumBuyOther.Engergy);
        }
        ViewManager.Ins.Destroy<UIShopBuyCurrency>();
    }

    /// <summary>
    /// The cast unboxes param, so it must be a CurrencyType value; a null param only logs an error
    /// and leaves the labels unfilled.
    /// </summary>
    protected override void onShow(object param = null, System.Type childView = null)
    {
        if (param != null)
        {
            _mCurrencyType = (CurrencyType)param;
            ShowData();
        }
        else
        {
            GameDebug.LogError("--->UIShopBuyCurrency.onShow param is NULL!");
        }
    }

    /// <summary>
    /// Cost of the next purchase, written by ShowData and read by OnClickOk, so it reflects the
    /// daily count at the moment the dialog was shown.
    /// </summary>
    private int NeedCostZhuangShi;
    private void ShowData()
    {
        if (_mCurrencyType == CurrencyType.Crystal)
        {
            var moneyCfg = CfgGenericity<MoneyIconCfg>.Get(6);
            SetUISpriteName(mSpriteBuyCurrencyIcon.gameObject, moneyCfg.MoneyAtlasName, moneyCfg.MoneySpriteName);
            var buyTimes = Singleton<RoleMgr>.Instance.BuyCrystalDayCount;
            // The price doubles with every purchase made today: with a base cost of 50 and two
            // buys so far, 50 * 2^2 = 200.
            NeedCostZhuangShi = Consts.CrystalBuyCost * (int)System.Math.Pow(2, buyTimes);
            mLabelCostNum.text = NeedCostZhuangShi.ToString();
            mLabelBuyCurrencyNum.text = CfgGenericity<Consts>.Get(30004).content;
            mLabelBuyLimit.text = string.Format("今日已购买次数{0}/{1}", Singleton<RoleMgr>.Instance.BuyCrystalDayCount, Consts.CrystalBuyLimit);
        }
        else if (_mCurrencyType == CurrencyType.Engergy)
        {
            var moneyCfg = CfgGenericity<MoneyIconCfg>.Get(7);
            SetUISpriteName(mSpriteBuyCurrencyIcon.gameObject, moneyCfg.MoneyAtlasName, moneyCfg.MoneySpriteName);
            var buyTimes = Singleton<RoleMgr>.Instance.BuyEnergyDayCount;
            NeedCostZhuangShi = Consts.EnergyBuyCost * (int)System.Math.Pow(2, buyTimes);
            mLabelCostNum.text = NeedCostZhuangShi.ToString();
            mLabelBuyCurrencyNum.text = CfgGenericity<Consts>.Get(30006).content;
            mLabelBuyLimit.text = string.Format("今日已购买次数{0}/{1}", Singleton<RoleMgr>.Instance.BuyEnergyDayCount, Consts.EnergyBuyLimit);


        }
    }
}
