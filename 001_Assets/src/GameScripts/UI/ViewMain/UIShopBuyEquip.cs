/*
 * Shows the purchase dialog for one common-shop entry, picked by its index into
 * ShopCommonCfgs.AllList. onShow caches the entry, its currency type, the player's amount of that
 * currency and the unit price. ShowData then fills a left panel describing the item or the
 * equipment it advances, and a right panel with the entry itself, the purchase count and the total
 * cost. Every change of count goes through SetBuyNum, which rejects unaffordable counts, clamps to
 * the remaining daily limit and repaints the price. Buying sends a request to ShopMunitions, and
 * the dialog closes when its OnBuyGoodsNotify event reports a purchase.
 */
using UnityEngine;
using cfg;
using GameDebug = GameDebug;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using Assets.Scripts.Card;

public class UIShopBuyEquip : Assets.Scripts.UI.View
{
    private UISprite mSpriteLeftIcon;
    private UISprite mSpriteLeftFrame;
    private UISprite mSpriteRightFrame;
    private UILabel mLabelLeftTitle;
    private GameObject mGoLeftTitleBk;
    private UILabel mLabelLeftName;
    private UILabel mLabelLeftPiece;
    private UISprite mSpriteLeftPropIcon;
    private UILabel mLabelLeftPropValue;
    private UILabel mLabelLeftDesc;
    private UISprite mSpriteLeftHeroIcon;
    private GameObject mGoLeftHeroStar;
    private UILabel mLabelLeftHeroName;
    private UILabel mLabelLeftHeroDesc;
    private GameObject mGoLeftHero;
    private UISprite mSpriteRightIcon;
    private UILabel mLabelRightName;
    private UILabel mLabelRightDesc;
    private UILabel mLabelRightBuyNum;
    private UISprite mSpriteRightCurrencyType;
    private UILabel mLabelRihgtPrice;
    private UIProgressBar mProgressPiece;
    private UILabel mLabelHeroName;
    private UILabel mLabelRightIconTitle;
    private GameObject mGoRightIconTitleBk;
    private GameObject mGoLeftQuantity;

    /// <summary>
    /// Shop entry being shown, set in onShow from the index; every later lookup uses its CfgId,
    /// GoodID and related fields.
    /// </summary>
    private ShopCommonCfg mShopData;
    /// <summary>
    /// Count the player will buy; only SetBuyNum writes it.
    /// </summary>
    private int mCurBuyNum;
    private int mIndex;
    /// <summary>
    /// Id handed to ItemGetPanel by OnClickDNA: the equipment id for an equipment entry, the good
    /// id for a material entry.
    /// </summary>
    private int mEquipId;
    private GameServer.Proto.Commom.RolePropertysType mCurrencyType;
    /// <summary>
    /// Amount of the entry's currency cached in onShow; the cost checks compare against this
    /// snapshot, not a fresh read.
    /// </summary>
    private int mCurCurrencyNum;
    private int mPrice;

    /// <summary>
    /// Subscribes to the shop's purchase notification through AddDelegate; onDestroy removes it
    /// again, so the two calls must stay paired or the handler keeps being called after the view is
    /// gone.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    /// <summary>
    /// Each path must match the prefab hierarchy exactly, including the spaces in names such as
    /// "JiGe2 " and "bnt_close "; Transform.Find returns null on a mismatch and the following call
    /// then throws.
    /// </summary>
    private void FindObjs()
    {
        mSpriteLeftIcon = transform.Find("QB/Lift/Up/ZhuangBeiIcon/ZhuangBeiIcon").GetComponent<UISprite>();
        mLabelLeftTitle = transform.Find("QB/Lift/Up/ZhuangBeiIcon/txt_DNA").GetComponent<UILabel>();
        mGoLeftTitleBk = transform.Find("QB/Lift/Up/ZhuangBeiIcon/PromptBox").gameObject;
        mSpriteLeftFrame = transform.Find("QB/Lift/Up/ZhuangBeiIcon/Frame").GetComponent<UISprite>();
        mLabelLeftName = transform.Find("QB/Lift/Up/txt_Name").GetComponent<UILabel>();
        mLabelLeftPiece = transform.Find("QB/Lift/Up/Quantity/txt_own").GetComponent<UILabel>();
        mProgressPiece = transform.Find("QB/Lift/Up/Quantity/Progress").GetComponent<UIProgressBar>();
        mSpriteLeftPropIcon = transform.Find("QB/Lift/Low/GongJiMiaoSu/Attack/AttackIcon").GetComponent<UISprite>();
        mLabelLeftPropValue = transform.Find("QB/Lift/Low/GongJiMiaoSu/Attack/txt_Number").GetComponent<UILabel>();
        mLabelLeftDesc = transform.Find("QB/Lift/Low/GongJiMiaoSu/scrollText_AttackDesc/txt_AttackDesc").GetComponent<UILabel>();
        mSpriteLeftHeroIcon = transform.Find("QB/Lift/Low/Hero/HEROIcon").GetComponent<UISprite>();
        mGoLeftHeroStar = transform.Find("QB/Lift/Low/Hero/grid_StarIcon").gameObject;
        mLabelLeftHeroName = transform.Find("QB/Lift/Low/Hero/txt_Titles").GetComponent<UILabel>();
        mLabelLeftHeroDesc = transform.Find("QB/Lift/Low/Hero/scrollText_HeroDesc/txt_HeroDesc").GetComponent<UILabel>();
        mLabelHeroName = transform.Find("QB/Lift/Low/Hero/txt_HeroName").GetComponent<UILabel>();
        mGoLeftHero = transform.Find("QB/Lift/Low/Hero").gameObject;
        mSpriteRightIcon = transform.Find("QB/Right/Up/ZhuangBeiIcon/ZhuangBeiIcon").GetComponent<UISprite>();
        mSpriteRightFrame = transform.Find("QB/Right/Up/ZhuangBeiIcon/Frame").GetComponent<UISprite>();
        mLabelRightName = transform.Find("QB/Right/Up/txt_Name").GetComponent<UILabel>();
        mLabelRightDesc = transform.Find("QB/Right/Mid/txt_JieSao").GetComponent<UILabel>();
        mLabelRightBuyNum = transform.Find("QB/Right/Mid1/ZengJia/txt_Number").GetComponent<UILabel>();
        mSpriteRightCurrencyType = transform.Find("QB/Right/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelRihgtPrice = transform.Find("QB/Right/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();
        mLabelRightIconTitle = transform.Find("QB/Right/Up/ZhuangBeiIcon/txt_DNA").GetComponent<UILabel>();
        mGoRightIconTitleBk = transform.Find("QB/Right/Up/ZhuangBeiIcon/PromptBox").gameObject;
        mGoLeftQuantity = transform.Find("QB/Lift/Up/Quantity").gameObject;

        // Placeholder text until SetBuyNum writes the real count during onShow.
        mLabelRightBuyNum.text = string.Format("{0}/{1}", 0, 0);

        UIEventListener.Get(transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/bnt_Max").gameObject).onClick = OnClickMaxNum;
        UIEventListener.Get(transform.Find("QB/Right/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;
        UIEventListener.Get(transform.Find("QB/Lift/Up/Quantity/Add").gameObject).onClick = OnClickDNA;
        // StarSet is added here so ShowLeftData can fetch it to set the hero's star count.
        mGoLeftHeroStar.AddComponent<StarSet>();
    }

    /// <summary>
    /// Opens ItemGetPanel for mEquipId, which ShowLeftData sets, so this relies on onShow having
    /// run first.
    /// </summary>
    private void OnClickDNA(GameObject go)
    {
        ViewManager.Ins.ShowView<ItemGetPanel>(600, mEquipId);
    }

    /// <summary>
    /// Rechecks affordability with the current count before sending the purchase; success is
    /// handled later in OnBuyGoods, not here.
    /// </summary>
    private void OnClickBuy(GameObject go)
    {
        if (mCurBuyNum == 0)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("购买数量不能为0");
            return;
        }
        if (!CheckCostNotEnough(mCurBuyNum))
        {
            return;
        }
        Singleton<ShopMunitions>.Instance.BuyShopCommonGood(mShopData.CfgId, mCurBuyNum);
    }

    /// <summary>
    /// Picks the largest count the player's currency covers at the undiscounted price, capped at
    /// 999: with 1000 currency and a price of 30 it asks for 33. SetBuyNum may still reject or
    /// clamp that count.
    /// </summary>
    private void OnClickMaxNum(GameObject go)
    {
        var currencyType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        var curCurNum = (int)Common.GetCurCurrencyNumByType(currencyType);
        var price = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        if (price == 0)
        {
            Debug.LogError("price is zero");
            return;
        }
        var num = curCurNum / price;
        if (num > 999)
        {
            num = 999;
        }
        SetBuyNum(num);
    }

    /// <summary>
    /// Adds one, capped at 999; SetBuyNum leaves the count unchanged if the new total is
    /// unaffordable.
    /// </summary>
    private void OnClickNumAdd(GameObject go)
    {
        var curNum = mCurBuyNum;
        curNum += 1;
        if (curNum > 999)
        {
            curNum = 999;
        }
        SetBuyNum(curNum);
    }

    private void OnClickNumMinus(GameObject go)
    {
        var curNum = mCurBuyNum;
        // Stops at 1 so the count never drops to 0 through this button; a count of 0 would give
        // -1, which SetBuyNum ignores.
        if (curNum - 1 == 0)
        {
            return;
        }
        SetBuyNum(curNum - 1);
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopBuyEquip>();
    }

    private void AddDelegate()
    {
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify += OnBuyGoods;
    }

    private void RemoveDelegate()
    {
        Singleton<ShopMunitions>.Instance.OnBuyGoodsNotify -= OnBuyGoods;
    }

    /// <summary>
    /// Shows a success alert and closes the dialog whenever ShopMunitions reports a purchase.
    /// </summary>
    private void OnBuyGoods(GameServer.Proto.Protocol.SShopCommonBuyGood obj)
    {
        Assets.Scripts.MsgAlert.AlertBox.Show("购买成功");
        ViewManager.Ins.Destroy<UIShopBuyEquip>();
    }

    private void OnClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopBuyHero>();
    }

    /// <summary>
    /// Order matters: the currency type, the player's amount and the price must be cached before
    /// ShowData, because SetBuyNum and CheckCostNotEnough read these fields.
    /// </summary>
    protected override void onShow(object param = null, System.Type childView = null)
    {
        NGUITools.AddWidgetCollider(transform.gameObject);
        var col = gameObject.GetComponent<BoxCollider>().center;
        // Keeps the collider's x and y center and sets its z to 1.
        gameObject.GetComponent<BoxCollider>().center = new Vector3(col.x, col.y, 1);
        // Unboxing cast: param must be a boxed int index into ShopCommonCfgs.AllList.
        mIndex = (int)param;
        mShopData = ShopCommonCfgs.AllList[mIndex];
        mCurrencyType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        mCurCurrencyNum = (int)Common.GetCurCurrencyNumByType(mCurrencyType);
        mPrice = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        ShowData();
    }

    /// <summary>
    /// Fills the left panel. For an equipment entry, id is the equipment and goodid its advance
    /// material; for a material entry, goodid is the entry and id is element 1 of its lstSynthetic
    /// list. The owned count always comes from the backpack entry for goodid, or 0 if there is
    /// none.
    /// </summary>
    private void ShowLeftData()
    {
        var type = (GameServer.Proto.Commom.EnumRewardType)mShopData.GoodTypeMain;
        var id = 0;
        var goodid = 0;
        if (type == GameServer.Proto.Commom.EnumRewardType.equipment)
        {
            id = mShopData.GoodID;
            mEquipId = id;
            goodid = cfg.EquipmentCfgs.Get(id).AdvanceGoodId;
        }
        else if (type == GameServer.Proto.Commom.EnumRewardType.materieral)
        {
            goodid = mShopData.GoodID;
            mEquipId = goodid;
            id = cfg.GoodsCfgs.Get(goodid).lstSynthetic[1];
        }
        var curPiece = 0;
        if (Singleton<BackpackMgr>.Instance.Items.ContainsKey(goodid))
        {
            curPiece = Singleton<BackpackMgr>.Instance.Items[goodid].Count;
        }
        // Material entries show the progress block. The needed count comes from an owned equipment
        // in the same GroupID via AdvacMaterialNeed, otherwise from the config's AdvanceGoodCount.
        // With 3 owned and 10 needed, the label reads 3/10 and the bar 0.3.
        if (type == GameServer.Proto.Commom.EnumRewardType.materieral)
        {
            var goodCfg = cfg.GoodsCfgs.Get(goodid);
            var equipid = goodCfg.lstSynthetic[1];
            var tempEquipCfg = cfg.EquipmentCfgs.Get(equipid);
            mGoLeftQuantity.SetActive(true);
            mLabelLeftTitle.gameObject.SetActive(true);
            mGoLeftTitleBk.SetActive(true);
            var owmEquip = Singleton<EquipmentMgr>.Instance.Equipments.Find(s => s.EquipmentCfg.GroupID == tempEquipCfg.GroupID);
            if (owmEquip != null)
            {
                var needCount = owmEquip.AdvacMaterialNeed;
                // -1 marks an owned equipment with nothing left to advance, so the bar is shown
                // full.
                if (needCount != -1)
                {
                    mLabelLeftPiece.text = string.Format("{0}/{1}", curPiece, needCount);
                    if (needCount == 0)
                    {
                        Debug.LogError("wrong value");
                    }
                    mProgressPiece.value = 1.0f * curPiece / needCount;
                }
                else
                {
                    mLabelLeftPiece.text = "已达最高品质";
                    mProgressPiece.value = 1.0f;
                }
            }
            else
            {
                var needCount = tempEquipCfg.AdvanceGoodCount;
                mLabelLeftPiece.text = string.Format("{0}/{1}", curPiece, needCount);
                if (needCount == 0)
                {
                    Debug.LogError("wrong value");
                }
                mProgressPiece.value = 1.0f * curPiece / needCount;
            }
            // Icon, name and frame come from the material's goods config, while the stat value and
            // description come from the equipment it belongs to.
            SetUISpriteName(mSpriteLeftIcon.gameObject, goodCfg.atlas, goodCfg.Image);
            mLabelLeftName.text = Common.GetColorStringAsPinZhi(goodCfg.Quality, goodCfg.Name);
            SetUISpriteName(mSpriteLeftFrame.gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", goodCfg.Quality));
            SetUISpriteName(mSpriteLeftPropIcon.gameObject, "CommonUIAtlas", EquipmentMgr.GetEquipProIconName(goodCfg.SubType));
            mLabelLeftPropValue.text = tempEquipCfg.AddProVal.ToString();
            mLabelLeftDesc.text = string.Format("[3a89ab]具体描述 [-][c4dadf]{0}[-]", tempEquipCfg.Desc);
            // The hero block appears only when the equipment has a privilege skill; its name and
            // description are read from the skill config entry for Privilege.
            if (tempEquipCfg.PrivilegeSkill != null)
            {
                mGoLeftHero.SetActive(true);
                var hero = tempEquipCfg.PrivilegeHero;
                SetUISpriteName(mSpriteLeftHeroIcon.gameObject, "Head", hero.HeroModelCfg.headSprite);
                mGoLeftHeroStar.GetComponent<StarSet>().SetNum(hero.StarLevel);
                mLabelHeroName.text = Common.GetColorStringAsPinZhi(hero.Quality, hero.Name);
                var skillID = tempEquipCfg.Privilege;
                var skillName = ((cfg.SkillCfg)(cfg.SkillCfgs.Get(skillID) as cfg.PassiveSkillCfg)).Name;
                var skillDesc = ((cfg.SkillCfg)(cfg.SkillCfgs.Get(skillID) as cfg.PassiveSkillCfg)).Desc;
                mLabelLeftHeroName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, skillName);
                mLabelLeftHeroDesc.text = "[c4dadf]" + skillDesc + "[-]";
            }
            else
            {
                mGoLeftHero.SetActive(false);
            }
        }
        else
        {
            // Equipment entries hide the progress block and title; the piece label and bar are
            // still written but stay hidden.
            mGoLeftQuantity.SetActive(false);
            mLabelLeftTitle.gameObject.SetActive(false);
            mGoLeftTitleBk.SetActive(false);
            var tempEquipCfg = cfg.EquipmentCfgs.Get(id);
            var needCount = tempEquipCfg.AdvanceGoodCount;
            mLabelLeftPiece.text = string.Format("{0}/{1}", curPiece, needCount);
            if (needCount == 0)
            {
                Debug.LogError("wrong value");
            }
            mProgressPiece.value = 1.0f * curPiece / needCount;
            SetUISpriteName(mSpriteLeftIcon.gameObject, tempEquipCfg.Icon, tempEquipCfg.IconName);
            mLabelLeftName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, tempEquipCfg.Name);
            SetUISpriteName(mSpriteLeftPropIcon.gameObject, "CommonUIAtlas", EquipmentMgr.GetEquipProIconName(tempEquipCfg.ProType));
            SetUISpriteName(mSpriteLeftFrame.gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", tempEquipCfg.Quality));
            mLabelLeftPropValue.text = tempEquipCfg.AddProVal.ToString();
            mLabelLeftDesc.text = string.Format("[3a89ab]具体描述 [-][c4dadf]{0}[-]", tempEquipCfg.Desc);
            if (tempEquipCfg.PrivilegeSkill != null)
            {
                mGoLeftHero.SetActive(true);
                var hero = tempEquipCfg.PrivilegeHero;
                SetUISpriteName(mSpriteLeftHeroIcon.gameObject, "Head", hero.HeroModelCfg.headSprite);
                mGoLeftHeroStar.GetComponent<StarSet>().SetNum(hero.StarLevel);
                mLabelHeroName.text = Common.GetColorStringAsPinZhi(hero.Quality, hero.Name);
                var skillID = tempEquipCfg.Privilege;
                var skillName = ((cfg.SkillCfg)(cfg.SkillCfgs.Get(skillID) as cfg.PassiveSkillCfg)).Name;
                var skillDesc = ((cfg.SkillCfg)(cfg.SkillCfgs.Get(skillID) as cfg.PassiveSkillCfg)).Desc;
                mLabelLeftHeroName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, skillName);
                mLabelLeftHeroDesc.text = "[c4dadf]" + skillDesc + "[-]";
            }
            else
            {
                mGoLeftHero.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the right panel from the entry itself, then sets the starting count and the currency
    /// icon. An entry of another type skips the icon, name and description and goes straight to the
    /// count.
    /// </summary>
    private void ShowRightData()
    {
        var type = (GameServer.Proto.Commom.EnumRewardType)mShopData.GoodTypeMain;
        if (type == GameServer.Proto.Commom.EnumRewardType.equipment)
        {
            mLabelRightIconTitle.gameObject.SetActive(false);
            mGoRightIconTitleBk.SetActive(false);
            var id = mShopData.GoodID;
            var tempEquipCfg = cfg.EquipmentCfgs.Get(id);
            SetUISpriteName(mSpriteRightIcon.gameObject, tempEquipCfg.Icon, tempEquipCfg.IconName);
            SetUISpriteName(mSpriteRightFrame.gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", tempEquipCfg.Quality));
            mLabelRightName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, tempEquipCfg.Name);
            // buyUnit is the amount one purchase gives; above 1 it is appended to the name, e.g.
            // "Name X 5".
            if (mShopData.buyUnit > 1)
            {
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mShopData.buyUnit);
            }
            mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", tempEquipCfg.Desc);
        }
        else if (type == GameServer.Proto.Commom.EnumRewardType.materieral)
        {
            mLabelRightIconTitle.gameObject.SetActive(true);
            mGoRightIconTitleBk.SetActive(true);
            var id = mShopData.GoodID;
            var tempGoodCfg = cfg.GoodsCfgs.Get(id);
            SetUISpriteName(mSpriteRightIcon.gameObject, tempGoodCfg.atlas, tempGoodCfg.Image);
            SetUISpriteName(mSpriteRightFrame.gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", tempGoodCfg.Quality));
            mLabelRightName.text = Common.GetColorStringAsPinZhi(tempGoodCfg.Quality, tempGoodCfg.Name);
            if (mShopData.buyUnit > 1)
            {
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mShopData.buyUnit);
            }
            mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", tempGoodCfg.Desc);
        }
        // Must run after the fields cached in onShow are set, since it goes through SetBuyNum.
        SetDefaultBuyNum();
        var currencyType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        // The currency type's integer value is the MoneyIconCfgs key.
        var moneyCfg = cfg.MoneyIconCfgs.Get((int)currencyType);
        SetUISpriteName(mSpriteRightCurrencyType.gameObject, moneyCfg.MoneyAtlasName, moneyCfg.MoneySpriteName);
    }

    /// <summary>
    /// Starts at 1 when one unit is affordable at the undiscounted price, otherwise passes 0;
    /// SetBuyNum then shows that 0 as 1.
    /// </summary>
    private void SetDefaultBuyNum()
    {
        var currencyType = Common.GetShopGoodsCurrencyType(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        var curCurNum = (int)Common.GetCurCurrencyNumByType(currencyType);
        var price = Common.GetShopGoodsPrice(GameServer.Proto.Public.EnumShopType.shopCommon, mShopData.CfgId);
        var num = 0;
        if (price <= curCurNum)
        {
            num = 1;
        }
        SetBuyNum(num);
    }

    /// <summary>
    /// Returns true when the discounted cost of num units fits the cached currency amount. On
    /// failure it shows the matching not-enough prompt for Gold or Honour and returns false; for
    /// any other currency it returns false with no prompt.
    /// </summary>
    private bool CheckCostNotEnough(int num)
    {
        // Discount is applied in tenths and the result truncated: price 30, 5 units, Discount 8
        // gives 30*5*8/10 = 120; Discount 10 leaves the full price.
        var cost = (int)(mPrice * num * mShopData.Discount / 10.0f);
        if (cost > mCurCurrencyNum)
        {
            if (mCurrencyType == GameServer.Proto.Commom.RolePropertysType.Gold)
            {
                View.ShowNotEnoughDiamond(cost);
            }
            else if (mCurrencyType == GameServer.Proto.Commom.RolePropertysType.Honour)
            {
                View.ShowNotEnoughHuiZhang(cost);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Negative counts and unaffordable counts are ignored, keeping the previous count and labels.
    /// </summary>
    private void SetBuyNum(int num)
    {
        if (num < 0)
        {
            return;
        }
        // The check runs on num before the 0-to-1 promotion and the daily clamp below, so a
        // requested 0 always passes.
        if (!CheckCostNotEnough(num))
        {
            return;
        }
        mCurBuyNum = num;
        mCurBuyNum = mCurBuyNum == 0 ? 1 : mCurBuyNum;
        var curDayLimit = 0;
        // A buyDayLimit of 0 means no daily limit, so only the count is shown.
        if (mShopData.buyDayLimit == 0)
        {
            mLabelRightBuyNum.text = string.Format("{0}", mCurBuyNum);
        }
        else
        {
            // The remaining allowance is the limit minus today's purchases recorded in lstBuyLog:
            // limit 5, 3 bought, request 4 gives a count of 2 and the label 2/2.
            curDayLimit = mShopData.buyDayLimit;
            if (Singleton<ShopMunitions>.Instance.lstBuyLog.ContainsKey(mShopData.CfgId))
            {
                curDayLimit -= Singleton<ShopMunitions>.Instance.lstBuyLog[mShopData.CfgId];
            }
            mCurBuyNum = mCurBuyNum > curDayLimit ? curDayLimit : mCurBuyNum;
            mLabelRightBuyNum.text = string.Format("{0}/{1}", mCurBuyNum, curDayLimit);
        }
        // Recomputes the total for the final count; red appears, for example, when a requested 0
        // becomes 1 and one unit costs more than the cached amount.
        var tempNum = (int)(mPrice * mCurBuyNum * mShopData.Discount / 10.0f);
        if (tempNum > mCurCurrencyNum)
        {
            mLabelRihgtPrice.text = string.Format("[f0423c]{0}[-]", tempNum);
        }
        else
        {
            mLabelRihgtPrice.text = string.Format("[ffffff]{0}[-]", tempNum);
        }
    }

    /// <summary>
    /// Left panel first, then right; the right panel's SetDefaultBuyNum sets the initial count.
    /// </summary>
    private void ShowData()
    {
        ShowLeftData();
        ShowRightData();
    }
}
