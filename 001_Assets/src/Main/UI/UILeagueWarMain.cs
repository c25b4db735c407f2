/*
 * Shows the two camps of the league war, Justice on the left and Revenge on the right, and lets
 * the player join a camp or enter the battlefield. It lists each camp's alliances, shows a bar
 * comparing the camps' power, shows lock icons on camps that are too strong, and shows a tip that
 * depends on the war state. onShow only asks CBMgr for data. The CBMgr notifications for common
 * data, camp joining and state change each call UpdateData and then ShowData. UpdateData rebuilds
 * the lists, powerRate and lock flags from CBMgr.Ins.CBAllData, and ShowData copies those fields
 * into the widgets, so ShowData must run after UpdateData. A camp click records the chosen camp in
 * mCurJoinCam and then calls JoinCamp, which branches on the current war state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.League;
using Assets.Scripts.Role;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Public;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.GM;

public class UILeagueWarMain : View
{
    /// <summary>
    /// Caps how many alliance names GetLeagueListText writes per camp before it adds an ellipsis.
    /// </summary>
    const int MaxDisplayLeagueNum = 6;
    /// <summary>
    /// Justice is locked when its share of the combined power is above 0.55. Revenge is locked when
    /// Justice's share is below 0.45, which means Revenge holds more than 0.55.
    /// </summary>
    const float JusticeLockValue = 0.55f;
    const float RevengeLockValue = 0.45f;

    UIProgressBar mProCompare;

    UILabel mLabelLeagueNameJustice;
    UILabel mLabelLeagueNameRevenge;

    GameObject mGoLockJustice;
    GameObject mGoLockRevenge;

    UILabel mLabelBottomTip;
    GameObject mGoJusticeBg;
    GameObject mGoRevengeBg;

    /// <summary>
    /// Justice's share of the combined power of both camps, from 0 to 1. It drives the comparison
    /// bar and the lock flags.
    /// </summary>
    float powerRate;

    /// <summary>
    /// Set by the last camp click. OnJoinCamp also reads it to choose its success text, so that
    /// text names the last camp the player clicked.
    /// </summary>
    CampType mCurJoinCam;
    DateTime mWarBeginTime;
    bool mIsLeftCampLocked;
    bool mIsRightCampLocked;

    /// <summary>
    /// Rebuilt on each UpdateLeagueData call. Each list is sorted by power, highest first, with the
    /// player's own alliance moved to the front.
    /// </summary>
    List<LeagueItem> mListLeagueJustice = new List<LeagueItem>();
    List<LeagueItem> mListLeagueRevenge = new List<LeagueItem>();

    /// <summary>
    /// Registers the view with ViewManager, caches widgets, hooks up the buttons, and subscribes to
    /// CBMgr notifications before any data arrives.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ViewManager.GetInstance().addView(this);

        FindObjs();
        AddDelegate();

        GameObject btnLog = PublicFunExt.FindChildGameObject(gameObject, "btn_LMZRiZhi");
        UITitlePanel title = UITitlePanel.AttachTo(gameObject, new UIEventListener.VoidDelegate(OnClickClose));
        gameObject.AddComponent<UIMask>();
    }

    /// <summary>
    /// Each subscription added here is removed in RemoveDelegate, called from onDestroy. Without
    /// that, CBMgr would keep calling into a destroyed view.
    /// </summary>
    void AddDelegate()
    {
        CBMgr.Ins.OnNotifyCommonLeague += OnGetCommonData;
        CBMgr.Ins.OnNotifyJoinCamp += OnJoinCamp;
        CBMgr.Ins.OnNotifyStateChange += OnWarStateChange;
    }

    void RemoveDelegate()
    {
        CBMgr.Ins.OnNotifyCommonLeague -= OnGetCommonData;
        CBMgr.Ins.OnNotifyJoinCamp -= OnJoinCamp;
        CBMgr.Ins.OnNotifyStateChange -= OnWarStateChange;
    }

    /// <summary>
    /// Any change of war state rebuilds the cached data and redraws, so the tip, the locks and the
    /// JoinCamp branch follow the new state.
    /// </summary>
    void OnWarStateChange()
    {
        UpdateData();
        ShowData();
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    /// <summary>
    /// transform.Find returns null for a missing path, so renaming a child in the hierarchy causes
    /// a NullReferenceException here, during Awake.
    /// </summary>
    void FindObjs()
    {
        mProCompare = transform.Find("ZLDuiBi/pgsb_JinDuTiao").GetComponent<UIProgressBar>();

        mLabelLeagueNameJustice = transform.Find("Mid/ZYLM/txt_LMName").GetComponent<UILabel>();
        mLabelLeagueNameRevenge = transform.Find("Mid/FCLM/txt_LMName").GetComponent<UILabel>();

        mGoLockJustice = transform.Find("Mid/ZYLM/Suo").gameObject;
        mGoLockRevenge = transform.Find("Mid/FCLM/Suo").gameObject;

        mLabelBottomTip = transform.Find("txt_JiaRuZY").GetComponent<UILabel>();
        mGoJusticeBg = transform.Find("Mid/ZYLM/BG").gameObject;
        mGoRevengeBg = transform.Find("Mid/FCLM/BG").gameObject;

        //按钮注册
        UIEventListener.Get(transform.Find("Up/btn_Return").gameObject).onClick = OnClickClose;
        // The left icon (ZYLM) is the Justice camp and the right icon (FCLM) is the Revenge camp,
        // which matches the order of the lock and background fields.
        UIEventListener.Get(transform.Find("Mid/ZYLM/LMIcon").gameObject).onClick = OnClickLeftCamp;
        UIEventListener.Get(transform.Find("Mid/FCLM/LMIcon").gameObject).onClick = OnClickRightCamp;
        UIEventListener.Get(transform.Find("Up/btn_LMZRiZhi").gameObject).onClick = OnClickLog;
        UIEventListener.Get(transform.Find("btn_PaiHangBang").gameObject).onClick = OnClickRank;
        UIEventListener.Get(transform.Find("btn_GMTest").gameObject).onClick = OnClickGMTest;
    }

    /// <summary>
    /// Nothing is drawn here. The widgets fill in only when CBMgr answers through OnGetCommonData.
    /// </summary>
    protected override void onShow(object param = null, Type childView = null)
    {

        CBMgr.Ins.QuestCCBAllData();
    }

    void OnGetCommonData()
    {
        UpdateData();
        ShowData();
    }

    void OnGetSelfData()
    {
    }

    /// <summary>
    /// The message is chosen from mCurJoinCam and not from the notification, which carries no
    /// arguments.
    /// </summary>
    void OnJoinCamp()
    {
        if (mCurJoinCam == CampType.Justice)
        {
            AlertBox.Show("加入正义联盟阵营成功");
        }
        else if (mCurJoinCam == CampType.Revenge)
        {
            AlertBox.Show("加入复仇联盟阵营成功");
        }

        UpdateData();
        ShowData();
    }
    /// <summary>
    /// Closing destroys this view and returns to UILeagueMyPanel.
    /// </summary>
    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UILeagueWarMain>();
        ViewManager.Ins.ShowView<UILeagueMyPanel>();
    }

    /// <summary>
    /// Test button that moves the war state forward by one through a GM command. Past
    /// CBStateClosing it wraps to 0, so repeated clicks cycle through the states.
    /// </summary>
    void OnClickGMTest(GameObject go)
    {
        int state = (int)CBMgr.Ins.CBAllData.eState;
        state += 1;
        if (state > (int)EnumCBState.CBStateClosing)
        {
            state = 0;
        }
        string cmd = string.Format("SuperCmd {0} CB -SS {1}", RoleMgr.Ins.RoleId, state);

        GMmgr.Instance.ProcessCmd(cmd);
        Debug.LogWarning("GM Set State = " + state);
    }

    /// <summary>
    /// The backgrounds are hidden first and turned back on only for CBStateNone and CBStateClosing,
    /// so they do not stay visible after a state change. For a state not listed here, the tip keeps
    /// its previous text.
    /// </summary>
    void ShowData()
    {
        mLabelLeagueNameJustice.text = GetLeagueListText(mListLeagueJustice);
        mLabelLeagueNameRevenge.text = GetLeagueListText(mListLeagueRevenge);

        mProCompare.value = powerRate;

        mGoLockJustice.SetActive(mIsLeftCampLocked);
        mGoLockRevenge.SetActive(mIsRightCampLocked);

        mGoJusticeBg.SetActive(false);
        mGoRevengeBg.SetActive(false);
        if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateReady)
        {
            if (CBMgr.Ins.CheckJoin())
            {
                mLabelBottomTip.text = "已经报名，等待游戏开始";
            }
            else
            {
                mLabelBottomTip.text = "点击加入阵营";
            }
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateBegin)
        {
            mLabelBottomTip.text = "点击联盟所属阵营进入战场";
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateNone)
        {
            mLabelBottomTip.text = "活动已关闭";
            mGoJusticeBg.SetActive(true);
            mGoRevengeBg.SetActive(true);
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateMatching)
        {
            mLabelBottomTip.text = "正在自动匹配中";
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateWaitBegin)
        {
            mLabelBottomTip.text = "活动正在准备中";
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateClosing)
        {
            mLabelBottomTip.text = "活动等待结束中";
            mGoJusticeBg.SetActive(true);
            mGoRevengeBg.SetActive(true);
        }
    }

    /// <summary>
    /// Builds one colour-tagged line per alliance. The first entry gets a different colour only
    /// when it is the player's alliance, which UpdateLeagueData has moved to index 0. After the
    /// sixth name (i == 5) it adds an ellipsis and stops. With 8 alliances, names 0 to 5 are
    /// written followed by "...". With exactly 6, the ellipsis still appears. An empty list gives
    /// an empty string.
    /// </summary>
    string GetLeagueListText(List<LeagueItem> listLeague)
    {
        string text = string.Empty;

        for (int i = 0; i < listLeague.Count; i++)
        {
            if (i == 0 && listLeague[i].id == ClanMgr.Ins.ClanData.ClanID)
            {
                text += "[d8ce1a]" + listLeague[i].name + "[-]\n";
            }
            else
            {
                text += "[d5f9ff]" + listLeague[i].name + "[-]\n";
            }


            if (i == MaxDisplayLeagueNum - 1)
            {
                text += "      ...      ";
                break;
            }
        }

        return text;
    }

    /// <summary>
    /// Adds up the power of the first six entries at most. With powers 9, 8, 7, 6, 5, 4, 3 the
    /// result is 39, and the seventh entry is skipped.
    /// </summary>
    long GetComparePower(List<LeagueItem> listLeague)
    {
        long power = 0;


        for (int i = 0; i < listLeague.Count; i++)
        {
            power += listLeague[i].power;
            if (i == MaxDisplayLeagueNum - 1)
            {
                break;
            }
        }

        return power;
    }

    /// <summary>
    /// UpdateLeagueData and UpdateCompareData read separate parts of CBAllData, so the order
    /// between them does not matter. Both must finish before ShowData.
    /// </summary>
    void UpdateData()
    {
        UpdateLeagueData();
        UpdateCompareData();

        UpdateWarState();
    }

    /// <summary>
    /// itemsClan is indexed by the integer value of the camp enum. Each camp's Items is read as
    /// key/value pairs, and only the Value fields are copied into new LeagueItem objects.
    /// </summary>
    void UpdateLeagueData()
    {
        SCBAllData data = CBMgr.Ins.CBAllData;

        var mListCampJustice = data.itemsClan[(int)EnumCBCamp.CBCampJustice].Items;    //正义
        var mListCampRevenge = data.itemsClan[(int)EnumCBCamp.CBCampRevenge].Items;    //复仇

        mListLeagueJustice.Clear();
        foreach (var item in mListCampJustice)
        {
            LeagueItem leagueItem = new LeagueItem();

            leagueItem.id = item.Value.IDClan;
            leagueItem.name = string.Format("联盟名 {0}", item.Value.Name);
            leagueItem.power = item.Value.Power;

            mListLeagueJustice.Add(leagueItem);
        }

        mListLeagueRevenge.Clear();
        foreach (var item in mListCampRevenge)
        {
            LeagueItem leagueItem = new LeagueItem();

            leagueItem.id = item.Value.IDClan;
            leagueItem.name = string.Format("联盟名 {0}", item.Value.Name);
            leagueItem.power = item.Value.Power;

            mListLeagueRevenge.Add(leagueItem);
        }

        //按战力排序
        mListLeagueJustice = mListLeagueJustice.OrderByDescending(delegate(LeagueItem s) { return s.power; }).ToList();
        mListLeagueRevenge = mListLeagueRevenge.OrderByDescending(delegate(LeagueItem s) { return s.power; }).ToList();

        //把自己的联盟排到第一个
        LeagueItem mSelfItem = mListLeagueJustice.Find(delegate(LeagueItem s) { return s.id == ClanMgr.Ins.ClanData.ClanID; });
        if(mSelfItem != null)
        {
            mListLeagueJustice.Remove(mSelfItem);
            mListLeagueJustice.Insert(0,mSelfItem);
        }

        mSelfItem = mListLeagueRevenge.Find(delegate(LeagueItem s) { return s.id == ClanMgr.Ins.ClanData.ClanID; });
        if(mSelfItem != null)
        {
            mListLeagueRevenge.Remove(mSelfItem);
            mListLeagueRevenge.Insert(0, mSelfItem);
        }
    }

    /// <summary>
    /// The totals come from itemsPower, not from the lists, so the bar reflects every alliance and
    /// not only the names shown. For example, 600 against 400 gives 0.6, which is above 0.55, so
    /// Justice is locked. A zero total gives 0.5, so neither camp is locked. The two flags can
    /// never both be true.
    /// </summary>
    void UpdateCompareData()
    {
        long leftPower = CBMgr.Ins.CBAllData.itemsPower[(int)EnumCBCamp.CBCampJustice];
        long rightPower = CBMgr.Ins.CBAllData.itemsPower[(int)EnumCBCamp.CBCampRevenge];

        if (leftPower + rightPower == 0)
        {
            powerRate = 0.5f;
        }
        else powerRate = (float)leftPower / (leftPower + rightPower);

        mIsLeftCampLocked = powerRate > JusticeLockValue;
        mIsRightCampLocked = powerRate < RevengeLockValue;
    }

    /// <summary>
    /// Sets mWarBeginTime to 04:05 local time on the current day.
    /// </summary>
    void UpdateWarState()
    {
        DateTime now = DateTime.Now;
        mWarBeginTime = new DateTime(now.Year, now.Month, now.Day, 4, 5, 0);
    }

    void OnClickRightCamp(GameObject go)
    {
        mCurJoinCam = CampType.Revenge;
        JoinCamp();
    }
    void OnClickLeftCamp(GameObject go)
    {
        mCurJoinCam = CampType.Justice;
        JoinCamp();
    }

    void OnClickRank(GameObject go)
    {
        ViewManager.Ins.ShowView<UILeagueWarRank>(LAYER_ALERT);
    }

    void OnClickLog(GameObject go)
    {
        ViewManager.Ins.ShowView<UILeagueWarLog>(LAYER_ALERT);
    }

    /// <summary>
    /// What a click does depends on the war state. In Ready, a player whose alliance has already
    /// joined gets the schedule message for their own camp and a refusal for the other camp.
    /// Otherwise, the player must be in the clan member map, hold one of the two allowed ranks, and
    /// pick an unlocked camp before the confirmation dialog appears. In Begin, only joined players
    /// may open the map. Every other state only shows a message.
    /// </summary>
    void JoinCamp()
    {
        if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateReady)
        {
            if (CBMgr.Ins.CheckJoin())
            {
                if (CBMgr.Ins.GetSelfCamp() == EnumCBCamp.CBCampJustice && mCurJoinCam == CampType.Justice ||
                    CBMgr.Ins.GetSelfCamp() == EnumCBCamp.CBCampRevenge && mCurJoinCam == CampType.Revenge)
                {
                    AlertBox.Show("联盟争霸每周六[f0423c]20：00 – 23：00[-]开启");
                }
                else
                {
                    AlertBox.Show("阵营已选择，不可更改");
                }
            }
            else
            {
                if (true != ClanMgr.Ins.ClanData.Items.ContainsKey(RoleMgr.Ins.RoleId))
                {
                    Debug.LogError("wrong role id");
                    return;
                }
                EnumClanOfficial official = ClanMgr.Ins.ClanData.Items[RoleMgr.Ins.RoleId].Official;
                if (official != EnumClanOfficial.ClanGenerals && official != EnumClanOfficial.ViceCaptain)
                {
                    AlertBox.Show("只有将军与副将军有权选择本联盟归属的阵营");
                    return;
                }


                // The camp is fixed in a local before the lambda captures it, so clicking another
                // camp while the dialog is open does not change which camp the request sends.
                EnumCBCamp camp = mCurJoinCam == CampType.Justice ? EnumCBCamp.CBCampJustice : EnumCBCamp.CBCampRevenge;
                bool isFull = (mCurJoinCam == CampType.Justice ? mIsLeftCampLocked : mIsRightCampLocked);
                if (isFull)
                {
                    string tip = mCurJoinCam == CampType.Justice ? "正义联盟营已满，请重新选择" : "复仇联盟阵营已满，请重新选择";
                    AlertBox.Show(tip);
                    return;
                }
                string content = mCurJoinCam == CampType.Justice ? "是否确认加入正义联盟阵营？" : "是否确认加入复仇联盟阵营？";
                MessageBoxShort.Show(content, ()=>{
                    CBMgr.Ins.QuestCCBJoin(camp);
                });
            }
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateBegin)
        {
            if (false == CBMgr.Ins.CheckJoin())
            {
                AlertBox.Show("你没有报名，不能进入战场");
                return;
            }

            ViewManager.Ins.Destroy<UILeagueWarMain>();
            ViewManager.Ins.ShowView<UILeagueWarMap>(LAYER_ALERT);
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateWaitBegin)
        {
            AlertBox.Show("战斗准备中");
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateMatching)
        {
            AlertBox.Show("战斗匹配中");
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateClosing)
        {
            AlertBox.Show("战斗等待中");
        }
        else if (CBMgr.Ins.CBAllData.eState == EnumCBState.CBStateNone)
        {
            AlertBox.Show("战斗关闭中");
        }
    }

    /// <summary>
    /// id is compared with ClanMgr's ClanID to find the player's alliance, and power is used both
    /// for sorting and for the sum in GetComparePower.
    /// </summary>
    public class LeagueItem
    {
        public long id;
        public string name;

        public long power;
    }
}
