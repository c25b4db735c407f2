/*
 * Shows the player's hero cards in a grid, lets the player narrow them with three popup lists, and
 * runs a decomposition mode in which only cards not placed in the formation can be picked. Start
 * fixes the setup order: it loads and splits the heroes, caches the child objects, fills the grid,
 * wires the handlers and fills the popup items. The _mIsDecomposed flag is shared by the click,
 * filter and label code and decides which list is drawn and whether card clicks count. Picking
 * cards updates running currency totals and an id list. Confirming sends that list to the server,
 * and a successful reply reloads the hero data and redraws the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using UnityEngine;
using SCardFenJie = GameServer.Proto.Protocol.SCardFenJie;

/// <summary>
/// Unity view that keeps its own state in the fields below, so every redraw goes through one of the
/// Show methods, each of which rebuilds _mSortCardsInfoDic and passes it to CardsManager.
/// </summary>
public class BagPanel : View
{
    //所有卡牌
    private List<HeroInfo> _mHerosInfos;
    //出战与未出战卡牌
    private List<HeroInfo> _mIsBattleHeroInfos = new List<HeroInfo>();
    /// <summary>
    /// GetBattleAndNotBattleHeroInfos clears and refills both lists in place. The not-deployed list
    /// is the only source for the decomposition grid.
    /// </summary>
    private List<HeroInfo> _mNotBattleHeroInfos = new List<HeroInfo>();

    //卡牌面板初始位置
    Vector3 _mCardsPanelInitPos = Vector3.zero;
    /// <summary>
    /// Both values are captured in Start before anything scrolls. ResetCardsPanel writes them back
    /// after every redraw.
    /// </summary>
    Vector2 _mCardsPanelInitOffset = Vector2.zero;

    //当前待显示面板物体
    private Transform _mCurPanelTrans;

    //角色财富信息
    private long _mLiangShi;
    /// <summary>
    /// Snapshot taken from RoleMgr by GetRoleUpInfo. ShowRoleUpInfo writes these values into the
    /// top labels.
    /// </summary>
    private int _mYuanBao;

    //卡牌模板
    private GameObject _mCardPrefab;

    //筛选选项信息
    private int _mSelectStarLevelID = 0; //（默认为0）
    /// <summary>
    /// Each filter id is an index into the matching popup item list built in GetChineseChar, and 0
    /// is that list's first entry.
    /// </summary>
    private int _mSelectBingZhongID = 0;    //（骑兵，步兵，弓兵，默认）
    /// <summary>
    /// The Where filters in ShowBeforeDecompose and ShowAfterDecompose treat 0 as "match every
    /// card" and otherwise compare the id directly with Cfg.Quality (and the star id with
    /// Cfg.StarLevel).
    /// </summary>
    private int _mSelectQualityID = 0;    //（默认为0）

    //获取Grid
    private Transform _mCardGridTrans;
    //筛选选项父物体
    private Transform _mStarLevelTrans;
    private Transform _mBingZhongTrans;
    /// <summary>
    /// Each of these transforms carries a UIPopupList and a child named Label whose text the
    /// Show*Name methods set.
    /// </summary>
    private Transform _mQualityTrans;
    //分解相关物体
    private GameObject _mDecomposeObj;
    private GameObject _mConfirmObj;
    /// <summary>
    /// Decompose is visible outside decomposition mode, and Confirm and Cancel are visible inside
    /// it. OnClick_Decompose and OnClick_Cancle swap them.
    /// </summary>
    private GameObject _mCancleObj;
    //返回主页相关物体
    private GameObject _mCloseObj; 
    //显示分解得到的货币，选中卡牌数目相关物体
    private GameObject _mDecomposeValueObj;
    /// <summary>
    /// The prompt is shown for 1.5 seconds when Confirm is pressed with no card picked.
    /// </summary>
    private GameObject _mPromptSelectCardsObj;
    //再次确认分解相关物体
    private GameObject _mIsSureDecomposeObj;
    private GameObject _mDecomposeConfirmObj;
    /// <summary>
    /// Buttons inside the confirmation dialog that OnClick_Confirm opens.
    /// </summary>
    private GameObject _mDecomposeCancleObj;

    //获取UIPopupList组件
    private UIPopupList _mPoplistStarLevel;
    private UIPopupList _mPoplistBingZhong;
    /// <summary>
    /// The items of these popups are replaced in GetChineseChar, and their onChange lists drive the
    /// filter handlers.
    /// </summary>
    private UIPopupList _mPoplistQuality;

    //获取UIGrid组件和UICenterOnChild组件
    private UIGrid _mUiGrid;
    /// <summary>
    /// UICenterOnChild is only switched on briefly inside ShowAfterSelectChanged to snap the grid,
    /// and is switched off again right after.
    /// </summary>
    private UICenterOnChild _mUiCenterOnChild;

    //分解相关信息
    private bool _mIsDecomposed;
    /// <summary>
    /// The running totals for the picked cards are updated by OnClickCard through CountCardValue.
    /// They are zeroed by Init, OnClick_Cancle and every filter change.
    /// </summary>
    private int _mLiangShiValue;
    private int _mYuanBaoValue;
    private int _mSelectedCardCount;
    /// <summary>
    /// Holds the ids of picked cards without duplicates. It is handed as-is to the outgoing
    /// CCardFenJie message.
    /// </summary>
    private List<long> _mFenJieCardIdList = new List<long>();

    //相机相关物体
    private GameObject _mMain3DCameraObj;
    //卡牌模型
    private GameObject _mModelObj;

    /// <summary>
    /// Registers with ViewManager before Start runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
    }

    protected override void onInit()
    {
    }

    protected override void onDestroy()
    {
    }

    /// <summary>
    /// The order here matters. Init must fill the hero lists before SortAtBeginAndShow reads them.
    /// FindObjs must set _mCardGridTrans before the grid is used. AddDelegate comes after the grid
    /// has been handed its data, because it attaches OnClickCard to the grid's children as they
    /// exist at that moment.
    /// </summary>
    protected override void Start()
    {
        AddComponentIfNotExist<UITitlePanel>(gameObject);

        Transform cardsPanelTrans = transform.FindChild("CardsPanel");
        _mCardsPanelInitPos = cardsPanelTrans.localPosition;
        _mCardsPanelInitOffset = cardsPanelTrans.GetComponent<UIPanel>().clipOffset;
        // The ShowDecomposeValue call inside Init does nothing here because _mIsDecomposed is
        // still false, so it never reaches _mDecomposeValueObj before FindObjs assigns it.
        Init();
        FindObjs();
        SortAtBeginAndShow(_mIsBattleHeroInfos,_mNotBattleHeroInfos);
        AddDelegate();
        GetChineseChar();
    }

    /// <summary>
    /// Called from Start and again after a successful decomposition reply. It zeroes the selection
    /// state and rebuilds both hero lists from whatever HeroMgr and FormationMgr hold at that
    /// moment.
    /// </summary>
    public void Init()
    {
        _mLiangShiValue = 0;
        _mYuanBaoValue = 0;
        _mSelectedCardCount = 0;
        _mFenJieCardIdList.Clear();
        _mHerosInfos = HeroMgr.Instance.GetAllList();
        // The lists are only cleared and added to, never reassigned, so the field objects stay the
        // same.
        GetBattleAndNotBattleHeroInfos(_mHerosInfos, ref _mIsBattleHeroInfos, ref _mNotBattleHeroInfos);
        GetRoleUpInfo();
        ShowDecomposeValue();
    }

    private void GetRoleUpInfo()
    {
        _mLiangShi = RoleMgr.Instance.LiangShi;
        _mYuanBao = RoleMgr.Instance.Yuanbao;        
    }

    private void ShowRoleUpInfo()
    {
        UILabel goldUiLabel = transform.FindChild("TopPanel/GoldValue").GetComponent<UILabel>();
        goldUiLabel.text = _mLiangShi.ToString();
        UILabel yuanBaoUiLabel = transform.FindChild("TopPanel/YuanBaoValue").GetComponent<UILabel>();
        yuanBaoUiLabel.text = _mYuanBao.ToString();
    }

    private void FindObjs()
    {
        // Resources.Load looks the path up in a Resources folder. With the 'as' cast, a missing or
        // non-GameObject asset leaves the field null.
        _mCardPrefab = Resources.Load("UI/Card") as GameObject;

        _mCardGridTrans = transform.Find("CardsPanel/CardGrid");
        _mUiGrid = _mCardGridTrans.GetComponent<UIGrid>();
        _mUiCenterOnChild = _mCardGridTrans.GetComponent<UICenterOnChild>();

        _mStarLevelTrans = transform.Find("BottomPanel/StarLevels");
        _mBingZhongTrans = transform.Find("BottomPanel/BingZhongs");
        _mQualityTrans = transform.Find("BottomPanel/Qualities");

        _mPoplistStarLevel = _mStarLevelTrans.GetComponent<UIPopupList>();
        _mPoplistBingZhong = _mBingZhongTrans.GetComponent<UIPopupList>();
        _mPoplistQuality = _mQualityTrans.GetComponent<UIPopupList>();

        _mCloseObj = transform.FindChildGameObject("UITitlePanel/QB/Up/btn_Return");

        _mDecomposeObj = transform.Find("BottomPanel/Decompose").gameObject;
        _mConfirmObj = transform.Find("BottomPanel/Confirm").gameObject;
        _mCancleObj = transform.Find("BottomPanel/Cancel").gameObject;

        _mDecomposeValueObj = transform.Find("CenterPanel/DecomposeValue").gameObject;
        _mPromptSelectCardsObj = transform.Find("PromptSelectCards").gameObject;
        _mIsSureDecomposeObj = transform.FindChild("IsSureDecompose").gameObject;
        _mDecomposeConfirmObj = _mIsSureDecomposeObj.transform.FindChild("Confirm").gameObject;
        _mDecomposeCancleObj = _mIsSureDecomposeObj.transform.FindChild("Cancle").gameObject;
    }

    /// <summary>
    /// Every += here is matched by a -= in RemoveDelegate. MsgEx&lt;SCardFenJie&gt;.handler is
    /// reached through the type, so this panel stays subscribed to server replies until
    /// RemoveDelegate runs, which only OnClick_Close calls.
    /// </summary>
    private void AddDelegate()
    {
        EventDelegate.Add(_mPoplistStarLevel.onChange, StarLevelChange);
        EventDelegate.Add(_mPoplistBingZhong.onChange, BingZhongChange);
        EventDelegate.Add(_mPoplistQuality.onChange, QualityChange);

        UIEventListener decomposeEventListener = UIEventListener.Get(_mDecomposeObj);
        decomposeEventListener.onClick += OnClick_Decompose;
        UIEventListener confirmEventListener = UIEventListener.Get(_mConfirmObj);
        confirmEventListener.onClick += OnClick_Confirm;
        UIEventListener cancleEventListener = UIEventListener.Get(_mCancleObj);
        cancleEventListener.onClick += OnClick_Cancle;

        UIEventListener closeEventLisenter = UIEventListener.Get(_mCloseObj);
        closeEventLisenter.onClick += OnClick_Close;

        UIEventListener decomposeConfirmEventListener = UIEventListener.Get(_mDecomposeConfirmObj);
        decomposeConfirmEventListener.onClick += OnClick_DecomposeConfirm;
        UIEventListener decomposeCancleEventListener = UIEventListener.Get(_mDecomposeCancleObj);
        decomposeCancleEventListener.onClick += OnClick_DecomposeCancle;

        MsgEx<SCardFenJie>.handler += onSFenJieCards;
        // Only children present right now get OnClickCard. The Show methods hand new data to
        // CardsManager without wiring clicks again here.
        for (int i = 0, childnum = _mCardGridTrans.childCount; i < childnum; i++)
        {
            UIEventListener eventListener = UIEventListener.Get(_mCardGridTrans.GetChild(i).gameObject);
            eventListener.onClick += OnClickCard;
        }
    }
    /// <summary>
    /// A value's position in each list becomes its filter id. All three lists start with the same
    /// config string, so choosing it gives id 0 (no filter). The sizes give id ranges 0–5 for star,
    /// 0–3 for the unit-type list and 0–7 for quality, which match the switch cases in the
    /// Show*Name methods.
    /// </summary>
    private void GetChineseChar()
    {
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11001).content);
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11002).content);
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11003).content);
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11004).content);
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11005).content);
        _mStarLevelCharList.Add(CfgGenericity<Strings>.Get(11006).content);
        _mPoplistStarLevel.items = _mStarLevelCharList;

        _mBingZhongCharList.Add(CfgGenericity<Strings>.Get(11001).content);
        _mBingZhongCharList.Add(CfgGenericity<Strings>.Get(11010).content);
        _mBingZhongCharList.Add(CfgGenericity<Strings>.Get(11011).content);
        _mBingZhongCharList.Add(CfgGenericity<Strings>.Get(11012).content);
        _mPoplistBingZhong.items = _mBingZhongCharList;
        
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11001).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11013).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11014).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11015).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11016).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11017).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11018).content);
        _mPinZhiCharList.Add(CfgGenericity<Strings>.Get(11019).content);
      
        _mPoplistQuality.items = _mPinZhiCharList;      
    }
    /// <summary>
    /// Keys are 1-based display positions, counting up across the deployed and then the
    /// not-deployed cards. Every Show method clears and refills the dictionary before passing it to
    /// CardsManager.Init.
    /// </summary>
    private Dictionary<int, CardBattleInfo> _mSortCardsInfoDic = new Dictionary<int, CardBattleInfo>();

    /// <summary>
    /// Draws every card without filters: deployed cards first, then the rest, each group sorted by
    /// the Floor value, highest first. For example, with 2 deployed and 3 other cards, keys 1–2 are
    /// deployed and keys 3–5 are not, and each gets IsGotoBattle set to match.
    /// </summary>
    private void SortAtBeginAndShow(List<HeroInfo> isBattleHeroInfos, List<HeroInfo> notBattleHeroInfos)
    {
        _mSortCardsInfoDic.Clear();
        // OrderByDescending is a stable sort, so cards with equal Floor values keep the order they
        // had in the input list.
        var tempSortIsBattleHeroInfo = isBattleHeroInfos.OrderByDescending(tempHeroInfo1 => tempHeroInfo1.getValue(ArmyPropertyType.Floor));
        int tempId = 0;
        foreach (var tempIsBattleHeroInfo in tempSortIsBattleHeroInfo)
        {
            tempId++;
            CardBattleInfo tempIsBattleInfo = new CardBattleInfo();
            tempIsBattleInfo.CardInfo = tempIsBattleHeroInfo;
            tempIsBattleInfo.IsGotoBattle = true;
            _mSortCardsInfoDic.Add(tempId, tempIsBattleInfo);
        }
        var tempSortNotBattleHeroInfo = notBattleHeroInfos.OrderByDescending(tempHeroInfo2 => tempHeroInfo2.getValue(ArmyPropertyType.Floor));
        foreach (var tempNotBattleHeroInfo in tempSortNotBattleHeroInfo)
        {
            tempId++;
            CardBattleInfo tempNotBattleInfo = new CardBattleInfo();
            tempNotBattleInfo.CardInfo = tempNotBattleHeroInfo;
            tempNotBattleInfo.IsGotoBattle = false;
            _mSortCardsInfoDic.Add(tempId, tempNotBattleInfo);
        }

        _mCardGridTrans.GetComponent<CardsManager>().Init(_mSortCardsInfoDic);
    }

    /// <summary>
    /// Same layout as SortAtBeginAndShow, but it first keeps only cards matching the star and
    /// quality filters. For example, star id 3 with quality id 0 keeps every card whose
    /// Cfg.StarLevel is 3, whatever its quality.
    /// </summary>
    private void ShowBeforeDecompose(List<HeroInfo> herosInfos)
    {
        _mSortCardsInfoDic.Clear();
        IEnumerable<HeroInfo> tempSortHeroInfoInfo =
            herosInfos.Where(
                tempHeroInfo =>
                    (_mSelectStarLevelID == 0 || tempHeroInfo.Cfg.StarLevel == _mSelectStarLevelID) &&
                    (_mSelectQualityID == 0 || tempHeroInfo.Cfg.Quality == _mSelectQualityID));
        // Where is deferred and its lambda reads the filter fields when enumerated. ToList fixes
        // the result using the ids as they are now.
        List<HeroInfo> tempSortHeroInfos = tempSortHeroInfoInfo.ToList();
        List<HeroInfo> tempIsBattleInfos = new List<HeroInfo>();
        List<HeroInfo> tempNotBattleInfos = new List<HeroInfo>();
        // The filtered list is split against the formation again, because the filter mixes
        // deployed and non-deployed cards.
        GetBattleAndNotBattleHeroInfos(tempSortHeroInfos, ref tempIsBattleInfos, ref tempNotBattleInfos);

        var tempSortIsBattleHeroInfo = tempIsBattleInfos.OrderByDescending(tempHeroInfo1 => tempHeroInfo1.getValue(ArmyPropertyType.Floor));
        int tempId = 0;
        foreach (var tempIsBattleHeroInfo in tempSortIsBattleHeroInfo)
        {
            tempId++;
            CardBattleInfo tempIsBattleInfo = new CardBattleInfo();
            tempIsBattleInfo.CardInfo = tempIsBattleHeroInfo;
            tempIsBattleInfo.IsGotoBattle = true;
            _mSortCardsInfoDic.Add(tempId, tempIsBattleInfo);
        }
        var tempSortNotBattleHeroInfo = tempNotBattleInfos.OrderByDescending(tempHeroInfo2 => tempHeroInfo2.getValue(ArmyPropertyType.Floor));
        foreach (var tempNotBattleHeroInfo in tempSortNotBattleHeroInfo)
        {
            tempId++;
            CardBattleInfo tempNotBattleInfo = new CardBattleInfo();
            tempNotBattleInfo.CardInfo = tempNotBattleHeroInfo;
            tempNotBattleInfo.IsGotoBattle = false;
            _mSortCardsInfoDic.Add(tempId, tempNotBattleInfo);
        }

        _mCardGridTrans.GetComponent<CardsManager>().Init(_mSortCardsInfoDic);


        // Only these locals are emptied. The CardBattleInfo objects in the dictionary still hold
        // the HeroInfo references.
        tempIsBattleInfos.Clear();
        tempIsBattleInfos = null;
        tempNotBattleInfos.Clear();
        tempNotBattleInfos = null;
    }

    /// <summary>
    /// Used in decomposition mode, where callers pass the not-deployed list. It applies the same
    /// filter, then sorts ascending by star level, then quality, then Floor. For example, cards
    /// (star 2, q1), (star 1, q3), (star 1, q1) are shown as (1,q1), (1,q3), (2,q1). Every entry is
    /// marked not deployed.
    /// </summary>
    private void ShowAfterDecompose(List<HeroInfo> herosInfos)
    {
        _mSortCardsInfoDic.Clear();
        IEnumerable<HeroInfo> tempSortHeroInfoInfo =
            herosInfos.Where(
                tempHeroInfo =>
                    (_mSelectStarLevelID == 0 || tempHeroInfo.Cfg.StarLevel == _mSelectStarLevelID) &&
                    (_mSelectQualityID == 0 || tempHeroInfo.Cfg.Quality == _mSelectQualityID));
        List<HeroInfo> tempSortHeroInfos = tempSortHeroInfoInfo.ToList();
        var tempTotalHeroInfos = from r in tempSortHeroInfos
                               orderby r.Cfg.StarLevel, r.Cfg.Quality, r.getValue(ArmyPropertyType.Floor)
                               select r;
        int tempId = 0;
        foreach (var tempSortedHeroInfo in tempTotalHeroInfos)
        {
            tempId++;
            CardBattleInfo tempInfo = new CardBattleInfo();
            tempInfo.CardInfo = tempSortedHeroInfo;
            tempInfo.IsGotoBattle = false;
            _mSortCardsInfoDic.Add(tempId, tempInfo);
        }

        _mCardGridTrans.GetComponent<CardsManager>().Init(_mSortCardsInfoDic);
    }

    /// <summary>
    /// Walks backwards because DestroyImmediate removes a child at once and shifts the indices of
    /// those after it.
    /// </summary>
    private void DestroyCards()
    {
        int childNum = _mCardGridTrans.childCount;
        if (childNum > 0)
        {
            for (int i = childNum-1; i >= 0; i--)
            {
                DestroyImmediate(_mCardGridTrans.GetChild(i).gameObject);
            }
        }
    }

    //卡牌的事件响应
    private void OnClickCard(GameObject clickObj)
    {
        print("点击了卡牌" + clickObj.name);
        // Outside decomposition mode a click only produces the log line above.
        if (_mIsDecomposed)
        {
            //卡片上图标的显示
            GameObject selectedSignObj = clickObj.transform.GetChild(0).FindChild("IsSelected").gameObject;
            UISprite selectedSignSprite = selectedSignObj.GetComponent<UISprite>();//获取图标的Sprite组件

            // The grid item's first child carries the CardWidget. Flipping IsValidSelect toggles
            // the pick, and each toggle adds or subtracts the same CountCardValue. So picking a
            // level 1 card with BasePrice 100 and then unpicking it moves _mLiangShiValue +100
            // then −100, and the count +1 then −1.
            CardWidget clickCardWidget = clickObj.transform.GetChild(0).GetComponent<CardWidget>();
            clickCardWidget.GCardBattleInfo.IsValidSelect = !clickCardWidget.GCardBattleInfo.IsValidSelect;//卡片是否为可选状态；
            if (clickCardWidget.GCardBattleInfo.IsValidSelect)//若为已选中状态（此时为未选中状态转变而来）
            {
                long cardId = clickCardWidget.GCardBattleInfo.CardInfo.Id;
                // The Contains check keeps each id at most once in the list sent to the server.
                if (!_mFenJieCardIdList.Contains(cardId))
                {
                    _mFenJieCardIdList.Add(cardId);
                }
                selectedSignSprite.spriteName = "xuanzhongkapianfenjie";//改变图标的Sprite为选中图片

                // BasePriceType is compared with the enum's int value to pick the currency total.
                // A card of any other type is logged and adds nothing, but it is still counted in
                // _mSelectedCardCount.
                if (Convert.ToInt32(RolePropertysType.RP_LiangShi) ==
                    clickCardWidget.GCardBattleInfo.CardInfo.Cfg.BasePriceType)
                {
                    _mLiangShiValue += CountCardValue(clickCardWidget.GCardBattleInfo.CardInfo);
                }
                else if (Convert.ToInt32(RolePropertysType.RP_YuanBao) ==
                         clickCardWidget.GCardBattleInfo.CardInfo.Cfg.BasePriceType)
                {
                    _mYuanBaoValue += CountCardValue(clickCardWidget.GCardBattleInfo.CardInfo);
                }
                else
                {
                    Debug.LogError("Error:Money type is not right!");
                }
                _mSelectedCardCount++;
            }
            else
            {
                selectedSignSprite.spriteName = "meixuanzhongkapian";

                long cardId = clickCardWidget.GCardBattleInfo.CardInfo.Id;
                if (_mFenJieCardIdList.Contains(cardId))
                {
                    _mFenJieCardIdList.Remove(cardId);
                }
                if (Convert.ToInt32(RolePropertysType.RP_LiangShi) ==
                    clickCardWidget.GCardBattleInfo.CardInfo.Cfg.BasePriceType)
                {
                    _mLiangShiValue -= CountCardValue(clickCardWidget.GCardBattleInfo.CardInfo);
                }
                else if (Convert.ToInt32(RolePropertysType.RP_YuanBao) ==
                         clickCardWidget.GCardBattleInfo.CardInfo.Cfg.BasePriceType)
                {
                    _mYuanBaoValue -= CountCardValue(clickCardWidget.GCardBattleInfo.CardInfo);
                }
                else
                {
                    Debug.LogError("Error:Money type is not right!");
                }
                _mSelectedCardCount--;
            }

            // Makes sure the sign is visible whichever way the pick went.
            if (!selectedSignObj.activeSelf)
            {
                selectedSignObj.SetActive(true);
            }

            // Redraws the label so the count and totals shown follow each click.
            ShowDecomposeValue();
        }
      
    }

    /// <summary>
    /// A level 1 card is worth its BasePrice. A higher level looks up an upgrade config keyed
    /// StarLevel*1000+Level, takes 0.8 of its CurrencyCost cut down to an int, and adds BasePrice.
    /// For example, StarLevel 3, Level 5, CurrencyCost 333 and BasePrice 100 give key 3005,
    /// (int)266.4 = 266, and a return of 366. A level of 0 or below logs and returns 0.
    /// </summary>
    private int CountCardValue(HeroInfo cardHeroInfo)
    {
        if (cardHeroInfo.Level == 1)
        {
            return cardHeroInfo.Cfg.BasePrice;
        }
        else if (cardHeroInfo.Level > 1)
        {
            int starLevelId = cardHeroInfo.Cfg.StarLevel*1000 + cardHeroInfo.Level;
            int tempValue = (int)(CfgGenericity<WuJiangShengJiCfg>.Get(starLevelId).CurrencyCost * 0.8f) + cardHeroInfo.Cfg.BasePrice;
            return tempValue;
        }
        else
        {
            Debug.LogError("Error:Card level is not right!");
            return 0;
        }
    }

    /// <summary>
    /// Filled once by GetChineseChar and used as the popup items. The search methods map popup text
    /// back to a position in these lists.
    /// </summary>
    private List<string> _mStarLevelCharList = new List<string>();
    private List<string> _mBingZhongCharList = new List<string>();
    private List<string> _mPinZhiCharList = new List<string>();


    //获取选中星级的ID
    private int GetSelectStarLevelID(string starLevelValue)
    {
        // Linear search for the first entry equal to the popup's current text. Popup items come
        // from this list, so the position found is the id; for example, the third star entry gives
        // 2.
        int countStarLevelId = 0;
        for (; countStarLevelId < _mStarLevelCharList.Count; countStarLevelId++)
        {
            if (starLevelValue.Equals(_mStarLevelCharList[countStarLevelId]))
            {
                break;
            }
        }
        if (countStarLevelId <= _mStarLevelCharList.Count)
        {
            return countStarLevelId;
        }
        else
        {
            Debug.LogError("Error:Can not Find StarLevelID");
            return -1;
        }
    }

    //获取选中兵种的ID
    private int GetSelectBingZhongID(string bingZhongValue)
    {
        int countBingZhongId = 0;
        for (; countBingZhongId < _mBingZhongCharList.Count; countBingZhongId++)
        {
            if (bingZhongValue.Equals(_mBingZhongCharList[countBingZhongId]))
            {
                break;
            }
        }
        if (countBingZhongId <= _mBingZhongCharList.Count)
        {
            return countBingZhongId;
        }
        else
        {
            Debug.LogError("Error:Can not Find BingZhongID");
            return -1;
        }
    }

    //获取选中品质的ID
    private int GetSelectQualityID(string qualityValue)
    {
        int countQualityId = 0;
        for (; countQualityId < _mPinZhiCharList.Count; countQualityId++)
        {
            if (qualityValue.Equals(_mPinZhiCharList[countQualityId]))
            {
                break;
            }
        }
        if (countQualityId <= _mPinZhiCharList.Count)
        {
            return countQualityId;
        }
        else
        {
            Debug.LogError("Error:Can not Find PinZhiID");
            return -1;
        }
    }

    //隔离上次选择的值，只保存本次选择的值
    private void StarLevelChange()
    {
        // The print shows the id from before the change, because the update comes on the next
        // line.
        print("星级"+ _mSelectStarLevelID);
        _mSelectStarLevelID = GetSelectStarLevelID(_mPoplistStarLevel.value);
        ShowStarLevelName(_mSelectStarLevelID);
        ShowAfterSelectChanged();
        // Runs after the grid is rebuilt, so the new content starts from the initial scroll
        // position.
        ResetCardsPanel();
    }

    /// <summary>
    /// Maps the id to its label string. An id outside 0–5 leaves the label text as it was.
    /// </summary>
    private void ShowStarLevelName(int starLevelId)
    {
        UILabel LabelStarLevel = _mStarLevelTrans.FindChild("Label").GetComponent<UILabel>();
        switch (starLevelId)
        {
            case 0:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11030).content;
                break;
            case 1:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11031).content;
                break;
            case 2:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11032).content;
                break;
            case 3:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11033).content;
                break;
            case 4:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11034).content;
                break;
            case 5:
                LabelStarLevel.text = CfgGenericity<Strings>.Get(11035).content;
                break;
        }
    }

    /// <summary>
    /// Same steps as StarLevelChange. This id only sets the label, because the Show methods'
    /// filters test star level and quality.
    /// </summary>
    private void BingZhongChange()
    {
        print("兵种"+ _mSelectBingZhongID);
        _mSelectBingZhongID = GetSelectBingZhongID(_mPoplistBingZhong.value);
        ShowBingZhongName(_mSelectBingZhongID);
        ShowAfterSelectChanged();
        ResetCardsPanel();
    }

    /// <summary>
    /// Ids 0–3 have label strings. Any other id leaves the text unchanged.
    /// </summary>
    private void ShowBingZhongName(int bingZhongId)
    {
        UILabel bingZhongLabelName = _mBingZhongTrans.FindChild("Label").GetComponent<UILabel>();
        switch (bingZhongId)
        {
            case 0:
                bingZhongLabelName.text = CfgGenericity<Strings>.Get(11036).content;
                break;
            case 1:
                bingZhongLabelName.text = CfgGenericity<Strings>.Get(11037).content;
                break;
            case 2:
                bingZhongLabelName.text = CfgGenericity<Strings>.Get(11038).content;
                break;
            case 3:
                bingZhongLabelName.text = CfgGenericity<Strings>.Get(11039).content;
                break;
        }
    }

    /// <summary>
    /// Same steps as StarLevelChange, for the quality filter.
    /// </summary>
    private void QualityChange()
    {
        print("品质"+ _mSelectQualityID);
        _mSelectQualityID = GetSelectQualityID(_mPoplistQuality.value);
        ShowQualityName(_mSelectQualityID);
        ShowAfterSelectChanged();
        ResetCardsPanel();
    }

    /// <summary>
    /// Ids 0–7 have label strings. Any other id leaves the text unchanged.
    /// </summary>
    private void ShowQualityName(int qualityId)
    {
        UILabel qualityLabelName = _mQualityTrans.FindChild("Label").GetComponent<UILabel>();
        switch (qualityId)
        {
            case 0:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11040).content;
                break;
            case 1:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11041).content;
                break;
            case 2:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11042).content;
                break;
            case 3:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11043).content;
                break;
            case 4:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11044).content;
                break;
            case 5:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11045).content;
                break;
            case 6:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11046).content;
                break;
            case 7:
                qualityLabelName.text = CfgGenericity<Strings>.Get(11047).content;
                break;
        }
    }

    /// <summary>
    /// A new filter rebuilds the grid with fresh entries, so the previous picks and totals are
    /// dropped first. Outside decomposition mode every card matching the filter is drawn. Inside
    /// it, only non-deployed cards are drawn, and each sign is reset to the unpicked sprite.
    /// </summary>
    private void ShowAfterSelectChanged()
    {
        _mFenJieCardIdList.Clear();
        _mLiangShiValue = 0;
        _mYuanBaoValue = 0;
        _mSelectedCardCount = 0;
        if (!_mIsDecomposed)
        {
            ShowBeforeDecompose(_mHerosInfos);
        }
        else
        {
            ShowAfterDecompose(_mNotBattleHeroInfos);
            int childCount = _mCardGridTrans.childCount;
            for (int i = 0; i < childCount; i++)
            {
                // Each grid item's first child holds an IsSelected object whose sprite marks the
                // pick.
                GameObject tempCardSelectedObj = _mCardGridTrans.GetChild(i).GetChild(0).FindChild("IsSelected").gameObject;
                UISprite tempCardSelectedSprite = tempCardSelectedObj.GetComponent<UISprite>();
                tempCardSelectedSprite.spriteName = "meixuanzhongkapian";
                tempCardSelectedObj.SetActive(true);
            }
            // The label is redrawn while the count and totals are zero, so it shows an empty
            // selection.
            ShowDecomposeValue();
        }
     
        // Enabling UICenterOnChild and calling Recenter snaps the grid onto a child. Setting
        // strength 0 and disabling it afterwards stops it from acting on later drags.
        _mUiCenterOnChild.enabled = true;
        _mUiCenterOnChild.springStrength = 5;
        _mUiCenterOnChild.Recenter();
        _mUiCenterOnChild.springStrength = 0;
        _mUiCenterOnChild.enabled = false;

        _mSelectedCardCount = 0;
        _mLiangShiValue = 0;
        _mYuanBaoValue = 0;
    }

    /// <summary>
    /// Builds the label from config strings, the picked count and the first currency total. The
    /// second currency is appended only when its total is above 0. Outside decomposition mode the
    /// label is left untouched.
    /// </summary>
    private void ShowDecomposeValue()
    {
        if (_mIsDecomposed)
        {
            UILabel decomposeUiLabel = _mDecomposeValueObj.GetComponent<UILabel>();
            decomposeUiLabel.text = CfgGenericity<Strings>.Get(11023).content + _mSelectedCardCount.ToString()
                    + CfgGenericity<Strings>.Get(11024).content
                    + CfgGenericity<Strings>.Get(11025).content +
                    CfgGenericity<Strings>.Get(11028).content;
            decomposeUiLabel.text += _mLiangShiValue.ToString();
            if (_mYuanBaoValue>0)
            {
                decomposeUiLabel.text = decomposeUiLabel.text + CfgGenericity<Strings>.Get(11029).content + _mYuanBaoValue.ToString();
            }
        }    
    }

    /// <summary>
    /// Enters decomposition mode. It sets CardWidget's static flag through the type, swaps the
    /// bottom buttons, shows the value label and redraws only the non-deployed cards, all marked
    /// unpicked, from the top of the panel.
    /// </summary>
    private void OnClick_Decompose(GameObject go)
    {
        print("点击了分解");
        CardWidget.SetIsFenJie(true);
        _mIsDecomposed = true;
        _mDecomposeObj.SetActive(false);
        _mConfirmObj.SetActive(true);
        _mCancleObj.SetActive(true);
        ShowDecomposeValue();
        _mDecomposeValueObj.SetActive(true);
        ShowAfterDecompose(_mNotBattleHeroInfos);
        SetCardsNotSelected();
        ResetCardsPanel();
    }

    //将玩家未出战英雄的卡牌设置为未选中状态
    private void SetCardsNotSelected()
    {
        // The same sign reset as in ShowAfterSelectChanged, applied to every current grid item.
        int childCount = _mCardGridTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject tempCardSelectedObj = _mCardGridTrans.GetChild(i).GetChild(0).FindChild("IsSelected").gameObject;
            UISprite tempCardSelectedSprite = tempCardSelectedObj.GetComponent<UISprite>();
            tempCardSelectedSprite.spriteName = "meixuanzhongkapian";
            tempCardSelectedObj.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves decomposition mode. It clears the picks and totals and swaps the buttons back. It
    /// then redraws every card while keeping the current star and quality filters.
    /// </summary>
    private void OnClick_Cancle(GameObject go)
    {
        print("点击了取消");
      CardWidget.SetIsFenJie(false);
        _mFenJieCardIdList.Clear();
        _mLiangShiValue = 0;
        _mYuanBaoValue = 0;
        _mSelectedCardCount = 0;     
        _mDecomposeObj.SetActive(true);
        _mConfirmObj.SetActive(false);
        _mCancleObj.SetActive(false);

        _mDecomposeValueObj.SetActive(false);

        _mIsDecomposed = false;

        ShowBeforeDecompose(_mHerosInfos);
        ResetCardsPanel();
    }

    /// <summary>
    /// With no card picked it shows the prompt and starts a coroutine to hide it after 1.5 seconds.
    /// Otherwise it opens the confirmation dialog and sends nothing yet.
    /// </summary>
    private void OnClick_Confirm(GameObject go)
    {
        print("点击了确定");
        if (_mSelectedCardCount <= 0)
        {
            _mPromptSelectCardsObj.SetActive(true);
            StartCoroutine(DelayHidePrompt(_mPromptSelectCardsObj, 1.5f));
        }
        else
        {
            _mIsSureDecomposeObj.SetActive(true);
        }
    }

    //再次确认分解时的确定，发送分解请求
    private void OnClick_DecomposeConfirm(GameObject go)
    {
        print("再次确认分解时选择了确定");
        // Closes the dialog and sends the picked ids. The grid and totals stay as they are until
        // onSFenJieCards handles the server's reply.
        _mIsSureDecomposeObj.SetActive(false);
        var msg = new Assets.Scripts.NetMsg.Hero.CCardFenJie();
        // The fully qualified names tell apart the client message wrapper in NetMsg.Hero and the
        // protocol data type it carries, which share the name CCardFenJie.
        var data = (GameServer.Proto.Protocol.CCardFenJie)msg.GetData();

        data.Ids = _mFenJieCardIdList;
        OnlineMgr.Ins.Send(msg);
    }

    //再次确认分解时的取消
    private void OnClick_DecomposeCancle(GameObject go)
    {
        print("再次确认分解时选择了取消");
        // Cancelling here drops the picks entirely. ShowAfterSelectChanged redraws the grid
        // unpicked and zeroes the totals, so the earlier selection is not kept.
        _mFenJieCardIdList.Clear();
        ShowAfterSelectChanged();
        _mIsSureDecomposeObj.SetActive(false);
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so a changed Time.timeScale changes how long the
    /// prompt stays.
    /// </summary>
    private IEnumerator DelayHidePrompt(GameObject promptObj, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        promptObj.SetActive(false);
    }

    /// <summary>
    /// The order matters. It clears the static CardWidget flag and unsubscribes every handler,
    /// including the static server reply handler, before the view is destroyed, then returns to the
    /// main UI.
    /// </summary>
    private void OnClick_Close(GameObject clickObj)
    {
       print("点击了关闭");
        CardWidget.SetIsFenJie(false);
        RemoveDelegate();
    
        Release();

        ViewManager.Ins.Destroy<BagPanel>();
        ViewManager.Ins.ShowView<MainUIPanel>(-1, null, false);
    }

    /// <summary>
    /// On failure it only logs, so the picks and mode stay as they were. On success Init reloads
    /// the heroes and zeroes the selection, the food event is raised with the new LiangShi value,
    /// and the grid is redrawn unpicked, still in decomposition mode.
    /// </summary>
    private void onSFenJieCards(SCardFenJie msg)
    {
        if (!msg.IsSuccess)
        {
            GameDebug.LogError("FenJie Cards error!");
        }
        else
        {
            Init();
            RoleEvent.FoodChanged.Invoke(RoleMgr.Instance.LiangShi);
            ShowAfterDecompose(_mNotBattleHeroInfos);
            SetCardsNotSelected();
            ResetCardsPanel();
        }
    }

    /// <summary>
    /// Mirrors AddDelegate. The card loop covers only the children the grid holds at this moment.
    /// </summary>
    private void RemoveDelegate()
    {
        EventDelegate.Remove(_mPoplistStarLevel.onChange, StarLevelChange);
        EventDelegate.Remove(_mPoplistBingZhong.onChange, BingZhongChange);
        EventDelegate.Remove(_mPoplistQuality.onChange, QualityChange);
        
        UIEventListener decomposeEventListener = UIEventListener.Get(_mDecomposeObj);
        decomposeEventListener.onClick -= OnClick_Decompose;
        UIEventListener confirmEventListener = UIEventListener.Get(_mConfirmObj);
        confirmEventListener.onClick -= OnClick_Confirm;
        UIEventListener cancleEventListener = UIEventListener.Get(_mCancleObj);
        cancleEventListener.onClick -= OnClick_Cancle;

        UIEventListener closeEventLisenter = UIEventListener.Get(_mCloseObj);
        closeEventLisenter.onClick -= OnClick_Close;

        UIEventListener decomposeConfirmEventListener = UIEventListener.Get(_mDecomposeConfirmObj);
        decomposeConfirmEventListener.onClick -= OnClick_DecomposeConfirm;
        UIEventListener decomposeCancleEventListener = UIEventListener.Get(_mDecomposeCancleObj);
        decomposeCancleEventListener.onClick -= OnClick_DecomposeCancle;

        MsgEx<SCardFenJie>.handler -= onSFenJieCards;
        for (int i = 0, childnum = _mCardGridTrans.childCount; i < childnum; i++)
        {
            UIEventListener eventListener = UIEventListener.Get(_mCardGridTrans.GetChild(i).gameObject);
            eventListener.onClick-= OnClickCard;
        }

    }

    /// <summary>
    /// Each hero is checked against every formation troop's HeroId. Ending the inner loop at
    /// formationObjNum means no troop matched. For example, troops with HeroIds 7 and 9 and heroes
    /// 7, 8, 9 give deployed [7, 9] and not deployed [8]. The input order is kept in both outputs.
    /// </summary>
    private void GetBattleAndNotBattleHeroInfos(List<HeroInfo> allInfos, ref List<HeroInfo> isBattleInfos, ref List<HeroInfo> notBattleInfos)
    {
        isBattleInfos.Clear();
        notBattleInfos.Clear();
        List<Troop> heroFormations = FormationMgr.Instance.GetFormation().Troops;
        int formationObjNum = heroFormations.Count;
        int infoObjNum = allInfos.Count;
        for (int i = 0; i < infoObjNum; i++)
        {
            HeroInfo tempHeroInfo = allInfos[i];
            int j = 0;
            for (; j < formationObjNum; j++)
            {
                if (tempHeroInfo.Id == heroFormations[j].HeroId)
                {
                    break;
                }
            }
            if (j >= formationObjNum)
            {
                notBattleInfos.Add(tempHeroInfo);
            }
            else
            {
                isBattleInfos.Add(tempHeroInfo);
            }
        }
    }

    //还原卡牌面板的初始位置
    private void ResetCardsPanel()
    {
        // A SpringPanel left on the panel would keep moving it after the reset, so it is removed
        // at once with DestroyImmediate.
        Transform cardsPanelTrans = transform.FindChild("CardsPanel");
        if (cardsPanelTrans.GetComponent<SpringPanel>() != null)
        {
            DestroyImmediate(cardsPanelTrans.GetComponent<SpringPanel>());
        }
        // Position and clip offset are restored together so the visible area matches the panel's
        // place.
        cardsPanelTrans.localPosition = _mCardsPanelInitPos;
        cardsPanelTrans.GetComponent<UIPanel>().clipOffset = _mCardsPanelInitOffset;
    }

    /// <summary>
    /// Called only from OnClick_Close just before the view is destroyed. The dictionary is left
    /// null.
    /// </summary>
    private void Release()
    {
        _mSortCardsInfoDic.Clear();
        _mSortCardsInfoDic = null;
    }
}
