/*
 * Lets the player pick a hero with Ready status to fill, swap or clear one slot: a formation
 * position, a servant slot of a main hero, or a factory position, chosen by
 * HeroExchangeInfo2.FromPanel. Awake finds the child objects and subscribes to manager events.
 * onShow stores the exchange info, then Init builds the candidate list, ranks it into an All
 * dictionary and five star-level dictionaries, and shows the All tab. Clicking a hero or the
 * remove button sends the request through FormationMgr, HeroMgr or FactoryMgr, and the panel
 * destroys itself when the matching result event arrives. onDestroy unsubscribes and clears the
 * collections.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Factory;
using Assets.Scripts.Guide;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Factory;
using GameServer.Proto.Protocol.Servant;
using UnityEngine;

public class HeroExchangePanel : View
{
    /// <summary>
    /// One tab for all candidates at index 0, plus one tab for each star level 1 to 5. The index of
    /// each tab object equals the star level it filters on, and it is the tag read back in
    /// OnClick_Option.
    /// </summary>
    private const int MaxOptionCount = 6;
    /// <summary>
    /// Set on each onShow. Its FromPanel decides the branch every dispatch method below takes, so
    /// they all assume it has been set.
    /// </summary>
    private HeroExchangeInfo2 _mHeroExchangeInfo;

    /// <summary>
    /// Candidates for the slot: heroes with Ready status left after the filters in
    /// GetNotBattleInfos1 or GetNotBattleInfos2. Every dictionary below is built from this list.
    /// </summary>
    private List<HeroInfo> _mNotBattleInfosList = new List<HeroInfo>();

    /// <summary>
    /// Each dictionary maps a 1-based rank to a widget info, and rank 1 is the best by the sort in
    /// use. The All dictionary holds every candidate, while each star one holds only those whose
    /// Cfg.StarLevel equals its number, so a hero with a level outside 1 to 5 appears only under
    /// All.
    /// </summary>
    private Dictionary<int, HeroWidgetInfo> _mAllInfosDic = new Dictionary<int, HeroWidgetInfo>();
    private Dictionary<int, HeroWidgetInfo> _mStar1InfosDic = new Dictionary<int, HeroWidgetInfo>();
    private Dictionary<int, HeroWidgetInfo> _mStar2InfosDic = new Dictionary<int, HeroWidgetInfo>();
    private Dictionary<int, HeroWidgetInfo> _mStar3InfosDic = new Dictionary<int, HeroWidgetInfo>();
    private Dictionary<int, HeroWidgetInfo> _mStar4InfosDic = new Dictionary<int, HeroWidgetInfo>();
    private Dictionary<int, HeroWidgetInfo> _mStar5InfosDic = new Dictionary<int, HeroWidgetInfo>();

    private Transform _mCurPanelTrans;
    private GameObject _mCloseObj;
    private Transform _mHerosGridTrans;
    private GameObject _mXiaZhenObj;
    private GameObject[] _mOptionsObjs;

    /// <summary>
    /// Tag of the tab currently shown: 0 for All, or 1 to 5 for a star level; -1 means none.
    /// </summary>
    private int _mSelectOption;
    /// <summary>
    /// Frame that marks the selected tab; it is moved under whichever tab is clicked.
    /// </summary>
    private Transform _mSelectKuangTrans;
    private GameObject _mPromptCantXiaObj;
    private GameObject _mPromptSameNameObj;

    private Transform _mCurHeroTrans;
    /// <summary>
    /// Only assigned when opened from FuJiangPanel. It picks the stat used for ranking and, for
    /// Strategy, limits candidates to male heroes.
    /// </summary>
    private EnumServantType _mFuJiangType;

    /// <summary>
    /// Resets the tab choice so that InitShow's selection of the All tab is not skipped by
    /// OnClick_Option's same-tab check. A null param only logs an error and leaves the panel's data
    /// as it was.
    /// </summary>
    protected override void onShow(object param = null, System.Type childView = null)
    {
        Singleton<GuideEvent>.Instance.HeroExchangeOnShow();
        if (param != null)
        {
            _mHeroExchangeInfo = (HeroExchangeInfo2) param;
            _mSelectOption = -1;
            Init();
        }
        else
        {
            Debug.LogError("Error:HeroExchangePanel.onShow.param is null!");
        }
    }

    /// <summary>
    /// FindObjs must run before AddDelegate, which attaches handlers to the objects FindObjs finds.
    /// Hero cells are hooked up once here, so only grid children that exist at this point respond
    /// to clicks.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        FindObjs();
        AddDelegate();
        ViewManager.GetInstance().addView(this);
        View.HideTeXiao(gameObject);
    }

    protected override void Start()
    {
        
    }

    private void FindObjs()
    {
        _mCurPanelTrans = transform;
        _mCloseObj = _mCurPanelTrans.Find("Close").gameObject;
        _mHerosGridTrans = _mCurPanelTrans.Find("HerosPanel/HerosGrid");
        _mXiaZhenObj = _mCurPanelTrans.Find("XiaZhen").gameObject;
        _mSelectKuangTrans = _mCurPanelTrans.Find("XuanZhong");

        _mPromptCantXiaObj = _mCurPanelTrans.Find("PromptCantXia").gameObject;
        _mPromptSameNameObj = _mCurPanelTrans.Find("PromptSameName").gameObject;

        GetOptionsObjs();
        _mCurHeroTrans = _mCurPanelTrans.Find("CurHero");
    }

    private void GetOptionsObjs()
    {
        // Index 0 is the All tab and 1 to 5 are Star1 to Star5. A missing child makes Find return
        // null, and reading .gameObject then throws.
        _mOptionsObjs = new GameObject[MaxOptionCount];
        _mOptionsObjs[0] = _mCurPanelTrans.Find("All").gameObject;
        for (int i = 1; i < MaxOptionCount; i++)
        {
            string star = "Star" + i;
            _mOptionsObjs[i] = _mCurPanelTrans.Find(star).gameObject;
        }
    }

    private void AddDelegate()
    {
        // Each of these events closes the panel, so a finished swap, placement or servant change
        // on any path ends the dialog.
        FormationEvent.OnFormationChanged += OnFormationChanged;
        Singleton<HeroMgr>.Instance.OnSGetOnServantEvent += OnSGetOnServantEvent;
        Singleton<FactoryMgr>.Instance.SFactoryPlaceHeroEvent += OnKCHeroChanged;
        Singleton<HeroMgr>.Instance.OnSReplaceServantEvent += OnSReplaceServantEvent;
        Singleton<HeroMgr>.Instance.OnSGetOffServantEvent += OnSGetOffServantEvent;
        

        List<EventDelegate> onjClose = new List<EventDelegate>();
        onjClose.Add(new EventDelegate(OnClick_Close));
        _mCloseObj.AttachButtonAnimation(onjClose);

        List<EventDelegate> objXia = new List<EventDelegate>();
        objXia.Add(new EventDelegate(OnClick_XiaZhen));
        _mXiaZhenObj.AttachButtonAnimation(objXia);

        int heroCount = _mHerosGridTrans.childCount;
        for (int i = 0; i < heroCount; i++)
        {      
            UIEventListener clickObj = UIEventListener.Get(_mHerosGridTrans.GetChild(i).gameObject);         
            clickObj.onClick += OnClick_Hero;
        }

        for (int i = 0; i < MaxOptionCount; i++ )
        {
            // The loop index is stored on the tab object as its tag; OnClick_Option reads it back
            // with Get<int> to choose the dictionary.
            UIContext.Attach(_mOptionsObjs[i], i);
            UIEventListener clickObj = UIEventListener.Get(_mOptionsObjs[i]);
            clickObj.onClick += OnClick_Option;
        }
    }

    protected override void onInit()
    {
    }

    private void Init()
    {
        // The same remove button serves every source and only its sprite changes; ShangZhenPanel
        // and KuangChangPanel share one image.
        GameObject sprObj = _mXiaZhenObj.transform.Find("Animation/UISlicedSprite").gameObject;
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            View.SetUISpriteName(sprObj, "HeroExchangeAtlas", "FuJiangXiaZhenAnNiu");
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            View.SetUISpriteName(sprObj, "HeroExchangeAtlas", "ShangZhenLiang");
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            View.SetUISpriteName(sprObj, "HeroExchangeAtlas", "ShangZhenLiang");
        }

        // Data must be built before InitShow, which hands the All dictionary to the grid.
        InitData();
        InitShow();
    }

    private void InitData()
    {
        // The servant type must be stored before GetNotBattleInfosList, because GetNotBattleInfos2
        // filters on it.
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            _mFuJiangType = _mHeroExchangeInfo.ServantType;
        }

        GetNotBattleInfosList();
        GetOrderInfosDic();
    }

    private void GetNotBattleInfosList()
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            GetNotBattleInfos1();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            GetNotBattleInfos2();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            GetNotBattleInfos1();
        }
    }

    /// <summary>
    /// Used for formation and factory slots. Every Ready hero is a candidate, except locked heroes
    /// while the JinJie guide is unfinished.
    /// </summary>
    private void GetNotBattleInfos1()
    {
        _mNotBattleInfosList.Clear();
        // Clear only empties the previous list; the field is then replaced by a fresh list built
        // from HeroMgr.
        _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == EnumHeroStatus.Ready).ToList();
        if (!Singleton<GuideEvent>.Instance.IsGuideJinJieFinished())
        {
            _mNotBattleInfosList.RemoveAll(t => t.IsLock);
        }
    }

    /// <summary>
    /// Used for servant slots. For a Strategy slot only male Ready heroes qualify. Any hero sharing
    /// a name with the main hero or with one of its current servants is removed, except heroes
    /// named like the servant being replaced.
    /// </summary>
    private void GetNotBattleInfos2()
    {
        _mNotBattleInfosList.Clear();
        if (_mFuJiangType == EnumServantType.EnumServantType_Strategy)
        {
            _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(s => s.Cfg.Gender == EnumGender.Male).FindAll(t => t.Status == EnumHeroStatus.Ready).ToList();             
        }
        else
        {
            _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == EnumHeroStatus.Ready).ToList();
        }
        // Example: main hero A has servants B and C, and C is being replaced (FuJiangId set). Each
        // pass adds a servant's name, then removes C's name, leaving [A, B]. Heroes named A or B
        // are excluded, and those named C stay available. With FuJiangId 0 nothing is removed and
        // the list is [A, B, C].
        List<string> tempNameList = new List<string>();
        // The result is used without a null check, so ZhuJiangId must name an existing hero.
        HeroInfo selectedHero = Singleton<HeroMgr>.Instance.GetHero(_mHeroExchangeInfo.ZhuJiangId);
        string mainHeroName = selectedHero.Name;
        tempNameList.Add(mainHeroName);
        var servantDic = selectedHero.Servants;
        foreach (var item in servantDic)
        {
            string servantHeroName = item.Value.Name;
            tempNameList.Add(servantHeroName);
            if(_mHeroExchangeInfo.FuJiangId == 0) continue;
            servantHeroName = Singleton<HeroMgr>.Instance.GetHero(_mHeroExchangeInfo.FuJiangId).Name;           
            tempNameList.RemoveAll(t => t.Equals(servantHeroName));
            
        }
        // Removal is by name, not id, so every candidate sharing a listed name is dropped.
        for (int i = 0; i < tempNameList.Count; i++)
        {
            _mNotBattleInfosList.RemoveAll(t => t.Name.Equals(tempNameList[i]));
        }
        tempNameList.Clear();
        tempNameList = null;
    }

    private void GetOrderInfosDic()
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            GetOrderInfosDic1();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            GetOrderInfosDic2();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            GetOrderInfosDic1();
        }
    }

    /// <summary>
    /// Ranks candidates by their SHIQI value, highest first, for the All tab and each star tab.
    /// Example: Ready heroes with SHIQI 50, 80 and 30 give All = {1: 80, 2: 50, 3: 30}. If only the
    /// 50 and 30 heroes are 2-star, they rank 1 and 2 in the Star2 dictionary.
    /// </summary>
    private void GetOrderInfosDic1()
    {
        _mAllInfosDic.Clear();
        _mStar1InfosDic.Clear();
        _mStar2InfosDic.Clear();
        _mStar3InfosDic.Clear();
        _mStar4InfosDic.Clear();
        _mStar5InfosDic.Clear();

        // OrderByDescending is stable, so heroes with equal values keep the order HeroMgr returned
        // them in.
        List<HeroInfo> allList = _mNotBattleInfosList.OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int allCount = allList.Count;
        for (int i = 0; i < allCount; i++)
        {
            HeroWidgetInfo tempInfo = new HeroWidgetInfo();
            tempInfo.BaseInfo = allList[i];
            tempInfo.IsSelect = false;
            tempInfo.OrderNum = i + 1;
            tempInfo.SelectNum = -3;
            // Keys start at 1 and match OrderNum. No duplicate key can occur, because each
            // dictionary was cleared above.
            _mAllInfosDic.Add(i + 1, tempInfo);
        }

        List<HeroInfo> star1List = _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == 1).OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int star1Count = star1List.Count;
        for (int i = 0; i < star1Count; i++)
        {
            HeroWidgetInfo tempInfo1 = new HeroWidgetInfo();
            tempInfo1.BaseInfo = star1List[i];
            tempInfo1.IsSelect = false;
            tempInfo1.OrderNum = i + 1;
            tempInfo1.SelectNum = -3;
            _mStar1InfosDic.Add(i + 1, tempInfo1);
        }

        List<HeroInfo> star2list = _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == 2).OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int star2Count = star2list.Count;
        for (int i = 0; i < star2Count; i++)
        {
            HeroWidgetInfo tempInfo2 = new HeroWidgetInfo();
            tempInfo2.BaseInfo = star2list[i];
            tempInfo2.IsSelect = false;
            tempInfo2.OrderNum = i + 1;
            tempInfo2.SelectNum = -3;
            _mStar2InfosDic.Add(i + 1, tempInfo2);
        }

        List<HeroInfo> star3list = _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == 3).OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int star3Count = star3list.Count;
        for (int i = 0; i < star3Count; i++)
        {
            HeroWidgetInfo tempInfo3 = new HeroWidgetInfo();
            tempInfo3.BaseInfo = star3list[i];
            tempInfo3.IsSelect = false;
            tempInfo3.OrderNum = i + 1;
            tempInfo3.SelectNum = -3;
            _mStar3InfosDic.Add(i + 1, tempInfo3);
        }

        List<HeroInfo> star4list = _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == 4).OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int star4Count = star4list.Count;
        for (int i = 0; i < star4Count; i++)
        {
            HeroWidgetInfo tempInfo4 = new HeroWidgetInfo();
            tempInfo4.BaseInfo = star4list[i];
            tempInfo4.IsSelect = false;
            tempInfo4.OrderNum = i + 1;
            tempInfo4.SelectNum = -3;
            _mStar4InfosDic.Add(i + 1, tempInfo4);
        }

        List<HeroInfo> star5list = _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == 5).OrderByDescending(t => t.getValue(ArmyPropertyType.SHIQI)).ToList();
        int star5Count = star5list.Count;
        for (int i = 0; i < star5Count; i++)
        {
            HeroWidgetInfo tempInfo5 = new HeroWidgetInfo();
            tempInfo5.BaseInfo = star5list[i];
            tempInfo5.IsSelect = false;
            tempInfo5.OrderNum = i + 1;
            tempInfo5.SelectNum = -3;
            _mStar5InfosDic.Add(i + 1, tempInfo5);
        }

        // These lists are separate copies made by ToList, so clearing them leaves the candidate
        // list untouched.
        allList.Clear();
        allList = null;
        star1List.Clear();
        star1List = null;
        star2list.Clear();
        star2list = null;
        star3list.Clear();
        star3list = null;
        star4list.Clear();
        star4list = null;
        star5list.Clear();
        star5list = null;
    }

    /// <summary>
    /// Ranks servant candidates for this main hero by servant type. Sword sorts by AsServantAdd
    /// with GONGJI, Bow with FANGYU and Horse with SHENGMING. Strategy sorts by OriginalShiQi for
    /// the main hero.
    /// </summary>
    private void GetOrderInfosDic2()
    {
        List<HeroInfo> allList = new List<HeroInfo>();
        List<HeroInfo> star1List = new List<HeroInfo>();
        List<HeroInfo> star2list = new List<HeroInfo>();
        List<HeroInfo> star3list = new List<HeroInfo>();
        List<HeroInfo> star4list = new List<HeroInfo>();
        List<HeroInfo> star5list = new List<HeroInfo>();

        // Any other servant type leaves all six lists empty. AddToStarsDic then clears every
        // dictionary, and the grid shows no candidates.
        switch (_mFuJiangType)
        {
            case EnumServantType.EnumServantType_Sword:
                allList = _mNotBattleInfosList.OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.GONGJI, _mHeroExchangeInfo.ZhuJiangId)).ToList();
                star1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.GONGJI);
                star2list = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.GONGJI);
                star3list = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.GONGJI);
                star4list = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.GONGJI);
                star5list = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.GONGJI);
                break;
            case EnumServantType.EnumServantType_Bow:
                allList = _mNotBattleInfosList.OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.FANGYU, _mHeroExchangeInfo.ZhuJiangId)).ToList();
                star1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.FANGYU);
                star2list = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.FANGYU);
                star3list = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.FANGYU);
                star4list = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.FANGYU);
                star5list = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.FANGYU);
                break;
            case EnumServantType.EnumServantType_Horse:
                allList = _mNotBattleInfosList.OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.SHENGMING, _mHeroExchangeInfo.ZhuJiangId)).ToList();
                star1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.SHENGMING);
                star2list = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.SHENGMING);
                star3list = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.SHENGMING);
                star4list = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.SHENGMING);
                star5list = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.SHENGMING);
                break;
            case EnumServantType.EnumServantType_Strategy:
                allList = _mNotBattleInfosList.OrderByDescending(t => t.OriginalShiQi( _mHeroExchangeInfo.ZhuJiangId)).ToList();
                star1List = SelectStarShiQi(1);
                star2list = SelectStarShiQi(2);
                star3list = SelectStarShiQi(3);
                star4list = SelectStarShiQi(4);
                star5list = SelectStarShiQi(5);
                break;
        }

        AddToStarsDic(allList, _mAllInfosDic);
        AddToStarsDic(star1List, _mStar1InfosDic);
        AddToStarsDic(star2list, _mStar2InfosDic);
        AddToStarsDic(star3list, _mStar3InfosDic);
        AddToStarsDic(star4list, _mStar4InfosDic);
        AddToStarsDic(star5list, _mStar5InfosDic);
    }

    /// <summary>
    /// Rebuilds one dictionary from a ranked list, with keys 1 to Count in list order, then empties
    /// the list it was given. Callers pass fresh ToList copies, so the candidate list is untouched.
    /// Setting the parameter to null affects only this local reference.
    /// </summary>
    private void AddToStarsDic(List<HeroInfo> starInfosList, Dictionary<int, HeroWidgetInfo> starInfosDic)
    {
        starInfosDic.Clear();
        for (int i = 0; i < starInfosList.Count; i++)
        {
            HeroWidgetInfo tempInfo = new HeroWidgetInfo();
            tempInfo.BaseInfo = starInfosList[i];
            tempInfo.IsSelect = false;
            tempInfo.OrderNum = i + 1;
            tempInfo.SelectNum = -3;
            starInfosDic.Add(i + 1, tempInfo);
        }
        starInfosList.Clear();
        starInfosList = null;
    }

    /// <summary>
    /// Same filtering as SelectStarFuJiangInfos, but ranked by OriginalShiQi for the main hero;
    /// used for Strategy slots.
    /// </summary>
    private List<HeroInfo> SelectStarShiQi( int starLevel)
    {
        return _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == starLevel).OrderByDescending(t => t.OriginalShiQi(_mHeroExchangeInfo.ZhuJiangId)).ToList();
    }

    /// <summary>
    /// Keeps candidates of one star level and ranks them by AsServantAdd for the given type and
    /// stat relative to the main hero, highest first.
    /// </summary>
    private List<HeroInfo> SelectStarFuJiangInfos(int starLevel, EnumServantType fuJiangType, ArmyPropertyType attrType)
    {
        return _mNotBattleInfosList.Where(s => s.Cfg.StarLevel == starLevel)
                                   .OrderByDescending(t => t.AsServantAdd(fuJiangType, attrType, _mHeroExchangeInfo.ZhuJiangId)).ToList();
    }

    /// <summary>
    /// Passing the All tab object selects tab 0. This only takes effect because onShow reset
    /// _mSelectOption to -1.
    /// </summary>
    private void InitShow()
    {
        ShowCurHero();
        OnClick_Option(_mOptionsObjs[0]);
    }

    #region 底部显示当前武将或副将的信息
    private void ShowCurHero()
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            ShowCurHero(false);
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            ShowCurHero(true);
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            ShowCurHero(false);
        }
    }

    /// <summary>
    /// A servant slot previews the current servant; other sources preview the hero whose id is
    /// HeroId. When GetHero gives null, the preview object is hidden.
    /// </summary>
    private void ShowCurHero(bool isFuJiang)
    {
        long heroId = _mHeroExchangeInfo.HeroId;
        if (isFuJiang)
        {
            heroId = _mHeroExchangeInfo.FuJiangId;
        }

        HeroWidgetInfo widgetinfo = new HeroWidgetInfo();
        widgetinfo.BaseInfo = Singleton<HeroMgr>.Instance.GetHero(heroId);
        widgetinfo.IsSelect = false;
        widgetinfo.SelectNum = -3;
        GameObject CurHero = _mCurHeroTrans.Find("Hero").gameObject;
        if (widgetinfo.BaseInfo != null)
        {
            CurHero.SetActive(true);
            CurHero.GetComponent<HeroWidget>().Show(widgetinfo);
        }
        else
        {
            CurHero.SetActive(false);
        }
    }
    #endregion

    #region 界面事件
    /// <summary>
    /// For formation slots, tells ShangZhenPanel to reselect the hero that was in this position
    /// before the panel is destroyed. Other sources just close.
    /// </summary>
    void OnClick_Close()
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            ViewManager.GetInstance().GetView<ShangZhenPanel>().ChangeSelectHero(_mHeroExchangeInfo.CurHeroPosId, _mHeroExchangeInfo.HeroId, true);
        }
        Singleton<AudioMgr>.Instance.PlayClickButton();

        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }

    /// <summary>
    /// Dispatches on where the panel was opened from. Each handler reads the hero from the
    /// HeroWidget on the clicked cell's first child, so it relies on HerosManager having filled
    /// that widget.
    /// </summary>
    void OnClick_Hero(GameObject clickObj)
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            ShangZhenWuJiang(clickObj);
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            ShangZhenFuJiang(clickObj);
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            ShangZhenKuangChang(clickObj);
        }
    }

    //武将
    private void ShangZhenWuJiang(GameObject clickObj)
    {        
        HeroInfo heroinfo= clickObj.transform.GetChild(0).GetComponent<HeroWidget>().WidgetInfo.BaseInfo;
        // A hero sharing a name with one already in the troops is refused with a prompt that hides
        // after 1.5 seconds. Otherwise the exchange context is recorded before ExchangeHero, and
        // the panel closes when OnFormationChanged fires.
        if (!Singleton<HeroMgr>.Instance.HaveSameNameInTroops(_mHeroExchangeInfo.HeroId, heroinfo.Id))
        {
            Singleton<FormationMgr>.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, heroinfo.Id, _mHeroExchangeInfo.HeroId);
            Singleton<FormationMgr>.Instance.ExchangeHero(_mHeroExchangeInfo.CurHeroPosId, heroinfo.Id);
        }
        else
        {
            _mPromptSameNameObj.SetActive(true);
            StartCoroutine(DelayPrompt(1.5f, _mPromptSameNameObj));
        }    
    }

    //副将
    private void ShangZhenFuJiang(GameObject clickObj)
    {       
        HeroInfo heroinfo = clickObj.transform.GetChild(0).GetComponent<HeroWidget>().WidgetInfo.BaseInfo;
        // GetOnServant and ReplaceServant take no arguments here, so the chosen hero and slot are
        // recorded in the context first. FuJiangId 0 marks an empty slot, which is filled;
        // otherwise the current servant is replaced.
        Singleton<HeroMgr>.Instance.CreateExchangeHeroContext(_mFuJiangType, _mHeroExchangeInfo.ZhuJiangId, heroinfo.Id);
        if (_mHeroExchangeInfo.FuJiangId == 0)
        {
            Singleton<HeroMgr>.Instance.GetOnServant();
        }           
        else
        {
            Singleton<HeroMgr>.Instance.ReplaceServant();
        }
    }

    //矿厂
    private void ShangZhenKuangChang(GameObject clickObj)
    {
        HeroInfo heroinfo = clickObj.transform.GetChild(0).GetComponent<HeroWidget>().WidgetInfo.BaseInfo;
        // Same name check as for formation slots. On success, a CFactoryPlaceHero request carries
        // the slot index and hero id, and OnKCHeroChanged closes the panel when the reply event
        // arrives.
        if (!Singleton<HeroMgr>.Instance.HaveSameNameInTroops(_mHeroExchangeInfo.HeroId, heroinfo.Id))
        {
            Singleton<FormationMgr>.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, heroinfo.Id, _mHeroExchangeInfo.HeroId);
            CFactoryPlaceHero msg = new CFactoryPlaceHero();
            msg.HeroPosIndex = _mHeroExchangeInfo.CurHeroPosId;
            msg.HeroId = heroinfo.Id;
            Singleton<FactoryMgr>.Instance.PlaceFactoryHero(msg);
        }
        else
        {
            _mPromptSameNameObj.SetActive(true);
            StartCoroutine(DelayPrompt(1.5f, _mPromptSameNameObj));
        }
        
    }

    /// <summary>
    /// Clicking the tab already shown does nothing. Otherwise the grid is rebuilt from the
    /// dictionary for that tag, and the selection frame is reparented onto the clicked tab at its
    /// local origin so it sits over it. An unknown tag logs an error and returns before the frame
    /// moves.
    /// </summary>
    void OnClick_Option(GameObject clickObj)
    {
        int buttonTag = clickObj.Get<int>();
        if (_mSelectOption == buttonTag)
        {
            return;
        }

        _mSelectOption = buttonTag;
        switch (_mSelectOption)
        {
            case 0:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mAllInfosDic);
                break;
            case 1:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mStar1InfosDic);
                break;
            case 2:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mStar2InfosDic);
                break;
            case 3:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mStar3InfosDic);
                break;
            case 4:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mStar4InfosDic);
                break;
            case 5:
                _mHerosGridTrans.GetComponent<HerosManager>().Init(_mStar5InfosDic);
                break;
            default:
                GameDebug.LogError("Error:The Select option is Wrong!");
                return;
        }
        _mSelectKuangTrans.parent = clickObj.transform;
        _mSelectKuangTrans.localPosition = Vector3.zero;
    }

    void OnClick_XiaZhen()
    {
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
        {
            XiaZhanWuJiang();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            XiaZhenFuJiang();
        }
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.KuangChangPanel)
        {
            XiaZhenMineManager();
        }
    }

    /// <summary>
    /// Only acts when the slot holds a hero. At least two heroes must stay in the main troops, so
    /// the last one cannot be removed. Removal is an exchange with hero id 0. The alert text is
    /// looked up by id 11306.
    /// </summary>
    void XiaZhanWuJiang()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        if (_mHeroExchangeInfo.HeroId != 0)
        {
            if (Singleton<FormationMgr>.Instance.GetMainTroops().Count > 1)
            {
                Singleton<FormationMgr>.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, 0, _mHeroExchangeInfo.HeroId);
                Singleton<FormationMgr>.Instance.ExchangeHero(_mHeroExchangeInfo.CurHeroPosId, 0);
            }
            else
            {
                AlertBox.Show(Utils.GetString(11306), 54, 54, 54, 255);
            }
        }
    }

    /// <summary>
    /// Records the current servant in the context, then asks HeroMgr to remove it;
    /// OnSGetOffServantEvent closes the panel.
    /// </summary>
    void XiaZhenFuJiang()
    {
        Singleton<HeroMgr>.Instance.CreateExchangeHeroContext(_mFuJiangType,_mHeroExchangeInfo.ZhuJiangId, _mHeroExchangeInfo.FuJiangId);
        Singleton<HeroMgr>.Instance.GetOffServant();
    }

    /// <summary>
    /// Hero id 0 in the placement request clears the factory slot at CurHeroPosId.
    /// </summary>
    void XiaZhenMineManager()
    {
        CFactoryPlaceHero msg = new CFactoryPlaceHero();
        msg.HeroPosIndex = _mHeroExchangeInfo.CurHeroPosId;
        msg.HeroId = 0;
        Singleton<FactoryMgr>.Instance.PlaceFactoryHero(msg);
    }

    /// <summary>
    /// Hides the given prompt object once the delay has passed.
    /// </summary>
    IEnumerator DelayPrompt(float deleyTime, GameObject promptObj)
    {
        yield return new WaitForSeconds(deleyTime);
        promptObj.SetActive(false);
    }
    #endregion

    #region 网络请求后回调
    /// <summary>
    /// Result handlers: each closes the panel whatever the message contains.
    /// </summary>
    private void OnFormationChanged()
    {
        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }

    private void OnKCHeroChanged(SFactoryPlaceHero data)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }

    private void OnSGetOnServantEvent(SGetOnServant msg)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }

    private void OnSReplaceServantEvent(SReplaceServant msg)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }

    private void OnSGetOffServantEvent(SGetOffServant msg)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel>();
    }
    #endregion

    /// <summary>
    /// Unsubscribing first keeps result events from reaching the panel after Release has nulled its
    /// collections.
    /// </summary>
    protected override void onDestroy()
    {
        RemoveDelegate();
        Release();
    }

    /// <summary>
    /// Undoes the manager-event subscriptions and the hero-cell click handlers added in
    /// AddDelegate.
    /// </summary>
    private void RemoveDelegate()
    {
        FormationEvent.OnFormationChanged -= OnFormationChanged;
        Singleton<HeroMgr>.Instance.OnSGetOnServantEvent -= OnSGetOnServantEvent;
        Singleton<FactoryMgr>.Instance.SFactoryPlaceHeroEvent -= OnKCHeroChanged;
        Singleton<HeroMgr>.Instance.OnSReplaceServantEvent -= OnSReplaceServantEvent;
        Singleton<HeroMgr>.Instance.OnSGetOffServantEvent -= OnSGetOffServantEvent;

        int heroCount = _mHerosGridTrans.childCount;
        for (int i = 0; i < heroCount; i++)
        {
            UIEventListener clickObj = UIEventListener.Get(_mHerosGridTrans.GetChild(i).gameObject);
            clickObj.onClick -= OnClick_Hero;
        }
    }

    /// <summary>
    /// Empties and drops every collection. Any later read of them would throw, so this runs last,
    /// after the events that could cause such reads are unsubscribed.
    /// </summary>
    private void Release()
    {
        _mNotBattleInfosList.Clear();
        _mNotBattleInfosList = null;
        _mAllInfosDic.Clear();
        _mAllInfosDic = null;
        _mStar1InfosDic.Clear();
        _mStar1InfosDic = null;
        _mStar2InfosDic.Clear();
        _mStar2InfosDic = null;
        _mStar3InfosDic.Clear();
        _mStar3InfosDic = null;
        _mStar4InfosDic.Clear();
        _mStar4InfosDic = null;
        _mStar5InfosDic.Clear();
        _mStar5InfosDic = null;
    }
}
