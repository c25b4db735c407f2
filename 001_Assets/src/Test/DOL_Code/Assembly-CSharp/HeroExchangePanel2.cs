/*
 * Lists the player's idle heroes (status NONE) so one can be placed into, or removed from, a slot
 * described by the HeroExchangeInfo2 passed to onShow: a formation position, a servant slot of a
 * main hero, a factory position or a league rent slot. onShow stores that info and calls Init,
 * which filters the candidates, builds one ranked dictionary per star tab and draws the ALL tab.
 * Each tab redraw destroys the old grid items, adds a remove item for the slot's current hero,
 * clones one item per candidate and repositions the grid. Clicks are routed by FromPanel to the
 * matching place or remove request, and every subscribed hero, formation, factory or clan event
 * closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Factory;
using Assets.Scripts.Guide;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Factory;
using GameServer.Proto.Protocol.Servant;
using UnityEngine;

public class HeroExchangePanel2 : View
{
    /// <summary>
    /// Tab indices: ALL first, then five stars down to one. This order is also the index into
    /// tabButton and _mHeroArryInfo, and NUM gives their size of six.
    /// </summary>
    public enum TabType
    {
        ALL = 0,
        STAR_5,
        STAR_4,
        STAR_3,
        STAR_2,
        STAR_1,
        NUM,
    }
    /// <summary>
    /// Parameters from onShow; FromPanel decides which filter, sort order and click actions apply.
    /// </summary>
    private HeroExchangeInfo2 _mHeroExchangeInfo;
    /// <summary>
    /// Filtered candidate heroes; rebuilt by GetNotBattleInfos1 or GetNotBattleInfos2 and read by
    /// every sort step.
    /// </summary>
    private List<HeroInfo> _mNotBattleInfosList = new List<HeroInfo>();
    /// <summary>
    /// One dictionary per TabType, keyed 1..N by rank. ShowAllHero reads key i+1 for grid item i,
    /// and OnClickChangeHero recovers i from the item name to look the hero up again.
    /// </summary>
    private Dictionary<int, HeroWidgetInfo>[] _mHeroArryInfo = new Dictionary<int, HeroWidgetInfo>[6];
    private GameObject[] tabButton = new GameObject[6];
    private GameObject mGoHeroXiaZhenItem, mGoHeroItem, mGoClose, mGoHeroGrid;
    /// <summary>
    /// True only when the slot chain is ShangZhenPanel opened from BuZhenJieMianPanel in ZhanYi
    /// mode; it turns on the blood bar of each item.
    /// </summary>
    private bool mIsShowBlood;
    private GameObject _mPromptSameNameObj;

    /// <summary>
    /// Tab whose dictionary the current grid items index into; it has to match what ShowAllHero
    /// last drew.
    /// </summary>
    private TabType curSelTab;

    /// <summary>
    /// Servant slot type, copied from the exchange info only when FromPanel is FuJiangPanel.
    /// </summary>
    private EnumServantType _mFuJiangType;

    /// <summary>
    /// Finds UI objects and subscribes events once, before any onShow call; onDestroy undoes the
    /// subscriptions.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AddComponentIfNotExist<UITitlePanel>(gameObject);
        FindObjs();
        AddDelegate();
        ViewManager.GetInstance().addView(this);
        gameObject.AddComponent<UIMask>();
    }

	void FindObjs()
    {
        // Buttons are stored by TabType index, so the Five Star button goes to STAR_5 (1) and the
        // one-star button to STAR_1 (5).
        tabButton[5] = transform.Find("subd_Above/subd_button_ Star").GetChild(0).gameObject;
        tabButton[4] = transform.Find("subd_Above/subd_button_Two Star").GetChild(0).gameObject;
        tabButton[3] = transform.Find("subd_Above/subd_button_Three Star").GetChild(0).gameObject;
        tabButton[2] = transform.Find("subd_Above/subd_button_Four Star").GetChild(0).gameObject;
        tabButton[1] = transform.Find("subd_Above/subd_button_Five Star").GetChild(0).gameObject;
        tabButton[0] = transform.Find("subd_Above/subd_button_All").GetChild(0).gameObject;

        // Each button is renamed to its index so OnClickTab can get the TabType back with
        // int.Parse. Creating every dictionary here means each tab exists even when it has no
        // heroes.
        for (int i = 0; i < (int)TabType.NUM; i++)
        {
            _mHeroArryInfo[i] = new Dictionary<int, HeroWidgetInfo>();
            UIEventListener.Get(tabButton[i]).onClick = OnClickTab;
            tabButton[i].name = i.ToString();
        }


        mGoHeroXiaZhenItem = transform.Find("ScrollView/subd_HeroList/subd_HeroXiaZhen").gameObject;
        mGoHeroItem = transform.Find("ScrollView/subd_HeroList/subd_Hero").gameObject;
        // Both item templates stay as hidden children of the grid; only their clones are
        // activated.
        mGoHeroItem.SetActive(false);
        mGoHeroXiaZhenItem.SetActive(false);
        mGoHeroGrid = transform.Find("ScrollView/subd_HeroList").gameObject;
        mGoClose = transform.Find("subd_button_close/buttonBkclose").gameObject;
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClick_Close;
	}

    /// <summary>
    /// Redraws the grid for the clicked tab and returns the scroll view to its start.
    /// </summary>
    void OnClickTab(GameObject go)
    {
        int type = int.Parse(go.name);
        ShowHeroList((TabType)type);
        mGoHeroGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        
    }

    /// <summary>
    /// Each handler destroys the panel, so the list, which is filtered once in Init, is never left
    /// on screen after one of these changes.
    /// </summary>
    private void AddDelegate()
    {
        FormationEvent.OnFormationChanged += OnFormationChanged;
        Singleton<HeroMgr>.Instance.OnSGetOnServantEvent += OnSGetOnServantEvent;
        Singleton<FactoryMgr>.Instance.SFactoryPlaceHeroEvent += OnKCHeroChanged;
        Singleton<HeroMgr>.Instance.OnSReplaceServantEvent += OnSReplaceServantEvent;
        Singleton<HeroMgr>.Instance.OnSGetOffServantEvent += OnSGetOffServantEvent;
        Singleton<ClanMgr>.Instance.OnClanRentOutEven += OnLeagueRentOutEvent;
        Singleton<ClanMgr>.Instance.OnClanRegainEven += OnLeagueRegainEvent;
    }

    private void OnSGetOffServantEvent(SGetOffServant obj)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    private void OnSReplaceServantEvent(SReplaceServant obj)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    private void OnKCHeroChanged(SFactoryPlaceHero obj)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    private void OnSGetOnServantEvent(SGetOnServant obj)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }
    
    private void OnFormationChanged()
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    private void OnLeagueRentOutEvent(object arg)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    private void OnLeagueRegainEvent(object arg)
    {
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

    /// <summary>
    /// Mirrors AddDelegate. The singletons outlive the panel, so without this their events would
    /// keep calling handlers of a destroyed view.
    /// </summary>
    private void RemoveDelegate()
    {
        FormationEvent.OnFormationChanged -= OnFormationChanged;
        Singleton<HeroMgr>.Instance.OnSGetOnServantEvent -= OnSGetOnServantEvent;
        Singleton<FactoryMgr>.Instance.SFactoryPlaceHeroEvent -= OnKCHeroChanged;
        Singleton<HeroMgr>.Instance.OnSReplaceServantEvent -= OnSReplaceServantEvent;
        Singleton<HeroMgr>.Instance.OnSGetOffServantEvent -= OnSGetOffServantEvent;
        Singleton<ClanMgr>.Instance.OnClanRentOutEven -= OnLeagueRentOutEvent;
        Singleton<ClanMgr>.Instance.OnClanRegainEven -= OnLeagueRegainEvent;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

	/// <summary>
	/// param must be a HeroExchangeInfo2. With a null param only an error is logged and Init never
	/// runs, so the grid stays empty.
	/// </summary>
	protected override void onShow(object param = null, Type childView = null)
    {
        Singleton<GuideEvent>.Instance.HeroExchangeOnShow();

        if (param != null)
        {
            _mHeroExchangeInfo = (HeroExchangeInfo2)param;
            if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.ShangZhenPanel)
            {
                // Reads where ShangZhenPanel was opened from; blood is shown only when that is the
                // ZhanYi formation screen.
                FromWhichPanel fromPanel = ViewManager.Ins.GetView<ShangZhenPanel>().mInParam.fromWhich;
                if (fromPanel == FromWhichPanel.BuZhenJieMianPanel && ViewManager.Ins.GetView<BuZhenJieMianPanel>().MBuZhenType == BuZhenContext.BuZhenType.ZhanYi)
                {
                    mIsShowBlood = true;
                }
            }   
            Init();
        }
        else
        {
            Debug.LogError("Error:HeroExchangePanel.onShow.param is null!");
        }
    }

    /// <summary>
    /// The data has to exist before ShowHeroList, which reads the tab dictionaries.
    /// </summary>
    void Init()
    {
        InitData();
        ShowHeroList(TabType.ALL);
    }

    void OnClick_Close(GameObject go)
    {
        AudioMgr.Instance.PlayClickButton();
        ViewManager.Ins.Destroy<HeroExchangePanel2>();
    }

	#region Init Data
	/// <summary>
	/// _mFuJiangType is set first because both servant steps read it, and the candidate list is
	/// filtered before GetOrderInfosDic sorts it into tabs.
	/// </summary>
	void InitData()
	{
        if (_mHeroExchangeInfo.FromPanel == FromWhichPanel.FuJiangPanel)
        {
            _mFuJiangType = _mHeroExchangeInfo.ServantType;
        }
		GetNotBattleInfosList ();
		GetOrderInfosDic ();
	}

    /// <summary>
    /// FuJiangPanel gets servant filtering. ShangZhenPanel and every other source share the plain
    /// idle-hero filter.
    /// </summary>
    void GetNotBattleInfosList()
    {
        switch (_mHeroExchangeInfo.FromPanel)
        {
            case FromWhichPanel.ShangZhenPanel:
                GetNotBattleInfos1();
                break;
            case FromWhichPanel.FuJiangPanel:
                GetNotBattleInfos2();
                break;
            default:
                GetNotBattleInfos1();
                break;
        }
    }

    /// <summary>
    /// Keeps idle heroes only. While the JinJie guide is unfinished, locked heroes are dropped as
    /// well.
    /// </summary>
    void GetNotBattleInfos1()
    {
        _mNotBattleInfosList.Clear();
        _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == GameServer.Proto.Commom.EnumHeroStatus.NONE).ToList();
        if (!Singleton<GuideEvent>.Instance.IsGuideJinJieFinished())
        {
            _mNotBattleInfosList.RemoveAll(t => t.IsLock);
        }
    }

    /// <summary>
    /// For a servant slot, ShiQi keeps only Gender 0 heroes. Then any hero that shares a name with
    /// the main hero or one of its servants is removed, except the servant being replaced.
    /// </summary>
    void GetNotBattleInfos2()
    {
        _mNotBattleInfosList.Clear();
        if (_mFuJiangType == EnumServantType.ShiQi)
        {
            _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(s => s.Cfg.Gender == 0).FindAll(t => t.Status == GameServer.Proto.Commom.EnumHeroStatus.NONE).ToList();
        }
        else
        {
            _mNotBattleInfosList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == GameServer.Proto.Commom.EnumHeroStatus.NONE).ToList();
        }

        List<string> tempNameList = new List<string>();
        HeroInfo mHero = Singleton<HeroMgr>.Instance.GetHero(_mHeroExchangeInfo.ZhuJiangId);
        string zhuJiangHeroName = mHero.Base.Name;
        tempNameList.Add(zhuJiangHeroName);
        // Example: main hero A has servants B and C, and C is being replaced. The names become {A,
        // B, C}, then C is removed, leaving A and B banned, so another C-named hero can take C's
        // place. With FuJiangId 0, all servant names stay banned.
        foreach (var pair in mHero.Servants)
        {
            tempNameList.Add(pair.Value.Base.Name);
            if (_mHeroExchangeInfo.FuJiangId == 0)
            {
                continue;
            }
            string servantHeroName = Singleton<HeroMgr>.Instance.GetHero(_mHeroExchangeInfo.FuJiangId).Base.Name;
            // This runs on every pass, so the replaced servant's name is removed wherever it sits
            // among the servants.
            tempNameList.RemoveAll(t => t.Equals(servantHeroName));
        }
        // Matches by name, not by id, so every hero with a banned name is excluded.
        for (int i = 0; i < tempNameList.Count; i++)
        {
            _mNotBattleInfosList.RemoveAll(t => t.Base.Name.Equals(tempNameList[i]));
        }
        tempNameList.Clear();
        tempNameList = null;
    }

    /// <summary>
    /// Same dispatch as GetNotBattleInfosList, so the filter and the sort always come from the same
    /// source branch.
    /// </summary>
    void GetOrderInfosDic()
    {
        switch (_mHeroExchangeInfo.FromPanel)
        {
            case FromWhichPanel.ShangZhenPanel:
                GetOrderInfosDic1();
                break;
            case FromWhichPanel.FuJiangPanel:
                GetOrderInfosDic2();
                break;
            default:
                GetOrderInfosDic1();
                break;
        }
    }

	/// <summary>
	/// Ranks candidates by ARMY_ZHANLI, highest first, once for ALL and once for each star level
	/// from 1 to 5. Rank i (from 0) becomes key i+1 and OrderNum i+1, so a tab with 3 heroes has
	/// keys 1, 2 and 3. SelectNum starts at -3 and IsSelect at false.
	/// </summary>
	void GetOrderInfosDic1()
	{
        // Cleared first, because Dictionary.Add throws on a key that is already present when the
        // data is rebuilt.
        _mHeroArryInfo[(int)TabType.ALL].Clear();
        _mHeroArryInfo[(int)TabType.STAR_1].Clear();
        _mHeroArryInfo[(int)TabType.STAR_2].Clear();
        _mHeroArryInfo[(int)TabType.STAR_3].Clear();
        _mHeroArryInfo[(int)TabType.STAR_4].Clear();
        _mHeroArryInfo[(int)TabType.STAR_5].Clear();
		List<HeroInfo> myAllList = _mNotBattleInfosList
			.OrderByDescending (t => t.Base.getValue (ArmyPropertyType.ARMY_ZHANLI))
				.ToList ();
		for (int i = 0, iMax = myAllList.Count; i < iMax; i++) {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
			hwi.BaseInfo = myAllList [i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.ALL].Add(i + 1, hwi);
        }

        // Star tabs filter the same candidate list. A hero with StarLevel 1 to 5 appears in ALL
        // and in exactly one star tab; any other level appears only in ALL.
        List<HeroInfo> myStar1List = _mNotBattleInfosList
            .Where(s => s.Base.Cfg.StarLevel == 1)
            .OrderByDescending(t => t.Base.getValue(ArmyPropertyType.ARMY_ZHANLI))
                .ToList();
        for (int i = 0, iMax = myStar1List.Count; i < iMax; i++)
        {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
            hwi.BaseInfo = myStar1List[i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.STAR_1].Add(i + 1, hwi);
        }

        List<HeroInfo> myStar2List = _mNotBattleInfosList
            .Where(s => s.Base.Cfg.StarLevel == 2)
            .OrderByDescending(t => t.Base.getValue(ArmyPropertyType.ARMY_ZHANLI))
                .ToList();
        for (int i = 0, iMax = myStar2List.Count; i < iMax; i++)
        {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
            hwi.BaseInfo = myStar2List[i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.STAR_2].Add(i + 1, hwi);
        }

        List<HeroInfo> myStar3List = _mNotBattleInfosList
            .Where(s => s.Base.Cfg.StarLevel == 3)
            .OrderByDescending(t => t.Base.getValue(ArmyPropertyType.ARMY_ZHANLI))
                .ToList();
        for (int i = 0, iMax = myStar3List.Count; i < iMax; i++)
        {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
            hwi.BaseInfo = myStar3List[i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.STAR_3].Add(i + 1, hwi);
        }

        List<HeroInfo> myStar4List = _mNotBattleInfosList
            .Where(s => s.Base.Cfg.StarLevel == 4)
            .OrderByDescending(t => t.Base.getValue(ArmyPropertyType.ARMY_ZHANLI))
                .ToList();
        for (int i = 0, iMax = myStar4List.Count; i < iMax; i++)
        {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
            hwi.BaseInfo = myStar4List[i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.STAR_4].Add(i + 1, hwi);
        }

        List<HeroInfo> myStar5List = _mNotBattleInfosList
            .Where(s => s.Base.Cfg.StarLevel == 5)
            .OrderByDescending(t => t.Base.getValue(ArmyPropertyType.ARMY_ZHANLI))
                .ToList();
        for (int i = 0, iMax = myStar5List.Count; i < iMax; i++)
        {
            HeroWidgetInfo hwi = new HeroWidgetInfo();
            hwi.BaseInfo = myStar5List[i];
            hwi.IsSelect = false;
            hwi.OrderNum = i + 1;
            hwi.SelectNum = -3;
            _mHeroArryInfo[(int)TabType.STAR_5].Add(i + 1, hwi);
        }


        myAllList.Clear();
        myAllList = null;
        myStar1List.Clear();
        myStar1List = null;
        myStar2List.Clear();
        myStar2List = null;
        myStar3List.Clear();
        myStar3List = null;
        myStar4List.Clear();
        myStar4List = null;
        myStar5List.Clear();
        myStar5List = null;
    }

    /// <summary>
    /// Servant ranking uses the value the hero would add to the main hero as this servant type:
    /// QuanShu sorts by ARMY_ATK, WuSheng by ARMY_DEF and ZhiMou by ARMY_HP. ShiQi sorts by
    /// OriginalShiQi. Any other type leaves all six lists empty.
    /// </summary>
    void GetOrderInfosDic2()
    {
        List<HeroInfo> myAllList = new List<HeroInfo>();
        List<HeroInfo> myStar1List = new List<HeroInfo>(); ;
        List<HeroInfo> myStar2List = new List<HeroInfo>(); ;
        List<HeroInfo> myStar3List = new List<HeroInfo>(); ;
        List<HeroInfo> myStar4List = new List<HeroInfo>(); ;
        List<HeroInfo> myStar5List = new List<HeroInfo>(); ;
        switch (_mFuJiangType)
        {
            case EnumServantType.QuanShu:
                myAllList = _mNotBattleInfosList
                .OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.ARMY_ATK, _mHeroExchangeInfo.ZhuJiangId))
                    .ToList();
                myStar1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.ARMY_ATK);
                myStar2List = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.ARMY_ATK);
                myStar3List = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.ARMY_ATK);
                myStar4List = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.ARMY_ATK);
                myStar5List = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.ARMY_ATK);
                break;
            case EnumServantType.WuSheng:
                myAllList = _mNotBattleInfosList
                .OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.ARMY_DEF, _mHeroExchangeInfo.ZhuJiangId))
                    .ToList();
                myStar1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.ARMY_DEF);
                myStar2List = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.ARMY_DEF);
                myStar3List = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.ARMY_DEF);
                myStar4List = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.ARMY_DEF);
                myStar5List = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.ARMY_DEF);
                break;
            case EnumServantType.ZhiMou:
                myAllList = _mNotBattleInfosList
                .OrderByDescending(t => t.AsServantAdd(_mFuJiangType, ArmyPropertyType.ARMY_HP, _mHeroExchangeInfo.ZhuJiangId))
                    .ToList();
                myStar1List = SelectStarFuJiangInfos(1, _mFuJiangType, ArmyPropertyType.ARMY_HP);
                myStar2List = SelectStarFuJiangInfos(2, _mFuJiangType, ArmyPropertyType.ARMY_HP);
                myStar3List = SelectStarFuJiangInfos(3, _mFuJiangType, ArmyPropertyType.ARMY_HP);
                myStar4List = SelectStarFuJiangInfos(4, _mFuJiangType, ArmyPropertyType.ARMY_HP);
                myStar5List = SelectStarFuJiangInfos(5, _mFuJiangType, ArmyPropertyType.ARMY_HP);
                break;
            case EnumServantType.ShiQi:
                myAllList = _mNotBattleInfosList
                .OrderByDescending(t => t.OriginalShiQi(_mHeroExchangeInfo.ZhuJiangId))
                    .ToList();
                myStar1List = SelectStarShiQi(1);
                myStar2List = SelectStarShiQi(2);
                myStar3List = SelectStarShiQi(3);
                myStar4List = SelectStarShiQi(4);
                myStar5List = SelectStarShiQi(5);
                break;
            // Unknown servant types leave every list empty, so no tab shows candidates.
            default:

                break;
        }
        // 按星级排好的列表放进各页签（与 GetOrderInfosDic1 同样的格子信息）
        List<HeroInfo>[] lists = { myAllList, myStar5List, myStar4List, myStar3List, myStar2List, myStar1List };
        for (int t = 0; t < lists.Length; t++)
        {
            // Cleared before adding, because reusing a rank key would make Add throw.
            _mHeroArryInfo[t].Clear();
            for (int i = 0; i < lists[t].Count; i++) _mHeroArryInfo[t].Add(i + 1, new HeroWidgetInfo { BaseInfo = lists[t][i], IsSelect = false, OrderNum = i + 1, SelectNum = -3 });
        }
    }

    /// <summary>
    /// Places the chosen hero at CurHeroPosId unless HaveSameNameInTroops reports a name clash for
    /// it against the slot's current hero. In that case only an alert is shown.
    /// </summary>
    void ShangZhenWuJiang(HeroInfo tmpHeroInfo)
	{
        if (!Singleton<HeroMgr>.Instance.HaveSameNameInTroops(_mHeroExchangeInfo.HeroId, tmpHeroInfo.Id))
        {
            // The exchange context is recorded before ExchangeHero is called with the same
            // position and hero id.
            FormationMgr.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, tmpHeroInfo.Id, _mHeroExchangeInfo.HeroId);
            FormationMgr.Instance.ExchangeHero(_mHeroExchangeInfo.CurHeroPosId, tmpHeroInfo.Id);
        }
        else
        {
            AlertBox.Show(Utils.GetString("不能上阵同名武将"), 54, 54, 54);
        } 
	}

    /// <summary>
    /// FuJiangId 0 means the servant slot is empty, so the hero is put on; otherwise it replaces
    /// the current servant. No same-name check is made here because GetNotBattleInfos2 already
    /// removed name clashes.
    /// </summary>
    void ShangZhenFuJiang(HeroInfo curHeroInfo)
    {
        Singleton<HeroMgr>.Instance.CreateExchangeHeroContext(_mFuJiangType, _mHeroExchangeInfo.ZhuJiangId, curHeroInfo.Id);
        if (_mHeroExchangeInfo.FuJiangId == 0)
        {
            Singleton<HeroMgr>.Instance.GetOnServant();
        }
        else
        {
            Singleton<HeroMgr>.Instance.ReplaceServant();
        }
    }

    /// <summary>
    /// Uses the same name check as the formation case, then sends a CFactoryPlaceHero request for
    /// the slot. If FactoryMgr raises SFactoryPlaceHeroEvent, OnKCHeroChanged closes the panel.
    /// </summary>
    void ShangZhenKuangChang(HeroInfo tmpHeroInfo)
    {
        if (!Singleton<HeroMgr>.Instance.HaveSameNameInTroops(_mHeroExchangeInfo.HeroId, tmpHeroInfo.Id))
        {
            FormationMgr.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, tmpHeroInfo.Id, _mHeroExchangeInfo.HeroId);

            CFactoryPlaceHero cs = new CFactoryPlaceHero();
            cs.HeroPosIndex = _mHeroExchangeInfo.CurHeroPosId;
            cs.HeroId = tmpHeroInfo.Id;
            FactoryMgr.Instance.PlaceFactoryHero(cs);
        }
        else
        {
            AlertBox.Show(Utils.GetString("不能上阵同名武将"), 54, 54, 54);
        }
    }

    /// <summary>
    /// Uses the same name check and context, then asks ClanMgr to rent out the chosen hero by id.
    /// </summary>
    void ShangZhenLeagueHire(HeroInfo tmpHeroInfo)
    {
        if (!Singleton<HeroMgr>.Instance.HaveSameNameInTroops(_mHeroExchangeInfo.HeroId, tmpHeroInfo.Id))
        {
            FormationMgr.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, tmpHeroInfo.Id, _mHeroExchangeInfo.HeroId);
            CFactoryPlaceHero cs = new CFactoryPlaceHero();
            cs.HeroPosIndex = _mHeroExchangeInfo.CurHeroPosId;
            cs.HeroId = tmpHeroInfo.Id;
            Singleton<ClanMgr>.Instance.QuestCClanRentOut(cs.HeroId);
        }
        else
        {
            AlertBox.Show(Utils.GetString("不能上阵同名武将"), 54, 54, 54);
        }
    }

    /// <summary>
    /// Removes the slot's hero by exchanging in id 0. This needs a non-zero HeroId, and the main
    /// troops must hold more than one hero unless the slot is position 6. Otherwise alert string
    /// 11306 is shown.
    /// </summary>
    void XiaZhenWuJiang()
    {
        AudioMgr.Instance.PlayClickButton();
        if (_mHeroExchangeInfo.HeroId != 0)
        {
            if (Singleton<FormationMgr>.Instance.GetMainTroops().Count > 1 || _mHeroExchangeInfo.CurHeroPosId == 6)
            {
                FormationMgr.Instance.CreateExchangeHeroContext(_mHeroExchangeInfo.CurHeroPosId, 0, _mHeroExchangeInfo.HeroId);
                FormationMgr.Instance.ExchangeHero(_mHeroExchangeInfo.CurHeroPosId, 0);
            }
            else
            {
                AlertBox.Show(Utils.GetString(11306), 54, 54, 54);
            }
        }
        else
        {
            AlertBox.Show(Utils.GetString("下阵武将不能为空"), 54, 54, 54);
        }
    }

    void XiaZhenFuJiang()
    {
        Singleton<HeroMgr>.Instance.CreateExchangeHeroContext(_mFuJiangType, _mHeroExchangeInfo.ZhuJiangId, _mHeroExchangeInfo.FuJiangId);
        Singleton<HeroMgr>.Instance.GetOffServant();
    }

    /// <summary>
    /// Clears a factory slot by placing hero id 0 at its position.
    /// </summary>
    void XiaZhenMineManager()
    {
        CFactoryPlaceHero cs = new CFactoryPlaceHero();
        cs.HeroPosIndex = _mHeroExchangeInfo.CurHeroPosId;
        cs.HeroId = 0L;
        Singleton<FactoryMgr>.Instance.PlaceFactoryHero(cs);
    }
    #endregion

    /// <summary>
    /// Returns the candidates of one star level, ranked by OriginalShiQi for the main hero, highest
    /// first.
    /// </summary>
    List<HeroInfo> SelectStarShiQi(int starLevel)
    {
        List<HeroInfo> starInfosList = _mNotBattleInfosList.Where(s => s.Base.Cfg.StarLevel == starLevel)
                .OrderByDescending(t => t.OriginalShiQi(_mHeroExchangeInfo.ZhuJiangId))
                    .ToList();

        return starInfosList;
    }

    /// <summary>
    /// Returns the candidates of one star level, ranked by the attrType value each would add as a
    /// fuJiangType servant of the main hero.
    /// </summary>
    List<HeroInfo> SelectStarFuJiangInfos(int starLevel, EnumServantType fuJiangType, ArmyPropertyType attrType)
    {
        List<HeroInfo> starInfosList = _mNotBattleInfosList.Where(s => s.Base.Cfg.StarLevel == starLevel)
                .OrderByDescending(t => t.AsServantAdd(fuJiangType, attrType, _mHeroExchangeInfo.ZhuJiangId))
                    .ToList();
        return starInfosList;
    }

    void ShowXiaZhengHero()
    {
        switch (_mHeroExchangeInfo.FromPanel)
        {
            case FromWhichPanel.ShangZhenPanel:
                ShowXiaZhengHero(false);
                break;
            case FromWhichPanel.FuJiangPanel:
                ShowXiaZhengHero(true);
                break;
            default:
                ShowXiaZhengHero(false);
                break;
        }
    }

    /// <summary>
    /// The remove item stands for the slot's current hero: FuJiangId for servant slots, HeroId
    /// otherwise. If GetHero returns null, no remove item is added.
    /// </summary>
    void ShowXiaZhengHero(bool isFuJiang)
    {
        long heroId = _mHeroExchangeInfo.HeroId;
        if (isFuJiang)
        {
            heroId = _mHeroExchangeInfo.FuJiangId;
        }
        HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
        if(hero == null)
        {
            return;
        }
        GameObject oneHero = (GameObject)Instantiate(mGoHeroXiaZhenItem);
        oneHero.transform.parent = mGoHeroGrid.transform;
        oneHero.transform.localPosition = Vector3.zero;
        oneHero.transform.localScale = Vector3.one;
        // A fixed name lets ResetHeroList find and destroy this item; its clicks go to
        // OnClickXiaZhen.
        oneHero.name = "XiaZheng";
        oneHero.SetActive(true);
        UIEventListener.Get(oneHero).onClick = OnClickXiaZhen;

    }

    /// <summary>
    /// Destroys the previous remove item and the numbered hero items. DestroyImmediate is used
    /// because Unity's Destroy waits until the end of the frame, so Find and the later
    /// UIGrid.Reposition would still see the old items.
    /// </summary>
    void ResetHeroList()
    {
        Transform oneHero = mGoHeroGrid.transform.Find("XiaZheng");
        if (oneHero != null)
        {
            DestroyImmediate(oneHero.gameObject);
        }
        // Items are named 0, 1, 2 … in order, so the loop stops at the first missing number. n is
        // the child count, which also includes both hidden templates, and it caps the search.
        int i = 0, n = mGoHeroGrid.transform.childCount; // 只查已有的子物体数以内的名字
        while (i < n && (oneHero = mGoHeroGrid.transform.Find(i.ToString())) != null)
        {
            DestroyImmediate(oneHero.gameObject);
            i++;
        }
    }
    /// <summary>
    /// Order: clear the old items, add the remove item, add the candidates for tabType, record the
    /// tab, then reposition the grid to lay them out.
    /// </summary>
    void ShowHeroList(TabType tabType)
	{
        ResetHeroList();
        ShowXiaZhengHero();
        ShowAllHero(tabType);
        SetTabIndex(tabType);
        mGoHeroGrid.GetComponent<UIGrid>().Reposition();
    }

    void SetTabIndex(TabType tabType)
    {
        // Updated on every redraw, because OnClickChangeHero maps a clicked item to this tab's
        // dictionary.
        curSelTab = tabType;
        for (int i = 0; i < (int)TabType.NUM; i++)
        {
            if ((TabType)i == tabType)
            {
                tabButton[i].transform.Find("sel").gameObject.SetActive(true);
            }
            else
            {
                tabButton[i].transform.Find("sel").gameObject.SetActive(false);
            }
        }
        
    }	

	/// <summary>
	/// Clones one item per dictionary entry in rank order and names item i "i", so a click can find
	/// key i+1 again.
	/// </summary>
	void ShowAllHero(TabType tabType)
	{
        for (int i = 0; i < _mHeroArryInfo[(int)tabType].Count; i++)
        {
            HeroInfo hero = _mHeroArryInfo[(int)tabType][i + 1].BaseInfo;
            GameObject oneHero = (GameObject)Instantiate(mGoHeroItem);
            oneHero.transform.parent = mGoHeroGrid.transform;
            oneHero.transform.localPosition = Vector3.zero;
            oneHero.transform.localScale = Vector3.one;
            oneHero.name = i.ToString();
            oneHero.SetActive(true);
            UIEventListener.Get(oneHero).onClick = OnClickChangeHero;

            GameObject HeroIcon = oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_HeroIcon/HeroIcon").gameObject;
            SetUISpriteName(HeroIcon, hero.Base.Cfg.HeroModelCfg.headAtlas, hero.Base.Cfg.HeroModelCfg.headSprite);

            GameObject QualityBox1 = oneHero.transform.Find("subd_button_Item/buttonBkItem/QualityBox1").gameObject;
            // The frame sprite name is "WuJiang" followed by the quality number.
            SetUISpriteName(QualityBox1, HeadFrameAtlas, "WuJiang" + hero.Base.Cfg.Quality );

            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_HeroIcon/txt_DengJi").GetComponent<UILabel>().text = hero.Base.Level.ToString();
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_HeroIcon/StarIcon").gameObject.AddComponent<StarSet>().SetNum(hero.Base.Cfg.StarLevel);
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/txt_Name").GetComponent<UILabel>().text = hero.Base.Name;

            // The NGUI colour tags colour only the prefix before the value.
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/txt_ZDL").GetComponent<UILabel>().text =
                    string.Format("[367cd3]战斗力[-]:{0}", hero.GetHeroProp(ArmyPropertyType.ARMY_ZHANLI));
            SetUISpriteName(oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/RaceIcon").gameObject, "CommonUIAtlas", "raceIcon_" + hero.Base.Cfg.ZhongZu);
            // Gender 1 shows the male icon; any other value shows the female icon.
            SetUISpriteName(oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/SexIcon").gameObject, "CommonUIAtlas", hero.Base.Cfg.Gender == 1 ? "male" : "female");
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/BloodProgress").gameObject.SetActive(mIsShowBlood);
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/BloodNum").gameObject.SetActive(mIsShowBlood);
            // The blood fraction is scaled to a percentage and truncated, so 0.756 becomes 75%.
            if (mIsShowBlood)
            {
                oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/BloodProgress").GetComponent<UISlider>().value = HeroMgr.GetHeroInWarBloodProgress(hero.CfgId);
                oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_yi/BloodNum").GetComponent<UILabel>().text = ((int)(HeroMgr.GetHeroInWarBloodProgress(hero.CfgId) * 100)).ToString() + "%";
            }

            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_er/subd_Attack/txt_GJShuLiang").GetComponent<UILabel>().text = hero.GetHeroProp(ArmyPropertyType.ARMY_ATK).ToString();
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_er/subd_Defense/txt_FYShuLiang").GetComponent<UILabel>().text = hero.GetHeroProp(ArmyPropertyType.ARMY_DEF).ToString();
            oneHero.transform.Find("subd_button_Item/buttonBkItem/subd_er/subd_HP/txt_HPShuLiang").GetComponent<UILabel>().text = hero.GetHeroProp(ArmyPropertyType.ARMY_HP).ToString();
        }
	}	

	/// <summary>
	/// Routes removal by FromPanel. A league rent slot is reclaimed only when HeroId is non-zero,
	/// and an unknown source shows a message, logs an error and opens MainUIPanel.
	/// </summary>
	void OnClickXiaZhen(GameObject go)
	{
		switch (_mHeroExchangeInfo.FromPanel) {
        case FromWhichPanel.ShangZhenPanel:
				XiaZhenWuJiang ();
				break;
        case FromWhichPanel.FuJiangPanel:
                XiaZhenFuJiang();
                break;
            case FromWhichPanel.KuangChangPanel:
                XiaZhenMineManager();
                break;
            case FromWhichPanel.LeagueHeroRentPanel:
                if (_mHeroExchangeInfo.HeroId != 0)
                {
                    Singleton<ClanMgr>.Instance.QuestCClanRegain(_mHeroExchangeInfo.HeroId);
                }
                else
                {
                    Debug.Log(Utils.GetColorLog("英雄ID为0", Color.white));
                }
                break;
            default:
                MessageBoxShort.Show("没有在此界面设置下阵响应！");
                Debug.LogError("HeroExchangePanel2 ----> OnClickXiaZhen: The From Panel Haven't Set the 下阵 Event");
                ViewManager.Ins.Destroy<HeroExchangeInfo2>();
                ViewManager.Ins.ShowView<MainUIPanel>();
                break;
		}
	}	

	/// <summary>
	/// Item name i maps to key i+1 in the current tab, so clicking item "2" picks the third-ranked
	/// hero. That hero is then sent to the placement method for FromPanel.
	/// </summary>
	void OnClickChangeHero(GameObject go)
	{
        int index = int.Parse(go.name);
        HeroInfo curHeroInfo = _mHeroArryInfo[(int)curSelTab][index + 1].BaseInfo;
        switch (_mHeroExchangeInfo.FromPanel)
        {
            case FromWhichPanel.ShangZhenPanel:
                ShangZhenWuJiang(curHeroInfo);
                break;
            case FromWhichPanel.FuJiangPanel:
                ShangZhenFuJiang(curHeroInfo);
                break;
            case FromWhichPanel.KuangChangPanel:
                ShangZhenKuangChang(curHeroInfo);
                break;
            case FromWhichPanel.LeagueHeroRentPanel:
                ShangZhenLeagueHire(curHeroInfo);
                break;
            // Unknown sources show a message, log an error and open MainUIPanel instead of placing
            // anything.
            default:
                MessageBoxShort.Show("没有在此界面设置上阵响应！");
                Debug.LogError("HeroExchangePanel2 ----> OnClickXiaZhen: The From Panel Haven't Set the 上阵 Event");
                ViewManager.Ins.Destroy<HeroExchangeInfo2>();
                ViewManager.Ins.ShowView<MainUIPanel>();
                break;
        }
    }
}
