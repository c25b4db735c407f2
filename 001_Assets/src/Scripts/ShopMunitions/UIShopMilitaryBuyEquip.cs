/*
 * Shows a purchase dialog for one munitions-shop good. The left pane describes the equipment or
 * item the good relates to, with owned-material progress and any privilege hero and skill, and the
 * right pane shows the good itself, the chosen quantity and its discounted price. onShow takes the
 * good's index, loads its server record and config, and caches the currency type, the amount held
 * and the base price; ShowData then fills both panes, and ShowRightData ends by choosing a default
 * quantity. Every quantity button goes through SetBuyNum, which enforces the per-purchase cap and
 * affordability. A buy notification, subscribed in Awake and removed in onDestroy, closes the
 * dialog and refreshes the shop list.
 */
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using Assets.Scripts.Card;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.Equipment;
using cfg;

public class UIShopMilitaryBuyEquip : View
{
    UISprite mSpriteLeftIcon;
    UISprite mSpriteLeftIconQuality;
    UILabel mLabelLeftTitle;
    GameObject mGoLeftTitleBk;

    UILabel mLabelLeftName;
    UILabel mLabelLeftPiece;
    UISprite mSpriteLeftPropIcon;
    UILabel mLabelLeftPropValue;
    UILabel mLabelLeftDesc;

    UISprite mSpriteLeftHeroIcon;
    UISprite mSpriteLeftHeroIconQualtiy;
    GameObject mGoLeftHeroStar;
    UILabel mLabelLeftHeroName;
    UILabel mLabelLeftHeroDesc;

    GameObject mGoLeftHero;

    UISprite mSpriteRightIcon;
    UISprite mSpriteRightIconQuality;
    UILabel mLabelRightName;
    UILabel mLabelRightDesc;
    UILabel mLabelRightBuyNum;

    UISprite mSpriteRightCurrencyType;
    UILabel mLabelRihgtPrice;
    UIProgressBar mProgressPiece;
    UILabel mLabelHeroName;
    UILabel mLabelRightIconTitle;

    GameObject mGoRightIconTitleBk;

    GameObject mGoLeftQuantity;

    /// <summary>
    /// Passed to ItemGetPanel by OnClickDNA; ShowLeftData sets it to the equipment id for equipment
    /// rewards or to the goods id for item rewards, boxed as an object.
    /// </summary>
    public object mEquipId { get; set; }

    /// <summary>
    /// Server record for the selected good, looked up by mIndex in onShow; its DisCount feeds every
    /// cost calculation.
    /// </summary>
    MsgGoodMunitions mGoodsInfo;

    /// <summary>
    /// Shop config for the good, resolved from mGoodsInfo.IDMunitions; its Item decides which left
    /// and right branches run.
    /// </summary>
    cfg.ShopMunitionsGoodCfg mGoodsCfg;

    //当前次数
    int mCurBuyNum = 0;

    /// <summary>
    /// Index of the selected good, taken from the onShow parameter and sent unchanged to the server
    /// on purchase.
    /// </summary>
    int mIndex;

    /// <summary>
    /// Currency type, held amount and base price, all cached once in onShow; SetBuyNum and
    /// CheckCostNotEnough compare against these cached values and do not re-read the player's
    /// currency.
    /// </summary>
    RolePropertysType mCurrencyType;
    int mCurCurrencyNum;
    int mPrice;
    /// <summary>
    /// Registers the view, binds widgets, subscribes to the buy notification and adds a UIMask;
    /// FindObjs must run before anything that uses the cached widget references.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ViewManager.GetInstance().addView(this);

        FindObjs();
        AddDelegate();

        gameObject.AddComponent<UIMask>();
    }

    /// <summary>
    /// Unsubscribes the handler that AddDelegate attached, so a purchase notification arriving
    /// later does not call into this destroyed view.
    /// </summary>
    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    /// <summary>
    /// Caches every widget by its hierarchy path and wires the six buttons; the paths must match
    /// the prefab exactly, including the trailing and embedded spaces in "bnt_close " and "JiGe2 ".
    /// </summary>
    void FindObjs()
    {
        mSpriteLeftIcon = transform.Find("QB/Lift/Up/ZhuangBeiIcon/ZhuangBeiIcon").GetComponent<UISprite>();
        mSpriteLeftIconQuality = transform.Find("QB/Lift/Up/ZhuangBeiIcon/Frame").GetComponent<UISprite>();
        mLabelLeftTitle = transform.Find("QB/Lift/Up/ZhuangBeiIcon/txt_DNA").GetComponent<UILabel>();
        mGoLeftTitleBk = transform.Find("QB/Lift/Up/ZhuangBeiIcon/PromptBox").gameObject;
        mLabelLeftName = transform.Find("QB/Lift/Up/txt_Name").GetComponent<UILabel>();
        mLabelLeftPiece = transform.Find("QB/Lift/Up/Quantity/txt_own").GetComponent<UILabel>();
        mProgressPiece = transform.Find("QB/Lift/Up/Quantity/Progress").GetComponent<UIProgressBar>();
        mSpriteLeftPropIcon = transform.Find("QB/Lift/Low/GongJiMiaoSu/Attack/AttackIcon").GetComponent<UISprite>();
        mLabelLeftPropValue = transform.Find("QB/Lift/Low/GongJiMiaoSu/Attack/txt_Number").GetComponent<UILabel>();
        mLabelLeftDesc = transform.Find("QB/Lift/Low/GongJiMiaoSu/scrollText_AttackDesc/txt_AttackDesc").GetComponent<UILabel>();

        mSpriteLeftHeroIcon = transform.Find("QB/Lift/Low/Hero/HEROIcon").GetComponent<UISprite>();
        mSpriteLeftHeroIconQualtiy = transform.Find("QB/Lift/Low/Hero/Frame").GetComponent<UISprite>();
        mGoLeftHeroStar = transform.Find("QB/Lift/Low/Hero/grid_StarIcon").gameObject;
        mLabelLeftHeroName = transform.Find("QB/Lift/Low/Hero/txt_Titles").GetComponent<UILabel>();
        mLabelLeftHeroDesc = transform.Find("QB/Lift/Low/Hero/scrollText_HeroDesc/txt_HeroDesc").GetComponent<UILabel>();
        mLabelHeroName = transform.Find("QB/Lift/Low/Hero/txt_HeroName").GetComponent<UILabel>();
        mGoLeftHero = transform.Find("QB/Lift/Low/Hero").gameObject;


        mSpriteRightIcon = transform.Find("QB/Right/Up/ZhuangBeiIcon/ZhuangBeiIcon").GetComponent<UISprite>();
        mSpriteRightIconQuality = transform.Find("QB/Right/Up/ZhuangBeiIcon/Frame").GetComponent<UISprite>();
        mLabelRightName = transform.Find("QB/Right/Up/txt_Name").GetComponent<UILabel>();
        mLabelRightDesc = transform.Find("QB/Right/Mid/txt_JieSao").GetComponent<UILabel>();
        mLabelRightBuyNum = transform.Find("QB/Right/Mid1/ZengJia/txt_Number").GetComponent<UILabel>();
        mSpriteRightCurrencyType = transform.Find("QB/Right/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelRihgtPrice = transform.Find("QB/Right/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();
        mLabelRightIconTitle = transform.Find("QB/Right/Up/ZhuangBeiIcon/txt_DNA").GetComponent<UILabel>();
        mGoRightIconTitleBk = transform.Find("QB/Right/Up/ZhuangBeiIcon/PromptBox").gameObject;

        mGoLeftQuantity = transform.Find("QB/Lift/Up/Quantity").gameObject;

        UIEventListener.Get(transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;
        UIEventListener.Get(transform.Find("QB/Right/Mid1/bnt_Max").gameObject).onClick = OnClickMaxNum;
        UIEventListener.Get(transform.Find("QB/Right/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;
        UIEventListener.Get(transform.Find("QB/Lift/Up/Quantity/Add").gameObject).onClick = OnClickDNA;

        // Adds StarSet here so ShowLeftData can call GetComponent<StarSet>().SetNum on the hero
        // star grid.
        mGoLeftHeroStar.AddComponent<StarSet>();
    }
    /// <summary>
    /// Opens ItemGetPanel with mEquipId, so it depends on ShowLeftData having already run.
    /// </summary>
    void OnClickDNA(GameObject go)
    {
        ViewManager.Ins.ShowView<ItemGetPanel>(600, mEquipId);
    }

    /// <summary>
    /// Rejects a zero quantity, re-checks affordability at the current quantity (which shows the
    /// not-enough dialog if needed), then asks ShopMunitions to buy the good at mIndex; the dialog
    /// stays open until the buy notification arrives.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        if (mCurBuyNum == 0)
        {
            AlertBox.Show("购买数量不能为0");
            return;
        }

        if (!CheckCostNotEnough(mCurBuyNum))
            return;

        ShopMunitions.Instance.CBuyShopMunitionGood(mIndex);
    }

    /// <summary>
    /// Picks the largest affordable quantity by integer division of the held currency by the
    /// undiscounted price, for example 250 / 60 = 4, then clamps it to militaryGoodsNum.
    /// </summary>
    void OnClickMaxNum(GameObject go)
    {
        RolePropertysType curType = Common.GetShopGoodsCurrencyType(EnumShopType.Munitions, mGoodsCfg.CfgId);
        int curNum = (int)Common.GetCurCurrencyNumByType(curType);
        int price = Common.GetShopGoodsPrice(EnumShopType.Munitions, mGoodsCfg.CfgId);

        // A zero price would make the division below throw, so the button just logs and does
        // nothing.
        if (price == 0)
        {
            Debug.LogError("price is zero");
            return;
        }
        int mConsumNum = curNum / price;
        if (mConsumNum > ShopMunitions.militaryGoodsNum)
            mConsumNum = ShopMunitions.militaryGoodsNum;
        // SetBuyNum still applies the discounted cost check against the cached currency, so it can
        // reject this value and keep the previous quantity.
        SetBuyNum(mConsumNum);
    }

    void OnClickNumAdd(GameObject go)
    {
        SetBuyNum(mCurBuyNum + 1);
    }

    /// <summary>
    /// Going below 1 is blocked here; a quantity of 1 stays at 1.
    /// </summary>
    void OnClickNumMinus(GameObject go)
    {
        if (mCurBuyNum - 1 == 0)
            return;
        SetBuyNum(mCurBuyNum - 1);
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopMilitaryBuyEquip>();
    }

    void AddDelegate()
    {
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify += OnBuyGoods;
    }

    /// <summary>
    /// Closes this dialog first and then asks the shop list view to redraw, so the list reflects
    /// the completed purchase.
    /// </summary>
    void OnBuyGoods(SBuyShopMunitionGood obj)
    {
        OnClickClose(null);

        ViewManager.Ins.GetView<UIShopMilitary>().ShowData();
    }

    void RemoveDelegate()
    {
        ShopMunitions.Instance.OnBuyMilitaryGoodsNotify -= OnBuyGoods;
    }

    void OnClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIShopMilitaryBuyEquip>();
    }

    /// <summary>
    /// Expects param to be the boxed int index of the good; the cast throws if it is null or
    /// another type.
    /// </summary>
    protected override void onShow(object param = null, System.Type childView = null)
    {
        // AddWidgetCollider must come first so the BoxCollider exists; only the collider's z
        // centre is then changed to 1, keeping its x and y.
        NGUITools.AddWidgetCollider(transform.gameObject);
        Vector3 center = transform.gameObject.GetComponent<BoxCollider>().center;
        transform.gameObject.GetComponent<BoxCollider>().center = new Vector3(center.x, center.y, 1);

        mIndex = (int)param;
        // These lookups must finish before ShowData, because SetBuyNum reads mGoodsInfo, mPrice
        // and mCurCurrencyNum.
        mGoodsInfo = ShopMunitions.Instance.GetSelItem(mIndex);
        mGoodsCfg = CfgGenericity<ShopMunitionsGoodCfg>.Get(mGoodsInfo.IDMunitions);
        mCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.Munitions, mGoodsCfg.CfgId);
        mCurCurrencyNum = (int)Common.GetCurCurrencyNumByType(mCurrencyType);
        mPrice = Common.GetShopGoodsPrice(EnumShopType.Munitions, mGoodsCfg.CfgId);
        ShowData();
    }

    /// <summary>
    /// Fills the left pane by mapping the reward to both an equipment id and the goods id of its
    /// advance material, then shows how many of that material the backpack holds against the amount
    /// needed.
    /// </summary>
    void ShowLeftData()
    {
        EnumRewardType itemType = mGoodsCfg.Item.AwardType;
        int euipId = 0;
        int goodsId = 0;
        // An equipment reward counts its advance material, AdvanceGoodId; an item reward uses
        // entry 1 of the item's lstSynthetic list as the related equipment.
        if (itemType == EnumRewardType.Equipment)
        {
            euipId = mGoodsCfg.Item.CfgId;
            mEquipId = euipId;
            goodsId = CfgGenericity<EquipmentCfg>.Get(euipId).AdvanceGoodId;
        }
        else if (itemType == EnumRewardType.Item)
        {
            goodsId = mGoodsCfg.Item.CfgId;
            mEquipId = goodsId;
            euipId = CfgGenericity<GoodsCfg>.Get(goodsId).lstSynthetic[1];
            
        }
        // Stays 0 when the backpack has no entry for goodsId.
        int hasNum = 0;
        if (BackpackMgr.Instance.Items.ContainsKey(goodsId))
            hasNum = (int)BackpackMgr.Instance.Items[goodsId].Count;
        if (itemType == EnumRewardType.Item/*DNA*/)
        {
            mGoLeftQuantity.SetActive(true);

            GoodsCfg goodsCfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            int temp = goodsCfg.lstSynthetic[1];
            EquipmentCfg tempEquipCfg = CfgGenericity<EquipmentCfg>.Get(temp);

            mLabelLeftTitle.gameObject.SetActive(true);
            mGoLeftTitleBk.SetActive(true);
            // The need figure comes from an owned equipment in the same GroupID if there is one,
            // otherwise from the config's AdvanceGoodCount.
            Equipment tempEquip = EquipmentMgr.Instance.Equipments.Find(s => s.EquipmentCfg.GroupID == tempEquipCfg.GroupID);
            if (tempEquip != null)
            {
                int maxMaterialNeed = tempEquip.AdvacMaterialNeed;
                // AdvacMaterialNeed of -1 marks an equipment that cannot advance further; the
                // label then shows the max-quality text and the bar is full.
                if (maxMaterialNeed != -1)
                {
                    mLabelLeftPiece.text = string.Format("{0}/{1}", hasNum, maxMaterialNeed);
                    if (maxMaterialNeed == 0)
                        Debug.LogError("wrong value");
                    // Progress is the owned/needed ratio, for example 3 owned of 10 needed gives
                    // 0.3; values above the need give a ratio over 1.
                    mProgressPiece.value = ((float)hasNum / maxMaterialNeed);
                }
                else//已达最高级别
                {
                    mLabelLeftPiece.text = string.Format("已达最高品质");
                    mProgressPiece.value = 1;
                }
            }
            else
            {
                int maxMaterialNeed = tempEquipCfg.AdvanceGoodCount;
                mLabelLeftPiece.text = string.Format("{0}/{1}", hasNum, maxMaterialNeed);
                if (maxMaterialNeed == 0)
                    Debug.LogError("wrong value");
                mProgressPiece.value = ((float)hasNum / maxMaterialNeed);
            }
            
            SetUISpriteName(mSpriteLeftIcon.gameObject, goodsCfg.atlas, goodsCfg.Image);
            mLabelLeftName.text = Common.GetColorStringAsPinZhi(goodsCfg.Quality, goodsCfg.Name);

            SetUISpriteName(mSpriteLeftPropIcon.gameObject, "CommonUIAtlas", EquipmentMgr.GetEquipProIconName(goodsCfg.SubType));

            // Quality frames are looked up by name, for example quality 3 gives "ZhuangBei3" in
            // HeadFrameAtlas.
            SetUISpriteName(mSpriteLeftIconQuality.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", goodsCfg.Quality));

            mLabelLeftPropValue.text = tempEquipCfg.AddProVal.ToString();
            mLabelLeftDesc.text = string.Format("[3a89ab]具体描述 [-][c4dadf]{0}[-]", goodsCfg.Desc);
            // The hero block appears only when the equipment config has a privilege skill; its
            // skill id (Privilege) is looked up in SkillCfgs and read as a PassiveSkillCfg.
            if (tempEquipCfg.PrivilegeSkill != null)
            {
                mGoLeftHero.SetActive(true);

                CardCfg hero = tempEquipCfg.PrivilegeHero;

                SetUISpriteName(mSpriteLeftHeroIcon.gameObject, "Head", hero.HeroModelCfg.headSprite);

                SetUISpriteName(mSpriteLeftHeroIconQualtiy.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", hero.Quality));

                mGoLeftHeroStar.GetComponent<StarSet>().SetNum(hero.StarLevel);

                mLabelHeroName.text = Common.GetColorStringAsPinZhi(hero.Quality, hero.Name);
               
                int tempSkillId = tempEquipCfg.Privilege;
                string skillName = (cfg.SkillCfgs.Get(tempSkillId) as PassiveSkillCfg).Name;
                string skillDesc = (cfg.SkillCfgs.Get(tempSkillId) as PassiveSkillCfg).Desc;
                mLabelLeftHeroName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, skillName);
                mLabelLeftHeroDesc.text = "[c4dadf]" + skillDesc + "[-]";
            }
            else
            {
                mGoLeftHero.SetActive(false);
            }

        }
        else//装备
        {
            mGoLeftQuantity.SetActive(false);

            mLabelLeftTitle.gameObject.SetActive(false);
            mGoLeftTitleBk.SetActive(false);

            
            EquipmentCfg euipCfg = CfgGenericity<EquipmentCfg>.Get(euipId);

            int temp2 = euipCfg.AdvanceGoodCount;
            mLabelLeftPiece.text = string.Format("{0}/{1}", hasNum, temp2);
            if (temp2 == 0)
                Debug.LogError("wrong value");
            mProgressPiece.value = ((float)hasNum / temp2);

            SetUISpriteName(mSpriteLeftIcon.gameObject, euipCfg.Icon, euipCfg.IconName);
            
            SetUISpriteName(mSpriteLeftIconQuality.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", euipCfg.Quality));

            mLabelLeftName.text = Common.GetColorStringAsPinZhi(euipCfg.Quality, euipCfg.Name);
            SetUISpriteName(mSpriteLeftPropIcon.gameObject, "CommonUIAtlas", EquipmentMgr.GetEquipProIconName(euipCfg.ProType));
            mLabelLeftPropValue.text = euipCfg.AddProVal.ToString();
            mLabelLeftDesc.text = string.Format("[3a89ab]具体描述 [-][c4dadf]{0}[-]", euipCfg.Desc);

            if (euipCfg.PrivilegeSkill != null)
            {
                mGoLeftHero.SetActive(true);

                CardCfg hero = euipCfg.PrivilegeHero;

                SetUISpriteName(mSpriteLeftHeroIcon.gameObject, "Head", hero.HeroModelCfg.headSprite);

                SetUISpriteName(mSpriteLeftHeroIconQualtiy.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", hero.Quality));

                mGoLeftHeroStar.GetComponent<StarSet>().SetNum(hero.StarLevel);

                mLabelHeroName.text = Common.GetColorStringAsPinZhi(hero.Quality, hero.Name);
                
                int tempSkillId = euipCfg.Privilege;
                string skillName = (cfg.SkillCfgs.Get(tempSkillId) as PassiveSkillCfg).Name;
                string skillDesc = (cfg.SkillCfgs.Get(tempSkillId) as PassiveSkillCfg).Desc;
                mLabelLeftHeroName.text = Common.GetColorStringAsPinZhi(euipCfg.Quality, skillName);
                mLabelLeftHeroDesc.text = "[c4dadf]" + skillDesc + "[-]";
            }
            else
            {
                mGoLeftHero.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the right pane with the good as sold; the title and prompt box are shown only for item
    /// rewards.
    /// </summary>
    void ShowRightData()
    {
        EnumRewardType type = mGoodsCfg.Item.AwardType;
        if (type == EnumRewardType.Equipment)//装备
        {
            mLabelRightIconTitle.gameObject.SetActive(false);
            mGoRightIconTitleBk.SetActive(false);

            int euipId = mGoodsCfg.Item.CfgId;

            EquipmentCfg tempEquipCfg = CfgGenericity<EquipmentCfg>.Get(euipId);
           
            SetUISpriteName(mSpriteRightIcon.gameObject, tempEquipCfg.Icon, tempEquipCfg.IconName);
            
            SetUISpriteName(mSpriteRightIconQuality.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", tempEquipCfg.Quality));
           
            mLabelRightName.text = Common.GetColorStringAsPinZhi(tempEquipCfg.Quality, tempEquipCfg.Name);
            // When one purchase grants several, the count is appended, for example "Name X 5".
            if (mGoodsCfg.Item.AwardNum > 1)
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mGoodsCfg.Item.AwardNum);

            mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", tempEquipCfg.Desc);
        }
        else if (type == EnumRewardType.Item)
        {
            mLabelRightIconTitle.gameObject.SetActive(true);
            mGoRightIconTitleBk.SetActive(true);

            int goodsId = mGoodsCfg.Item.CfgId;
            GoodsCfg goodsCfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            SetUISpriteName(mSpriteRightIcon.gameObject, goodsCfg.atlas, goodsCfg.Image);
            SetUISpriteName(mSpriteRightIconQuality.gameObject, View.HeadFrameAtlas, string.Format("ZhuangBei{0}", goodsCfg.Quality));
            mLabelRightName.text = Common.GetColorStringAsPinZhi(goodsCfg.Quality, goodsCfg.Name);
            if (mGoodsCfg.Item.AwardNum > 1)
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mGoodsCfg.Item.AwardNum);

            mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", goodsCfg.Desc);
        }

        // The default quantity is set here, after the text fields, so the quantity and price
        // labels are filled every time ShowData runs.
        SetDefaultBuyNum();
        RolePropertysType curType = Common.GetShopGoodsCurrencyType(EnumShopType.Munitions, mGoodsCfg.CfgId);
        // The currency icon config is keyed by the integer value of the currency type.
        MoneyIconCfg moneyIcon = CfgGenericity<MoneyIconCfg>.Get((int)curType);
        SetUISpriteName(mSpriteRightCurrencyType.gameObject, moneyIcon.MoneyAtlasName, moneyIcon.MoneySpriteName);
    }

    /// <summary>
    /// Starts at 1 if one unit at the undiscounted price fits the held currency, otherwise passes
    /// 0, which SetBuyNum still turns into a displayed quantity of 1.
    /// </summary>
    void SetDefaultBuyNum()
    {
        RolePropertysType curType = Common.GetShopGoodsCurrencyType(EnumShopType.Munitions, mGoodsCfg.CfgId);
        int curNum = (int)Common.GetCurCurrencyNumByType(curType);
        int price = Common.GetShopGoodsPrice(EnumShopType.Munitions, mGoodsCfg.CfgId);
        int tempnum = 0;
        if (price <= curNum)
            tempnum = 1;
        SetBuyNum(tempnum);
    }

    /// <summary>
    /// Returns true when the discounted cost fits the cached currency and false otherwise; cost is
    /// price × quantity × DisCount / 1000, for example 50 × 3 × 800 / 1000 = 120.
    /// </summary>
    bool CheckCostNotEnough(int num)
    {
        int cost = (int)(mPrice * num * mGoodsInfo.DisCount / 1000f);
        if(cost > mCurCurrencyNum)
        {
            // Only money and honour have a not-enough dialog; other currency types return false
            // without any message.
            if (mCurrencyType == RolePropertysType.ROLE_PROP_MONEY)
                ShowNotEnoughDiamond(cost);
            else if (mCurrencyType == RolePropertysType.ROLE_PROP_HONOUR)
                ShowNotEnoughHuiZhang(cost);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The single place where the quantity changes: negative values are ignored, values above
    /// militaryGoodsNum show an alert, and unaffordable values show the not-enough dialog, each
    /// leaving the current quantity unchanged.
    /// </summary>
    void SetBuyNum(int num)    
    {
        if (num < 0)
            return;
        if (num > ShopMunitions.militaryGoodsNum)
        {
            AlertBox.Show("已经达到最大值");
            return;
        }

        if (!CheckCostNotEnough(num))
            return;

        mCurBuyNum = num;
        // A zero request passes the cost check (cost 0) and is then shown as 1, so the displayed
        // quantity is never 0 after this runs.
        mCurBuyNum = mCurBuyNum == 0 ? 1 : mCurBuyNum;
        mLabelRightBuyNum.text = string.Format("{0}/{1}", mCurBuyNum, ShopMunitions.militaryGoodsNum);

        // The price uses the same discount formula as CheckCostNotEnough, applied to the stored
        // quantity rather than the requested one.
        int price = (int)(mPrice * mCurBuyNum * mGoodsInfo.DisCount / 1000f);
       
        // A price above the cached currency, which can happen after a zero request became 1, is
        // shown with the [f0423c] colour tag instead of white.
        if (price > mCurCurrencyNum)
        {
            mLabelRihgtPrice.text = string.Format("[f0423c]{0}[-]", price);
        }
        else
        {
            mLabelRihgtPrice.text = string.Format("[ffffff]{0}[-]", price);
        }
    }

    /// <summary>
    /// Left pane first, then right; the right pane finishes by setting the buy quantity and price.
    /// </summary>
    void ShowData()
    {
        ShowLeftData();
        ShowRightData();
    }
}
