/*
 * Purchase popup for a hero, or for a hero DNA piece, sold in the common shop. onShow receives an
 * index into the ShopCommonCfg list and caches that entry, its currency type, the player's balance
 * of that currency and the unit price. It then fills the left panel (hero stats and DNA progress)
 * and the right panel (item, description, quantity and total). Every quantity button goes through
 * SetBuyNum, which checks affordability and the daily limit. Purchases go through ShopMunitions,
 * and its buy notification closes the view.
 */
using UnityEngine;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using cfg;
using Assets.Scripts.Card;

public class UIShopBuyHero : Assets.Scripts.UI.View
{
    private UISprite mSpriteLeftIcon;   //左侧头像
    private UILabel mLabelLeftTitle;    //左侧英雄/精华
    private GameObject mGoLeftTitleBk;  //左侧英雄/精华文字底板
    private UILabel mLabelLeftName;     //左侧名字
    private UILabel mLabelLeftDNA;      //左侧进阶DNA数量
    private GameObject mLeftStar;       //左侧星级
    private UISprite mLeftFrame;        //左侧Frame

    private GameObject mRightStar;       //右侧星级
    private UISprite mRightFrame;        //右侧Frame

    private UISprite mLabelLefPropAttackIcon;   //左侧攻击力图标
    private UILabel mLabelLeftPropAttackValue;  //左侧攻击力dz
    private UISprite mLabelLefPropDefenseIcon;  //左侧防御力图标
    private UILabel mLabelLeftPropDefenseValue;  //左侧防御力dz
    private UISprite mLabelLefPropHPIcon;       //左侧生命力图标
    private UILabel mLabelLeftPropHPValue;      //左侧生命力dz
    private GameObject mGoLeftQuantity;         //左侧DNA进度条物体

    private UISprite mSpriteRightIcon;              //右侧头像
    private UILabel mLabelRightName;                //右侧名字
    private UILabel mLabelRightDesc;                //右侧描述
    private UILabel mLabelRightBuyNum;              //右侧购买数量
    private UISprite mSpriteRightCurrencyType;      //右侧价格标签图标
    private UILabel mLabelRihgtPrice;               //右侧总价
    private UILabel mLabelRightTitle;               //右侧Prompt box
    private GameObject mGoRightTitleBk;                //右侧prompt box
    private UIProgressBar mProgressBarDNA;      //进度条

    /// <summary>
    /// current show good data
    /// </summary>
    private ShopCommonCfg mShopData;

    /// <summary>
    /// current buy num
    /// </summary>
    private int mCurBuyNum;

    /// <summary>
    /// right panel show data's index;
    /// </summary>
    private int mIndex;

    /// <summary>
    /// dna id
    /// </summary>
    private int mDNAId;

    /// <summary>
    /// hero id
    /// </summary>
    private int mHeroId;

    /// <summary>
    /// Currency type for the current entry, cached in onShow. CheckCostNotEnough uses it to pick
    /// which not-enough alert to show.
    /// </summary>
    private RolePropertysType mCurrencyType;

    /// <summary>
    /// Player balance in mCurrencyType, read once in onShow. SetBuyNum and CheckCostNotEnough
    /// compare costs against this cached value and do not re-read it.
    /// </summary>
    private int mCurCurrencyNum;
    /// <summary>
    /// Undiscounted unit price, cached in onShow. Totals are computed as mPrice * count * Discount
    /// / 10.
    /// </summary>
    private int mPrice;

    protected override void Awake()
    {
        base.Awake();

        ViewManager.GetInstance().addView(this);

        FindObjs();
        AddDelegate();

        // Adds a UIMask component to this popup's GameObject when the view is created.
        this.gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        // Unsubscribes from ShopMunitions. Without this, a later purchase notification would call
        // OnBuyGoods on a destroyed view.
        RemoveDelegate();
    }

    /// <summary>
    /// find all widget in panel
    /// </summary>
    private void FindObjs()
    {
        //left find
        mSpriteLeftIcon = transform.Find("QB/Lift/Up/HeronIcon/HeroIcon").GetComponent<UISprite>();
        mLabelLeftTitle = transform.Find("QB/Lift/Up/HeronIcon/txt_DNA").GetComponent<UILabel>();
        mGoLeftTitleBk = transform.Find("QB/Lift/Up/HeronIcon/Prompt box  ").gameObject;
        mLabelLeftName = transform.Find("QB/Lift/Up/txt_Name ").GetComponent<UILabel>();
        mLabelLeftDNA = transform.Find("QB/Lift/Up/Quantity/txt_own").GetComponent<UILabel>();
        mGoLeftQuantity = transform.Find("QB/Lift/Up/Quantity").gameObject;
        mLabelLefPropAttackIcon = transform.Find("QB/Lift/Mid/ShuXingIcon/Attack/AttackIcon ").GetComponent<UISprite>();
        mLabelLeftPropAttackValue = transform.Find("QB/Lift/Mid/ShuXingIcon/Attack/txt_Number ").GetComponent<UILabel>();
        mLabelLefPropDefenseIcon = transform.Find("QB/Lift/Mid/ShuXingIcon/DEF/DEFIcon").GetComponent<UISprite>();
        mLabelLeftPropDefenseValue = transform.Find("QB/Lift/Mid/ShuXingIcon/DEF/txt_Number").GetComponent<UILabel>();
        mLabelLefPropHPIcon = transform.Find("QB/Lift/Mid/ShuXingIcon/HP/HPIcon").GetComponent<UISprite>();
        mLabelLeftPropHPValue = transform.Find("QB/Lift/Mid/ShuXingIcon/HP/txt_Number").GetComponent<UILabel>();


        //right find
        mSpriteRightIcon = transform.Find("QB/Right/yi/HeronIcon/HeroIcon").GetComponent<UISprite>();
        mLabelRightName = transform.Find("QB/Right/yi/txt_Name").GetComponent<UILabel>();
        mLabelRightDesc = transform.Find("QB/Right/Mid/txt_JieSao").GetComponent<UILabel>();
        mLabelRightBuyNum = transform.Find("QB/Right/si/ZengJia/txt_Number").GetComponent<UILabel>();
        mSpriteRightCurrencyType = transform.Find("QB/Right/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite>();
        mLabelRihgtPrice = transform.Find("QB/Right/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel>();

        mProgressBarDNA = transform.Find("QB/Lift/Up/Quantity/Progress").GetComponent<UIProgressBar>();
        mLabelRightTitle = transform.Find("QB/Right/yi/HeronIcon/txt_DNA").GetComponent<UILabel>();
        mGoRightTitleBk = transform.Find("QB/Right/yi/HeronIcon/Prompt box  ").gameObject;

        mLeftStar = transform.Find("QB/Lift/Up/HeronIcon/grid_StarIcon").gameObject;
        mLeftFrame = transform.Find("QB/Lift/Up/HeronIcon/Frame").GetComponent<UISprite>();

        mRightStar = transform.Find("QB/Right/yi/HeronIcon/grid_StarIcon").gameObject;
        mRightFrame = transform.Find("QB/Right/yi/HeronIcon/Frame").GetComponent<UISprite>();
        
        

        // Placeholder quantity text. SetBuyNum overwrites it when the view is shown.
        mLabelRightBuyNum.text = string.Format("{0}/{1}", 0, 0);

        //关闭按钮
        UIEventListener.Get(transform.Find("BJ/bnt_close ").gameObject).onClick = OnClickClose;

        //数量减少
        UIEventListener.Get(transform.Find("QB/Right/si/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;

        //数量增加
        UIEventListener.Get(transform.Find("QB/Right/si/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;

        //最大数量
        UIEventListener.Get(transform.Find("QB/Right/si/bnt_Max").gameObject).onClick = OnClickMaxNum;

        //购买按钮
        UIEventListener.Get(transform.Find("QB/Right/Low/bnt_GouMai").gameObject).onClick = OnClickBuy;

        //点击查看详情
        UIEventListener.Get(transform.Find("QB/Lift/bnt_Particulars").gameObject).onClick = OnClickDetail;

        //DNA增加按钮
        UIEventListener.Get(transform.Find("QB/Lift/Up/Quantity/Add").gameObject).onClick = OnClickDNAAdd;
    }

    private void OnClickDNAAdd(GameObject go)
    {
        // Opens the ItemGetPanel for the DNA item resolved in ShowLeftData.
        ViewManager.Ins.ShowView<ItemGetPanel>(530, mDNAId);
    }

    private void OnClickDetail(GameObject go)
    {
        // The shop and this popup are only hidden, not destroyed, so they keep their state while
        // the hero info panel is open.
        ViewManager.GetInstance().GetView<UIShop>().SetVisible(false);
        ViewManager.GetInstance().GetView<UIShopBuyHero>().SetVisible(false);

        HeroCellContext context = new HeroCellContext();
        // HeroId is the runtime hero looked up from the config id, while HeroCfgId stays the
        // config id itself.
        context.HeroId = HeroMgr.Instance.GetHeroIdByHeroCfgId(mHeroId);
        context.HeroCfgId = mHeroId;
        context.HeroType = HeroMgr.Instance.GetHeroTypeByHeroCfgId(mHeroId);

        HeroInfoPanel.InParam param = new HeroInfoPanel.InParam();
        param.fromWhich = FromWhichPanel.UIShop;
        param.context = context;

        ViewManager.Ins.ShowView<HeroInfoPanel>(101, param);
    }

    private void OnClickBuy(GameObject go)
    {
        // mCurBuyNum can be 0 only when the daily limit is used up, because SetBuyNum otherwise
        // raises 0 to 1.
        if (mCurBuyNum == 0)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("购买数量不能为0", 54, 54, 54, 255);
            return;
        }

        // Despite its name, CheckCostNotEnough returns true when the total is affordable. A false
        // result has already shown the shortage alert.
        if (!CheckCostNotEnough(mCurBuyNum))
        {
            return;
        }
        ShopMunitions.Instance.BuyShopCommonGood(mShopData.CfgId, mCurBuyNum);
    }

    private void OnClickMaxNum(GameObject go)
    {
        // Reads the currency, balance and price fresh here, unlike the values cached in onShow.
        RolePropertysType curCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.ShopCommon, mShopData.CfgId);
        int curCurrencyNum = (int) Common.GetCurCurrencyNumByType(curCurrencyType);
        int price = Common.GetShopGoodsPrice(EnumShopType.ShopCommon, mShopData.CfgId);
        // Returning here avoids dividing by zero on the next line.
        if (price == 0)
        {
            Debug.LogError("price is zero");
            return;
        }
        // Integer division that ignores Discount. For example, a balance of 1000 at price 30 gives
        // 33, and SetBuyNum then validates 33 against the discounted total.
        int maxNum = curCurrencyNum/price;
        if (maxNum > 999)
        {
            maxNum = 999;
        }
        SetBuyNum(maxNum);
    }

    private void OnClickNumAdd(GameObject go)
    {
        // Capped at 999. If the new count is unaffordable, SetBuyNum shows the alert and leaves
        // the count unchanged.
        int num = mCurBuyNum + 1;
        if (num > 999)
        {
            num = 999;
        }
        SetBuyNum(num);
    }

    private void OnClickClose(GameObject go)
    {
        // Closes the popup by destroying it, which also runs onDestroy and unsubscribes the
        // handler.
        ViewManager.Ins.Destroy<UIShopBuyHero>();
    }

    private void OnClickNumMinus(GameObject go)
    {
        //不允许为0
        if (mCurBuyNum - 1 == 0)
        {
            // Stops at 1. If the count is 0 because the daily limit is used up, it becomes -1,
            // which SetBuyNum ignores.
            return;
        }
        SetBuyNum(mCurBuyNum - 1);
    }

    private void AddDelegate()
    {
        // From then on, every OnBuyGoodsNotify raised by ShopMunitions reaches OnBuyGoods while
        // this view exists.
        ShopMunitions.Instance.OnBuyGoodsNotify += OnBuyGoods;
    }

    private void RemoveDelegate()
    {
        ShopMunitions.Instance.OnBuyGoodsNotify -= OnBuyGoods;
    }

    private void OnBuyGoods(SShopCommonBuyGood obj)
    {
        // Shows success and closes the popup on any buy notification; the payload is not
        // inspected.
        Assets.Scripts.MsgAlert.AlertBox.Show("购买成功", 54, 54, 54, 255);
        ViewManager.Ins.Destroy<UIShopBuyHero>();
    }
    protected override void onShow(object param = null, System.Type childView = null)
    {
        // Adds a collider to the popup root and moves its center to z = 1, keeping its x and y.
        NGUITools.AddWidgetCollider(this.transform.gameObject);
        Vector3 tempOriCenter = this.transform.gameObject.GetComponent<BoxCollider>().center;
        this.transform.gameObject.GetComponent<BoxCollider>().center = new Vector3(tempOriCenter.x, tempOriCenter.y, 1);
        //consider param as index of the show data
        mIndex = (int) param;
        // The index must be within ShopCommonCfg.AllList, or the lookup throws.
        mShopData = CfgGenericity<ShopCommonCfg>.AllList[mIndex];
        mCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.ShopCommon, mShopData.CfgId);
        mCurCurrencyNum = (int) (Common.GetCurCurrencyNumByType(mCurrencyType));
        mPrice = Common.GetShopGoodsPrice(EnumShopType.ShopCommon, mShopData.CfgId);

        // Every cached field above must be set before ShowData, because both panels and SetBuyNum
        // read them.
        ShowData();
    }

    private void ShowData()
    {
        ShowLeftData();
        ShowRightData();
    }

    private void ShowRightData()
    {
        // Only the Role and Piece types fill the right panel. Any other type still runs
        // SetDefaultBuyNum and the currency icon below.
        EnumRewardType type = (EnumRewardType)mShopData.GoodTypeMain;

        if (type == EnumRewardType.Role)
        {
            mLabelRightTitle.gameObject.SetActive(false);
            mGoRightTitleBk.SetActive(false);

            //英雄ID
            int heroId = mShopData.GoodID;

            //英雄Cfg信息
            HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroId);
            //刷英雄头像
            SetUISpriteName(mSpriteRightIcon.gameObject, heroCfg.HeroModelCfg.headAtlas, heroCfg.HeroModelCfg.headSprite, false, false);

            //名字 + 购买数量
            mLabelRightName.text = Common.GetColorStringAsPinZhi(heroCfg.Quality, heroCfg.Name);
            // For example, a buyUnit of 5 renders as "Name X 5". A buyUnit of 1 leaves the name
            // alone.
            if (mShopData.buyUnit > 1)
            {
                //如果每次购买单位大于1 则加上倍数
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mShopData.buyUnit);
            }

            //方框
            SetUISpriteName(mRightFrame.gameObject, HeadFrameAtlas, "ZhuangBei" + heroCfg.Quality, false, false);

            //星级
            mRightStar.AddComponent<StarSet>().SetNum(heroCfg.StarLevel);

            //描述
            int skillID = heroCfg.Skills[0];
            // The description comes from the hero's first skill only. An 'as' cast that does not
            // yield an ActiveSkillCfg gives null, and the next line dereferences it.
            ActiveSkillCfg skillCfg = SkillCfgs.Get(skillID) as ActiveSkillCfg;
            mLabelRightDesc.text = string.Format("英雄技能:[c4dadf]{0}[-]\n技能效果:[c4dadf]{1}[-]", skillCfg.Name, skillCfg.Desc);
        }
        else if (type == EnumRewardType.Piece)
        {

            // The title and its backing are shown only for pieces.
            mLabelRightTitle.gameObject.SetActive(true);
            mGoRightTitleBk.SetActive(true);

            //奖励道具ID
            int DnaID = mShopData.GoodID;

            //奖励道具cfg
            GoodsCfg cfgDNA = CfgGenericity<GoodsCfg>.Get(DnaID);

            //刷道具图标
            SetUISpriteName(mSpriteRightIcon.gameObject, cfgDNA.atlas, cfgDNA.Image, false, false);

            //名字 + 购买数量
            mLabelRightName.text = Common.GetColorStringAsPinZhi(cfgDNA.Quality, cfgDNA.Name);
            if (mShopData.buyUnit > 1)
            {
                //如果每次购买单位大于1 则加上倍数
                mLabelRightName.text = string.Format("{0} X {1}", mLabelRightName.text, mShopData.buyUnit);
            }

            //方框
            SetUISpriteName(mRightFrame.gameObject, HeadFrameAtlas, "ZhuangBei" + cfgDNA.Quality, false, false);

            //描述
            int heroId = cfgDNA.lstSynthetic[1];
            // Element 1 of lstSynthetic is read as the hero id. The star row shows that hero's
            // star level.
            HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroId);

            mRightStar.AddComponent<StarSet>().SetNum(heroCfg.StarLevel);

            mLabelRightDesc.text = string.Format("物品介绍\n[c4dadf]{0}[-]", cfgDNA.Desc);

        }

        // Runs after the item is displayed so the quantity and total labels match the current
        // entry.
        SetDefaultBuyNum();

        //刷标签，根据购买类型
        RolePropertysType type_price = Common.GetShopGoodsCurrencyType(EnumShopType.ShopCommon, mShopData.CfgId);
        // The MoneyIconCfg is looked up by the currency type's integer value.
        MoneyIconCfg cfg_moneyType = CfgGenericity<MoneyIconCfg>.Get((int)type_price);
        SetUISpriteName(mSpriteRightCurrencyType.gameObject, cfg_moneyType.MoneyAtlasName, cfg_moneyType.MoneySpriteName, false, false);
    }

    private void SetDefaultBuyNum()
    {
        RolePropertysType curCurrencyType = Common.GetShopGoodsCurrencyType(EnumShopType.ShopCommon, mShopData.CfgId);
        int curCurrencyNum = (int)Common.GetCurCurrencyNumByType(curCurrencyType);
        int price = Common.GetShopGoodsPrice(EnumShopType.ShopCommon, mShopData.CfgId);

        int defaultNum = 0;
        // The default is 1 when one unit at the undiscounted price is affordable, otherwise 0.
        // SetBuyNum still shows 0 as 1, with the total in red.
        if (price <= curCurrencyNum)
        {
            defaultNum = 1;
        }
        SetBuyNum(defaultNum);
    }

    /// <summary>
    /// check if  cost not enough
    /// </summary>
    /// <param name="num">the number want to check</param>
    /// <returns>cost is enough?</returns>
    private bool CheckCostNotEnough(int num)
    {
        // The discount is in tenths. For example, price 50, count 3 and Discount 8 give 50*3*8/10
        // = 120, and price 15, count 1 and Discount 9 give 13.5, truncated to 13.
        int cost = (int)(mPrice * num * mShopData.Discount / 10.0f);
        if (cost > mCurCurrencyNum)
        {
            // Only diamonds and HuiZhang get a shortage popup. Other currency types return false
            // silently.
            if(mCurrencyType == RolePropertysType.enDiamond)
            {
                View.ShowNotEnoughDiamond(cost);
            }
            else if(mCurrencyType == RolePropertysType.enHuiZhang)
            {
                View.ShowNotEnoughHuiZhang(cost);
            }
            

            return false;
        }
        return true;
    }

    private void SetBuyNum(int num)
    {
        // Negative counts are ignored, and the current count stays as it was.
        if (num < 0)
        {
            return;
        }

        // If the requested count is unaffordable, the alert is shown and the count and labels are
        // left unchanged.
        if (!CheckCostNotEnough(num))
        {
            return;
        }

        mCurBuyNum = num;

        // A requested 0 is displayed and priced as 1.
        mCurBuyNum = (mCurBuyNum == 0) ? 1 : mCurBuyNum;

        if (mShopData.buyDayLimit == 0)
        {
            //if no day limit
            mLabelRightBuyNum.text = string.Format("{0}", mCurBuyNum);
        }
        else
        {
            // Remaining purchases are the daily limit minus today's logged count for this CfgId.
            // For example, a limit of 5 with 3 logged leaves 2, and a request for 4 is clamped to
            // 2 and shown as "2/2".
            int restCanBuyNum = mShopData.buyDayLimit;
            if (ShopMunitions.Instance.lstBuyLog.ContainsKey(mShopData.CfgId))
            {
                //if have days buy log
                restCanBuyNum = restCanBuyNum - ShopMunitions.Instance.lstBuyLog[mShopData.CfgId];
            }
            // If the remaining count is 0, mCurBuyNum ends as 0, and OnClickBuy rejects that.
            mCurBuyNum = (mCurBuyNum > restCanBuyNum) ? restCanBuyNum : mCurBuyNum;
            mLabelRightBuyNum.text = string.Format("{0}/{1}", mCurBuyNum, restCanBuyNum);
        }

        // Recomputes the total for the possibly clamped count. The total turns red when it exceeds
        // the cached balance.
        int actualNum = (int)(mPrice * mCurBuyNum * mShopData.Discount / 10.0f);
        if (actualNum > mCurCurrencyNum)
        {
            mLabelRihgtPrice.text = string.Format("[f0423c]{0}[-]", actualNum);
        }
        else
        {
            mLabelRihgtPrice.text = string.Format("[ffffff]{0}[-]", actualNum);
        }
    }

    private void ShowLeftData()
    {
        EnumRewardType type = (EnumRewardType)mShopData.GoodTypeMain;

        // Both ids are reset, so types other than Role and Piece leave them at 0.
        mHeroId = 0;
        mDNAId = 0;
        if (type == EnumRewardType.Role)
        {
            //英雄ID
            mHeroId = mShopData.GoodID;
            //DNA的ID
            mDNAId = CfgGenericity<HeroCfg>.Get(mHeroId).DNAId;
        }
        else if (type == EnumRewardType.Piece)
        {
            mDNAId = mShopData.GoodID;
            // For a piece, element 1 of the GoodsCfg's lstSynthetic is taken as the hero id.
            mHeroId = CfgGenericity<GoodsCfg>.Get(mDNAId).lstSynthetic[1];
        }

        HeroInfo tempHeroInfo = HeroMgr.Instance.GetAllList().Find(t => { return t.Cfg.GroupId == (CfgGenericity<HeroCfg>.Get(mHeroId).GroupId); });

        // CurNum, the number of DNA owned, becomes the numerator of the progress display.
        HeroMgr.CurNumNeedNumPair tempNumNeed = HeroMgr.Instance.GetDnaCurNumNeedNumPair(mHeroId);

        int titleRightNum = tempNumNeed.CurNum;
        if(type == EnumRewardType.Piece)
        {
            GoodsCfg tempDNACfg = CfgGenericity<GoodsCfg>.Get(mDNAId);
            HeroCfg tempHeroCfg = CfgGenericity<HeroCfg>.Get(mHeroId);

            mGoLeftQuantity.SetActive(true);
            mLabelLeftTitle.gameObject.SetActive(true);
            mGoLeftTitleBk.SetActive(true);

            //计算右侧的title
            HeroInfo nextPinZhiCfg = HeroMgr.Instance.GetAllList().Find(new System.Predicate<HeroInfo>(s => s.Cfg.GroupId == tempHeroCfg.GroupId));

           
            if(nextPinZhiCfg != null)
            {
                int titleLeftNum = nextPinZhiCfg.NextDNANum;
                // A NextDNANum of -1 is treated as top quality: the label reads "已达最高品质" and the
                // bar shows full.
                if(titleLeftNum != -1)
                {
                    mLabelLeftDNA.text = string.Format("{0}/{1}", titleRightNum, titleLeftNum);
                    // The label already shows the real target, so a 0 target only changes the
                    // bar's divisor. For example, 12 owned with target 30 gives "12/30" and 0.4,
                    // while target 0 gives "12/0" and a bar value of 12.
                    if (titleLeftNum == 0)
                        titleLeftNum = 1;
                    mProgressBarDNA.value = titleRightNum * 1.0f / titleLeftNum;
                }               
                else
                {
                    mLabelLeftDNA.text = "已达最高品质";
                    mProgressBarDNA.value = 1;
                }
                
            }
            else
            {
                int titleLeftNum = tempHeroCfg.DNANum;
                mLabelLeftDNA.text = string.Format("{0}/{1}", titleRightNum, titleLeftNum);
                if (titleLeftNum == 0)
                    titleLeftNum = 1;
                mProgressBarDNA.value = titleRightNum * 1.0f / titleLeftNum;
            }
            

            SetUISpriteName(mSpriteLeftIcon.gameObject, tempDNACfg.atlas, tempDNACfg.Image, false, false);
            mLabelLeftName.text = Common.GetColorStringAsPinZhi(tempDNACfg.Quality, tempDNACfg.Name);
            SetUISpriteName(mLeftFrame.gameObject, HeadFrameAtlas, "ZhuangBei" + tempDNACfg.Quality.ToString(), false, false);
            // Adds a new StarSet component each time the panel is filled, then sets the star count
            // to the hero's star level.
            mLeftStar.AddComponent<StarSet>().SetNum(tempHeroCfg.StarLevel);
            mLabelLeftPropAttackValue.text = tempHeroCfg.Attack.ToString();
            mLabelLeftPropDefenseValue.text = tempHeroCfg.Defense.ToString();
            mLabelLeftPropHPValue.text = tempHeroCfg.Hp.ToString();
        }
        else
        {
            //刷左侧英雄
            mGoLeftQuantity.SetActive(false);
            mLabelLeftTitle.gameObject.SetActive(false);
            mGoLeftTitleBk.SetActive(false);
            HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(mHeroId);

            int titleLeftNum = heroCfg.DNANum;
            mLabelLeftDNA.text = string.Format("{0}/{1}", titleRightNum, titleLeftNum);
            if (titleLeftNum == 0)
                titleLeftNum = 1;
            mProgressBarDNA.value = titleRightNum * 1.0f / titleLeftNum;

            SetUISpriteName(mSpriteLeftIcon.gameObject, heroCfg.HeroModelCfg.headAtlas, heroCfg.HeroModelCfg.headSprite, false, false);
            mLabelLeftName.text = Common.GetColorStringAsPinZhi(heroCfg.Quality, heroCfg.Name);
            SetUISpriteName(mLeftFrame.gameObject, HeadFrameAtlas, "ZhuangBei" + heroCfg.Quality.ToString(), false, false);
            mLeftStar.AddComponent<StarSet>().SetNum(heroCfg.StarLevel);
            mLabelLeftPropAttackValue.text = heroCfg.Attack.ToString();
            mLabelLeftPropDefenseValue.text = heroCfg.Defense.ToString();
            mLabelLeftPropHPValue.text = heroCfg.Hp.ToString();
        }
    }
}
