/*
 * Shows the clan log as a scrollable table of time-stamped entries grouped under date headers.
 * Awake finds the nodes, binds the close button, subscribes to ClanMgr's log event and requests
 * the full log straight away. Before that request it clears the manager's stored logs and both
 * last-seen times. Each log reply appends rows only for entries newer than _uiLastLogTime, then
 * moves that mark forward to ClanMgr.LastWriteLogTime so later replies add only new entries.
 * onDestroy removes the event subscription.
 */
using System;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.Chat;
using Assets.Scripts.League;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;
public class UILeagueLogPanel : Assets.Scripts.UI.View
{

    #region  成员变量

    private GameObject Root;
    /// <summary>
    ///  关闭按钮
    /// </summary>
    private GameObject _btnClose;

    /// <summary>
    /// 输出容器
    /// </summary>
    private UIScrollView _scrollView;//  容器
    private UITable _scrollTable;//容器的排版

    /// <summary>
    /// 克隆面板备用
    /// </summary>
    private GameObject _readyTOLaod;

    /// <summary>
    /// Templates cloned into the table: one per log row and one per day header.
    /// </summary>
    private GameObject _logElementPrefab;
    private GameObject _dateElementPrefab;

    private bool _isInit = false;

    /// <summary>
    /// Tick time of the newest entry already drawn; 0 means nothing has been drawn yet.
    /// </summary>
    private long _uiLastLogTime = 0;

    #endregion
    #region UI框架函数
    protected override void onInit()
    {
    }

    protected override void onDestroy()
    {
        EventRemove();
    }

    protected override void Awake()
    {
        base.Awake();
        Root = gameObject;
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        _btnClose = PublicFunExt.FindChildGameObject(Root, "btn_Close");
        _scrollView = PublicFunExt.FindChildGameObject(Root, "ScrollView").GetComponent<UIScrollView>();
        _scrollTable = PublicFunExt.FindChildGameObject(Root, "Table").GetComponent<UITable>();
        _readyTOLaod = PublicFunExt.FindChildGameObject(Root, "ReadyTOLoad");
        _logElementPrefab = PublicFunExt.FindChildGameObject(_readyTOLaod, "LogElement");
        _dateElementPrefab = PublicFunExt.FindChildGameObject(_readyTOLaod, "Date");
        AddButtonEvent();
        EventRegister();
        // The log loads here rather than in onShow, which is empty, so it is fetched once per
        // panel instance.
        UpdatePanel();
    }

    protected override void onShow(object param = null, Type childView = null)
    {

    }

    #endregion

    #region 事件绑定
    private void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = (obj) =>
        {
            ViewManager.Ins.DestroyThenShowParent(typeof(UILeagueLogPanel));
        };
    }
    #endregion

    #region 事件注册与移除
    private void EventRegister()
    {


        Singleton<ClanMgr>.Instance.OnClanLogEven += this.OnLeagueLogEven;
    }

    private void EventRemove()
    {
        Singleton<ClanMgr>.Instance.OnClanLogEven -= this.OnLeagueLogEven;
    }


    #endregion

    #region 功能函数
    void QuestLog()
    {
        Singleton<ClanMgr>.Instance.QuestCClanGetClanLog();
    }

    void QuestWholeLog()
    {

        // Clearing the logs and both last-write times makes the next reply draw the full log
        // instead of only newer entries.
        Singleton<ClanMgr>.Instance.logs.Clear();
        Singleton<ClanMgr>.Instance.LastWriteLogTime = 0;
        _uiLastLogTime = 0;
        Singleton<ClanMgr>.Instance.QuestCClanGetClanLog();
    }

    void UpdatePanel()
    {
        QuestWholeLog();
    }


    void LoadMainLogList(long mlastLogTime)
    {
        // Starts as a value that no day key equals, so the first new entry always gets a header.
        string preDate = " ";
        bool hasLoaded = false;
        foreach (MsgCLogInfo itmeLog in Singleton<ClanMgr>.Instance.logs)
        {

            // Entries at or before the mark are already in the table, so they are skipped.
            if (itmeLog.TimeWrite <= mlastLogTime)
            {
                hasLoaded = true;
                continue;
            }


            DateTime tmpDate = new DateTime(itmeLog.TimeWrite);
            // A header is added whenever the day key differs from that of the previous appended
            // entry, so entries are grouped only while same-day entries are next to each other in
            // the manager's list.
            if (preDate != FormatMyDay(tmpDate))
            {
                LoadDateElement(tmpDate);
                preDate = FormatMyDay(tmpDate);
            }
            LoadTimeLogElement(itmeLog);

        }

        // UITable lays out the newly added children only when Reposition is called.
        _scrollTable.GetComponent<UITable>().Reposition();

    }

    void LoadDateElement(DateTime mDate)
    {
        GameObject element = View.InstantiateElement(_dateElementPrefab, _scrollTable.gameObject);
        element.name = FormatMyDay(mDate);
        UILabel txt_date = PublicFunExt.FindChildGameObject(element, "txt_RiQi").GetComponent<UILabel>();

        txt_date.text = mDate.ToString("yyyy.MM.dd");
    }

    void LoadTimeLogElement(MsgCLogInfo info)
    {
        GameObject element = View.InstantiateElement(_logElementPrefab, _scrollTable.gameObject);
        // Each row object is named by its tick time, and each header by its day key.
        element.name = info.TimeWrite.ToString();
        UILabel txt_time = PublicFunExt.FindChildGameObject(element, "txt_Time").GetComponent<UILabel>();
        UILabel txt_content = PublicFunExt.FindChildGameObject(element, "txt_Content").GetComponent<UILabel>();

        DateTime tmpDate = new DateTime(info.TimeWrite);
        txt_time.text = tmpDate.ToString("HH:mm:ss");
        txt_content.text = LogDecode(info.Item);
    }

    private void OnLeagueLogEven(object arg)
    {
        var msg = (SClanGetClanLog)arg;
        LoadMainLogList(_uiLastLogTime);
        // The mark moves forward after drawing, so the next reply appends only later entries.
        _uiLastLogTime = Singleton<ClanMgr>.Instance.LastWriteLogTime;
        _isInit = true;
    }

    #endregion

    #region  辅助函数

    string FormatMyDay(DateTime mDate)
    {
        // The day key is built from the year and the day of the year: an entry on the 33rd day of
        // year Y gives [Y/33].
        return  "[" + mDate.Year.ToString() + "/" + mDate.DayOfYear + "]";
    }

    string LogDecode(string fromStr)
    {
        EnumLog outType;
        // The text comes from ChatMgr.ParseCommonMessage; the log type it outputs is discarded.
        var retStr =  ChatMgr.ParseCommonMessage(fromStr, out outType);
        return retStr;
    }
    static string PlayerNameToColorString(string name)
    {
        // Wraps the name in an NGUI color tag, where [-] ends the color.
        return "[d8ce1a]" + name + "[-]";
    }
    #endregion
}
