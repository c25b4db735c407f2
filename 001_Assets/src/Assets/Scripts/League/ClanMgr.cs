/*
 * Keeps a client-side cache of the player's clan and keeps it in step with server replies: the
 * member table keyed by user ID, the application list, settings, money and level, plus the
 * browsable clan list, the last search result and a queue of clan log entries. Each Quest* method
 * builds one request and sends it through OnlineMgr; apart from resetting list paging and reading
 * the log timestamp, none of them changes local state. Init resets that state and subscribes the
 * OnS* handlers to MsgEx. Most handlers drop a failed reply, sometimes with an alert. Otherwise a
 * handler patches ClanData or RoleMgr/HeroMgr state, then raises the matching ObjectDelegate with
 * the server message so UI code can refresh. Leaving, being kicked and dissolving all pass through
 * UpdateDataByLeaveClan, which copies the player's contribution totals into RoleMgr before
 * discarding ClanData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Protocol;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using UnityEngine;
using SClanAgreeJoin = GameServer.Proto.Protocol.SClanAgreeJoin;
using SClanAllData = GameServer.Proto.Protocol.SClanAllData;
using SClanChangeOfficial = GameServer.Proto.Protocol.SClanChangeOfficial;
using SClanChangeSetup = GameServer.Proto.Protocol.SClanChangeSetup;
using SClanCreate = GameServer.Proto.Protocol.SClanCreate;
using SClanDissolve = GameServer.Proto.Protocol.SClanDissolve;
using SClanDonate = GameServer.Proto.Protocol.SClanDonate;
using SClanFind = GameServer.Proto.Protocol.SClanFind;
using SClanGetClanList = GameServer.Proto.Protocol.SClanGetClanList;
using SClanGetClanLog = GameServer.Proto.Protocol.SClanGetClanLog;
using SClanHire = GameServer.Proto.Protocol.SClanHire;
using SClanLeaveClan = GameServer.Proto.Protocol.SClanLeaveClan;
using SClanMemData = GameServer.Proto.Protocol.SClanMemData;
using SClanNotice = GameServer.Proto.Protocol.SClanNotice;
using SClanQuestJoin = GameServer.Proto.Protocol.SClanQuestJoin;
using SClanRegain = GameServer.Proto.Protocol.SClanRegain;
using SClanRejectJion = GameServer.Proto.Protocol.SClanRejectJion;
using SClanRemove = GameServer.Proto.Protocol.SClanRemove;
using SClanRentOut = GameServer.Proto.Protocol.SClanRentOut;
using SClanSendMail = GameServer.Proto.Protocol.SClanSendMail;
using SClanSkillUpLevel = GameServer.Proto.Protocol.SClanSkillUpLevel;
using SClanTransferMaster = GameServer.Proto.Protocol.SClanTransferMaster;
using SClanUpLevel = GameServer.Proto.Protocol.SClanUpLevel;
using SClanUpdateQuestList = GameServer.Proto.Protocol.SClanUpdateQuestList;
using CClanAgreeJoin = Assets.Scripts.NetMsg.CClanAgreeJoin;
using CClanChangeOfficial = Assets.Scripts.NetMsg.CClanChangeOfficial;
using CClanChangeSetup = Assets.Scripts.NetMsg.CClanChangeSetup;
using CClanCreate = Assets.Scripts.NetMsg.CClanCreate;
using CClanDissolve = Assets.Scripts.NetMsg.CClanDissolve;
using CClanDonate = Assets.Scripts.NetMsg.CClanDonate;
using CClanFind = Assets.Scripts.NetMsg.CClanFind;
using CClanGetClanList = Assets.Scripts.NetMsg.CClanGetClanList;
using CClanGetClanLog = Assets.Scripts.NetMsg.CClanGetClanLog;
using CClanHire = Assets.Scripts.NetMsg.CClanHire;
using CClanLeaveClan = Assets.Scripts.NetMsg.CClanLeaveClan;
using CClanNotice = Assets.Scripts.NetMsg.CClanNotice;
using CClanQuestJoin = Assets.Scripts.NetMsg.CClanQuestJoin;
using CClanRegain = Assets.Scripts.NetMsg.CClanRegain;
using CClanRejectJion = Assets.Scripts.NetMsg.CClanRejectJion;
using CClanRemove = Assets.Scripts.NetMsg.CClanRemove;
using CClanRentOut = Assets.Scripts.NetMsg.CClanRentOut;
using CClanSendMail = Assets.Scripts.NetMsg.CClanSendMail;
using CClanSkillUpLevel = Assets.Scripts.NetMsg.CClanSkillUpLevel;
using CClanTransferMaster = Assets.Scripts.NetMsg.CClanTransferMaster;
using CClanUpLevel = Assets.Scripts.NetMsg.CClanUpLevel;

namespace Assets.Scripts.League
{
    /// <summary>
    /// 联盟管理器
    /// </summary>
    public class ClanMgr : Singleton<ClanMgr>
    {
        /// <summary>
        /// Whole-clan snapshot from the server. Items maps user ID to member and QuestList maps
        /// user ID to a pending application. OnSClanAllData replaces it wholesale, handlers patch
        /// it in place, and UpdateDataByLeaveClan swaps it for an empty instance.
        /// </summary>
        public SClanAllData ClanData { get; set; }
        /// <summary>
        /// Raised with the SClanLeaveClan message when a member other than the player leaves, after
        /// that member is removed from Items.
        /// </summary>
        public ObjectDelegate OnClanUpdatePanel;
        /// <summary>
        /// 请求刷新事件
        /// </summary>
        public ObjectDelegate OnClanGetClanListEvent;
        /// <summary>
        /// 是否筛选
        /// </summary>
        public bool BFilter { get; set; }
        /// <summary>
        /// 联盟列表
        /// </summary>
        public List<MsgClanSnapshot> ItemsClanList { get; set; }
        /// <summary>
        /// 创建联盟事件
        /// </summary>
        public ObjectDelegate OnClanCreateEvent;
        /// <summary>
        /// 查找联盟事件
        /// </summary>
        public ObjectDelegate OnClanFindEvent;
        /// <summary>
        /// Holds the snapshot from the last successful find reply; a failed find leaves the
        /// previous value in place.
        /// </summary>
        public MsgClanSnapshot ItemsFindResult { get; set; }

        /// <summary>
        /// Raised only when the join reply has bSuccess true; a false reply shows an alert and
        /// returns before this event.
        /// </summary>
        public ObjectDelegate OnClanQuestJoinEvent;
        /// <summary>
        /// Raised when an application from another player is accepted, and only if that applicant
        /// was still in QuestList.
        /// </summary>
        public ObjectDelegate OnClanAgreeJoinEvent;
        /// <summary>
        /// Raised when the player's own application was accepted; ClanData is not modified in that
        /// branch.
        /// </summary>
        public ObjectDelegate OnClanAgreedJoinInEvent;
        /// <summary>
        /// Raised after a rejected applicant is removed from QuestList; a reject for someone not in
        /// the list raises nothing.
        /// </summary>
        public ObjectDelegate OnClanRejectJoinEvent;
        public ObjectDelegate OnClanTransferMasterEvent;
        public ObjectDelegate OnClanNoticeEvent;
        public ObjectDelegate OnClanSendMailEvent;

        /// <summary>
        /// 修改联盟加入设置的事件
        /// </summary>
        public ObjectDelegate OnClanChangeSetupEven;
        /// <summary>
        /// 解散联盟事件
        /// </summary>
        public ObjectDelegate OnClanDissolveEven;
        /// <summary>
        /// 捐献事件
        /// </summary>
        public ObjectDelegate OnClanDonateEven;
        /// <summary>
        /// 其他人被踢事件
        /// </summary>
        public ObjectDelegate OnClanKickOthersEven;
        /// <summary>
        /// 自己被踢事件
        /// </summary>
        public ObjectDelegate OnClanSelfKickEven;
        /// <summary>
        /// 退出联盟的事件
        /// </summary>
        public ObjectDelegate OnClanQuitEven;
        /// <summary>
        /// 改变职位的事件
        /// </summary>
        public ObjectDelegate OnClanChangeOfficialEven;
        /// <summary>
        /// 更新申请列表的事件
        /// </summary>
        public ObjectDelegate OnClanUpdateQuestListEven;
        /// <summary>
        /// 联盟技能升级成功事件
        /// </summary>
        public ObjectDelegate OnClanSkillUpLevelEven;
        /// <summary>
        /// 获取联盟日志没有更新
        /// </summary>
        public ObjectDelegate OnClanLogFalseEven;
        /// <summary>
        /// 获取联盟日志事件
        /// </summary>
        public ObjectDelegate OnClanLogEven;
        /// <summary>
        /// 武将派遣成功事件
        /// </summary>
        public ObjectDelegate OnClanRentOutEven;
        /// <summary>
        /// 武将归队成功事件
        /// </summary>
        public ObjectDelegate OnClanRegainEven;
        /// <summary>
        /// 升级联盟等级成功事件
        /// </summary>
        public ObjectDelegate OnClanUpgradeEven;
        /// <summary>
        /// 监听有人加入联盟了
        /// </summary>
        public ObjectDelegate OnClanMemDataEven;

        /// <summary>
        /// 获取排序后的成员列表信息
        /// </summary>
        public static List<MsgItemClanMember> SortedMeneberList
        {
            get
            {
                // Sort order is online members first, then higher Official values first within
                // each online group. For example, online X (General), offline Y (General) and
                // online Z (lower rank) come out as X, Z, Y.
                List<MsgItemClanMember> items = Singleton<ClanMgr>.Instance.ClanData.Items.Values.OrderByDescending(t => t.bOnline).ThenByDescending(t => t.Official).ToList();
                // Drops the player's own entry and any entry with UserID 0, so the player appears
                // exactly once after the insert below.
                items.RemoveAll(t => t.UserID == RoleMgr.Ins.RoleId || t.UserID == 0);
                // Pins the player at index 0. This requires the player's own ID to be a key in
                // Items, so it is only usable while the player is in a clan whose data has been
                // received.
                items.Insert(0, Singleton<ClanMgr>.Instance.ClanData.Items[RoleMgr.Ins.RoleId]);
                return items;
            }
        }

        /// <summary>
        /// 获取日志的最后接受时间
        /// </summary>
        public long LastWriteLogTime { get; set; }

        /// <summary>
        /// Log entries in arrival order, appended by OnSClanGetClanLog across calls; only Init
        /// replaces the queue.
        /// </summary>
        public Queue<MsgCLogInfo> logs { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Everything here starts empty, so handlers can index ClanData and append to the lists
            // before any server data arrives.
            ClanData = new SClanAllData();
            BFilter = false;
            ItemsClanList = new List<MsgClanSnapshot>();
            ItemsFindResult = new MsgClanSnapshot();
            // Zero is the first log timestamp sent by QuestCClanGetClanLog before any log reply
            // has been received.
            LastWriteLogTime = 0;
            logs = new Queue<MsgCLogInfo>();

            // Call Init once. Subscriptions use +=, so a repeated call registers each handler
            // again and every reply would be processed more than once.
            MsgEx<SClanAllData>.handler += OnSClanAllData;
            MsgEx<SClanGetClanList>.handler += OnSClanGetClanList;
            MsgEx<SClanFind>.handler += OnSClanFind;
            MsgEx<SClanCreate>.handler += OnSClanCreate;
            MsgEx<SClanQuestJoin>.handler += OnSClanQuestJoin;
            MsgEx<SClanAgreeJoin>.handler += OnSClanAgreeJoin;
            MsgEx<SClanRejectJion>.handler += OnSClanRejectJion;
            MsgEx<SClanRemove>.handler += OnSClanRemove;
            MsgEx<SClanChangeOfficial>.handler += OnSClanChangeOfficial;
            MsgEx<SClanChangeSetup>.handler += OnSClanChangeSetup;
            MsgEx<SClanNotice>.handler += OnSClanNotice;
            MsgEx<SClanSendMail>.handler += OnSClanSendMail;
            MsgEx<SClanDonate>.handler += OnSClanDonate;
            MsgEx<SClanDissolve>.handler += OnSClanDissolve;
            MsgEx<SClanTransferMaster>.handler += OnSClanTransferMaster;
            MsgEx<SClanMemData>.handler += OnSClanMemData;
            MsgEx<SClanLeaveClan>.handler += OnSClanLeaveClan;
            MsgEx<SClanUpdateQuestList>.handler += OnSClanUpdateQuestList;
            MsgEx<SClanRentOut>.handler += OnSClanRentOut;
            MsgEx<SClanRegain>.handler += OnSClanRegain;
            MsgEx<SClanHire>.handler += OnSClanHire;
            MsgEx<SClanUpLevel>.handler += OnSClanUpLevel;
            MsgEx<SClanSkillUpLevel>.handler += OnSClanSkillUpLevel;
            MsgEx<SClanGetClanLog>.handler += OnSClanGetClanLog;
        }

        /// <summary>
        /// 查询获取联盟列表
        /// </summary>
        /// <param name="PageID"></param>
        public void QuestCClanGetClanList(int PageID,bool bFilter)
        {
            // Page 0 starts a fresh listing. Later pages are appended by OnSClanGetClanList, so
            // the cached list grows page by page.
            if (PageID == 0 && ItemsClanList != null)
            {
                ItemsClanList.Clear();
            }
            // Changing the filter also discards the cached pages, because pages built under the
            // other filter setting would be mixed in. Example: BFilter false and a call with (2,
            // true) clears the list, sets BFilter to true, and requests page 2 with the filter on.
            if (BFilter != bFilter)
            {
                BFilter = bFilter;
                ItemsClanList.Clear();
            }
            CClanGetClanList msg = new CClanGetClanList();
            // The request carries BFilter, which now equals bFilter. The reply echoes the flag,
            // and OnSClanGetClanList uses it to discard stale pages.
            msg.SetData(new GameServer.Proto.Protocol.CClanGetClanList() { IDPage = PageID, bFilterAllowJoin = BFilter });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 根据联盟ID查找联盟
        /// </summary>
        /// <param name="IDClan"></param>
        public void QuestCClanFind(int IDClan)
        {
            CClanFind msg = new CClanFind();
            msg.SetData(new GameServer.Proto.Protocol.CClanFind() { IDClan = IDClan });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 创建联盟
        /// </summary>
        /// <param name="ClanImageID"></param>
        /// <param name="strClanName"></param>
        public void QuestCClanCreate(int ClanImageID, string strClanName)
        {
            CClanCreate msg = new CClanCreate();
            msg.SetData(new GameServer.Proto.Protocol.CClanCreate() { ClanImageID = ClanImageID, strClanName = strClanName });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 申请或则加入联盟
        /// </summary>
        /// <param name="IDClan"></param>
        public void QuestCClanQuestJoin(long IDClan)
        {
            CClanQuestJoin msg = new CClanQuestJoin();
            msg.SetData(new GameServer.Proto.Protocol.CClanQuestJoin() { IDClan = IDClan });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 同意玩家加入
        /// </summary>
        /// <param name="userTarget">被接受玩家ID</param>
        public void QuestCClanAgreeJoin(long userTarget)
        {
            CClanAgreeJoin msg = new CClanAgreeJoin();
            msg.SetData(new GameServer.Proto.Protocol.CClanAgreeJoin() { UserTarget = userTarget });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 拒绝加入联盟
        /// </summary>
        /// <param name="userTarget">被接受玩家ID</param>
        public void QuestCClanRejectJion(long userTarget)
        {
            CClanRejectJion msg = new CClanRejectJion();
            msg.SetData(new GameServer.Proto.Protocol.CClanRejectJion() { UserTarget = userTarget });
            OnlineMgr.Ins.Send(msg, true);
        }


        /// <summary>
        /// 踢人
        /// </summary>
        /// <param name="userTarget">被提人UserID</param>
        public void QuestCClanRemove(long userTarget)
        {
            CClanRemove msg = new CClanRemove();
            msg.SetData(new GameServer.Proto.Protocol.CClanRemove() { UserTarget = userTarget });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 改变职务
        /// </summary>
        /// <param name="userTarget">目标玩家ID</param>
        /// <param name="OfficialLevel">职务</param>
        public void QuestCClanChangeOfficial(long userTarget, EnumClanOfficial OfficialLevel)
        {
            CClanChangeOfficial msg = new CClanChangeOfficial();
            msg.SetData(new GameServer.Proto.Protocol.CClanChangeOfficial() { UserTarget = userTarget, EClanOfficial = OfficialLevel });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 修改联盟特殊设置
        /// </summary>
        /// <param name="bAllowJoin"></param>
        /// <param name="limitLevel"></param>
        /// <param name="clanImageID"></param>
        public void QuestCClanChangeSetup(EnumClanJoinCondition bAllowJoin, int limitLevel, int clanImageID)
        {
            CClanChangeSetup msg = new CClanChangeSetup();
            msg.SetData(new GameServer.Proto.Protocol.CClanChangeSetup()
            {
                LimitAllowApply = bAllowJoin
                ,
                LimitLevel = limitLevel
                ,
                ClanImageID = clanImageID
            });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 公告信息
        /// </summary>
        /// <param name="notice"></param>
        public void QuestCClanNotice(string notice)
        {
            CClanNotice msg = new CClanNotice();
            msg.SetData(new GameServer.Proto.Protocol.CClanNotice() { strNotice = notice });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 发布邮件
        /// </summary>
        public void QuestCClanSendMail(string tmpStrTitle, string tmpStrContent)
        {
            CClanSendMail msg = new CClanSendMail();
            msg.SetData(new GameServer.Proto.Protocol.CClanSendMail() { strTitle = tmpStrTitle, strContent = tmpStrContent });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 捐献
        /// </summary>
        /// <param name="selIDDonate">0是铜钱捐献  1元宝捐献</param>
        public void QuestCClanDonate(int selIDDonate)
        {
            CClanDonate msg = new CClanDonate();
            msg.SetData(new GameServer.Proto.Protocol.CClanDonate() { IDDonate = selIDDonate });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 解散联盟
        /// </summary>
        public void QuestCClanDissolve()
        {
            // The player's own member entry decides the request. A General sends a dissolve; any
            // other rank sends a plain leave, which is answered through OnSClanLeaveClan. The
            // player's own ID must be present in Items.
            if (ClanData.Items[RoleMgr.Ins.RoleId].Official == EnumClanOfficial.General)
            {
                CClanDissolve msg = new CClanDissolve();
                msg.SetData(new GameServer.Proto.Protocol.CClanDissolve());
                OnlineMgr.Ins.Send(msg, true);
            }
            else
            {
                CClanLeaveClan msg = new CClanLeaveClan();
                msg.SetData(new GameServer.Proto.Protocol.CClanLeaveClan());
                OnlineMgr.Ins.Send(msg, true);
            }
        }

        /// <summary>
        /// 转交将军之位
        /// </summary>
        /// <param name="UserID"></param>
        public void QuestCClanTransferMaster(long UserID)
        {
            CClanTransferMaster msg = new CClanTransferMaster();
            msg.SetData(new GameServer.Proto.Protocol.CClanTransferMaster() { UserTarget = UserID });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 获取联盟日志
        /// </summary>
        public void QuestCClanGetClanLog()
        {
            CClanGetClanLog msg = new CClanGetClanLog();
            // Sends the time of the newest log already received (0 at first), which
            // OnSClanGetClanLog advances after each successful reply.
            msg.SetData(new GameServer.Proto.Protocol.CClanGetClanLog() { LastLogTime = LastWriteLogTime });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 派遣猎刃
        /// </summary>
        /// <param name="idCard">派遣出去的猎刃的id</param>
        public void QuestCClanRentOut(long idCard)
        {
            CClanRentOut msg = new CClanRentOut();
            msg.SetData(new GameServer.Proto.Protocol.CClanRentOut() { IDCard = idCard });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 猎刃归队
        /// </summary>
        /// <param name="idCard">要归队的猎刃</param>
        public void QuestCClanRegain(long idCard)
        {
            CClanRegain msg = new CClanRegain();
            msg.SetData(new GameServer.Proto.Protocol.CClanRegain() { IDCard = idCard });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 雇佣猎刃
        /// </summary>
        /// <param name="itemTarget">被雇佣的猎刃</param>
        public void QuestCClanHire(MsgItemCardPertain itemTarget)
        {
            CClanHire msg = new CClanHire();
            msg.SetData(new GameServer.Proto.Protocol.CClanHire() { Item = itemTarget });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 联盟升级
        /// </summary>
        public void QuestCClanUpLevel()
        {
            CClanUpLevel msg = new CClanUpLevel();
            msg.SetData(new GameServer.Proto.Protocol.CClanUpLevel());
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 联盟技能升级
        /// </summary>
        /// <param name="idSkill"></param>
        public void QuestCClanSkillUpLevel(int idSkill)
        {
            CClanSkillUpLevel msg = new CClanSkillUpLevel();
            msg.SetData(new GameServer.Proto.Protocol.CClanSkillUpLevel() { IDSkill = idSkill });
            OnlineMgr.Ins.Send(msg, true);
        }
        #region 响应事件
        /// <summary>
        /// 联盟数据初始化事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanAllData(SClanAllData msg)
        {
            // The received message becomes the cache itself, and RoleMgr's clan ID is synced from
            // it so both agree on current membership.
            ClanData = msg;
            RoleMgr.Ins.ClanID = ClanData.ClanID;
        }

        /// <summary>
        /// 刷新请求公会列表事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanGetClanList(SClanGetClanList msg)
        {
            if (msg.bSuccess == false)
            {
                return;
            }
            if (msg.Items == null)
            {
                Debug.LogError("ClanMgr ---->[OnSClanGetClanList]:  msg.Items is NULL!");
                return;
            }
            // Drops pages requested under a different filter than the current BFilter, for example
            // a reply still in flight after the user toggled the filter.
            if (msg.bFilterAllowJoin != BFilter)
            {
                return;
            }
            // Entries are appended in the message's dictionary enumeration order; ItemsClanList is
            // not de-duplicated, so a page received twice is listed twice.
            foreach (KeyValuePair<long, MsgClanSnapshot> kv in msg.Items)
            {
                ItemsClanList.Add(kv.Value);
            }
            if (OnClanGetClanListEvent != null)
            {
                OnClanGetClanListEvent(msg);
            }
        }

        /// <summary>
        /// 返回查找公会请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanFind(SClanFind msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("公会ID不存在");
                return;
            }
            // Stored before the event is raised, so subscribers can read ItemsFindResult or the
            // message.
            ItemsFindResult = msg.ItemResult;
            if (OnClanFindEvent != null)
            {
                OnClanFindEvent(msg);
            }
        }

        /// <summary>
        /// 返回创建公会请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanCreate(SClanCreate msg)
        {
            // A failed create only shows an alert; the success path raises the event without
            // touching ClanData.
            if (!msg.bSuccess)
            {
                AlertBox.Show("该联盟名字已经存在");
                return;
            }
            if (OnClanCreateEvent != null)
            {
                OnClanCreateEvent(msg);
            }
        }

        /// <summary>
        /// 返回加入公会请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanQuestJoin(SClanQuestJoin msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("申请成功",true);
                return;
            }
            AlertBox.Show("加入成功", true);
            if (OnClanQuestJoinEvent != null)
            {
                OnClanQuestJoinEvent(msg);
            }
        }

        /// <summary>
        /// 返回接受玩家加入公会请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanAgreeJoin(SClanAgreeJoin msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // The same reply covers two cases: another player being accepted into the player's
            // clan, or the player's own application being accepted.
            if (RoleMgr.Ins.RoleId != msg.UserTarget)
            {
                // The event fires only when an entry was actually removed, so a duplicate reply
                // does not raise it twice.
                if (ClanData.QuestList.ContainsKey(msg.UserTarget))
                {
                    ClanData.QuestList.Remove(msg.UserTarget);
                    if (OnClanAgreeJoinEvent != null)
                    {
                        OnClanAgreeJoinEvent(msg);
                    }
                }
            }
            else
            {
                if (OnClanAgreedJoinInEvent != null)
                {
                    OnClanAgreedJoinInEvent(msg);
                }
            }
        }
        
        /// <summary>
        /// 返回拒绝加入联盟事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanRejectJion(SClanRejectJion msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // As with agree, the event is only raised when the applicant was still pending.
            if (ClanData.QuestList.ContainsKey(msg.UserTarget))
            {
                Singleton<ClanMgr>.Instance.ClanData.QuestList.Remove(msg.UserTarget);
                if (OnClanRejectJoinEvent != null)
                {
                    OnClanRejectJoinEvent(msg);
                }
            }
        }

        /// <summary>
        /// 返回踢人请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanRemove(SClanRemove msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // When another member is kicked, that member is removed and the event fires only if
            // they were present in Items.
            if (RoleMgr.Ins.RoleId != msg.UserTarget)
            {
                if (ClanData.Items.ContainsKey(msg.UserTarget))
                {
                    ClanData.Items.Remove(msg.UserTarget);
                    if (OnClanKickOthersEven != null)
                    {
                        OnClanKickOthersEven(msg);
                    }
                }
            }
            else
            {
                // When the player is the one kicked, the clan state is reset first, then the event
                // and alert run, so subscribers already see an empty ClanData.
                UpdateDataByLeaveClan();
                if (OnClanSelfKickEven != null)
                {
                    OnClanSelfKickEven(msg);
                }
                AlertBox.Show("你被" + msg.strNameSour + "提出了联盟");
            }
        }

        /// <summary>
        /// 返回改变职务请求事件
        /// </summary>
        /// <param name="msg">返回改变职务请求事件</param>
        public void OnSClanChangeOfficial(SClanChangeOfficial msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            if (!ClanData.Items.ContainsKey(msg.UserTarget))
            {
                Debug.LogError("不存在该成员");
                return;
            }
            // Members are objects held in Items, so this assignment updates the cached member in
            // place.
            ClanData.Items[msg.UserTarget].Official = msg.EClanOfficial;
            if (OnClanChangeOfficialEven != null)
            {
                OnClanChangeOfficialEven(msg);
            }
        }

        /// <summary>
        /// 返回改变特殊设置请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanChangeSetup(SClanChangeSetup msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // Copies the three settings back from the reply rather than from the request values.
            ClanData.LimitAllowApply = msg.LimitAllowApply;
            ClanData.LimitLevel = msg.LimitLevel;
            ClanData.ImageID = msg.ClanImageID;
            if (OnClanChangeSetupEven != null)
            {
                OnClanChangeSetupEven(msg);
            }
        }

        /// <summary>
        /// 返回公告信息请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanNotice(SClanNotice msg)
        {
            // On failure the cached notice keeps its old text.
            if (!msg.bSuccess)
            {
                return;
            }
            ClanData.StrNotice = msg.strNotice;
            if (OnClanNoticeEvent != null)
            {
                OnClanNoticeEvent(msg);
            }
        }

        /// <summary>
        /// 返回发布邮件请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanSendMail(SClanSendMail msg)
        {
            // No bSuccess check here: every mail reply is forwarded to subscribers unchanged.
            if (OnClanSendMailEvent != null)
            {
                OnClanSendMailEvent(msg);
            }
        }

        /// <summary>
        /// 返回捐献请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanDonate(SClanDonate msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("捐献失败！", true);
                return;
            }
            // The donor may be any member, not only the player; their cached totals are
            // overwritten with the server values.
            if (!ClanData.Items.ContainsKey(msg.UserTarget))
            {
                Debug.LogError("不存在该成员");
                return;
            }
            MsgItemClanMember item = ClanData.Items[msg.UserTarget];
            item.CurContriBute = msg.CurContriBute;
            item.HisContriBute = msg.HisContriBute;
            item.SurplusContriBute = msg.SurplusContriBute;
            item.LastContributeTime = msg.LastContributeTime;

            // The clan's shared money comes from the same reply, so member and clan totals change
            // together.
            ClanData.Money = msg.ClanMoney;
            if (OnClanDonateEven != null)
            {
                OnClanDonateEven(msg);
            }
        }

        /// <summary>
        /// 当自己离开联盟时更新信息
        /// </summary>
        void UpdateDataByLeaveClan()
        {
            // Clears RoleMgr's clan ID and records the leave moment as DateTime.Now.Ticks, local
            // time in 100-nanosecond units.
            RoleMgr.Ins.ClanID = 0;
            RoleMgr.Ins.ClanLastLeave = DateTime.Now.Ticks;
            // Contribution totals must be read before ClanData is replaced below, since the new
            // empty instance holds no member entries. This requires the player's own entry in
            // Items.
            RoleMgr.Ins.SurplusContriBute = ClanData.Items[RoleMgr.Ins.RoleId].SurplusContriBute;
            RoleMgr.Ins.HisClanContriBute = ClanData.Items[RoleMgr.Ins.RoleId].HisContriBute;
            ClanData = new SClanAllData();
        }

        /// <summary>
        /// 返回解散请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanDissolve(SClanDissolve msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // A dissolve reply when the player is not in the cached member table is ignored, which
            // also keeps UpdateDataByLeaveClan from indexing a missing entry.
            if (!ClanData.Items.ContainsKey(RoleMgr.Ins.RoleId))
            {
                return;
            }
            // The rank is captured before UpdateDataByLeaveClan, which discards ClanData and with
            // it the member entry this check reads.
            bool bDissolve = false;
            if (ClanData.Items[RoleMgr.Ins.RoleId].Official == EnumClanOfficial.General)
            {
                bDissolve = true;
            }
            // The local clan state is reset in both branches; only the event depends on the
            // captured rank.
            UpdateDataByLeaveClan();
            if (bDissolve)
            {
                if (OnClanDissolveEven != null)
                {
                    OnClanDissolveEven(msg);
                }
            }
            else
            {
                GameDebug.LogError("解散公会出错。原因:你不是将军");
            }
        }

        /// <summary>
        /// 返回转交将军之位请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanTransferMaster(SClanTransferMaster msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            if (!ClanData.Items.ContainsKey(msg.UserTarget))
            {
                Debug.LogError("不存在该成员");
                return;
            }
            // The target becomes General and the source drops to the enum's default value.
            // UserSour is indexed without a presence check, so it must be in Items.
            ClanData.Items[msg.UserTarget].Official = EnumClanOfficial.General;
            ClanData.Items[msg.UserSour].Official = default(EnumClanOfficial);
            // NickName is read after the rank change, from the same target entry.
            AlertBox.Show("成功把将军转让给" + ClanData.Items[msg.UserTarget].NickName, true);
            if (OnClanTransferMasterEvent != null)
            {
                OnClanTransferMasterEvent(msg);
            }
        }

        /// <summary>
        /// 返回有人加入公会信息
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanMemData(SClanMemData msg)
        {
           //有人加入的信息
           if (ClanData.Items.ContainsKey(msg.Item.UserID))
           {
               // A join notice for an existing member is logged and skipped, so the member object
               // already cached is kept.
               Debug.LogError("已存在该成员");
               return;
           }
           // Stores the received member object under its own UserID, so Items stays keyed
           // consistently.
           ClanData.Items.Add(msg.Item.UserID, msg.Item);
            if (OnClanMemDataEven != null)
            {
                OnClanMemDataEven(msg);
            }
        }

        /// <summary>
        /// 返回离开请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanLeaveClan(SClanLeaveClan msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // A leave notice for someone not in Items is logged and ignored.
            if (!ClanData.Items.ContainsKey(msg.UserTarget))
            {
                Debug.LogError("已存在该成员");
                return;
            }
            if (RoleMgr.Ins.RoleId != msg.UserTarget)
            {
                // Another member left: only that entry is removed and the panel-update event
                // fires.
                ClanData.Items.Remove(msg.UserTarget);
                if (OnClanUpdatePanel != null)
                {
                    OnClanUpdatePanel(msg);
                }
            }
            else
            {
                // The player left: the clan state is reset before the alert and event, so
                // subscribers see ClanData already emptied.
                UpdateDataByLeaveClan();
                AlertBox.Show("退出成功");
                if (OnClanQuitEven != null)
                {
                    OnClanQuitEven(msg);
                }
            }
        }

        /// <summary>
        /// 更新申请列表
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanUpdateQuestList(SClanUpdateQuestList msg)
        {
            // bAdd selects add versus remove. The event fires only when QuestList actually
            // changes, so a duplicate add or a remove of an absent ID is silent.
            if (msg.bAdd)
            {
                if (ClanData.QuestList.ContainsKey(msg.UserId))
                {
                    return;
                }
                ClanData.QuestList.Add(msg.UserId, msg.item);
                if (OnClanUpdateQuestListEven != null)
                {
                    OnClanUpdateQuestListEven(msg);
                }
            }
            else
            {
                if (!ClanData.QuestList.ContainsKey(msg.UserId))
                {
                    return;
                }
                ClanData.QuestList.Remove(msg.UserId);
                if (OnClanUpdateQuestListEven != null)
                {
                    OnClanUpdateQuestListEven(msg);
                }
            }
        }

        /// <summary>
        /// 返回猎刃派遣请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanRentOut(SClanRentOut msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("派遣失败",true);
                return;
            }
            // Dispatches from any member update that member's hire table, but only the player's
            // own dispatch touches hero state or raises the event.
            if (!ClanData.Items.ContainsKey(msg.Item.IDUser))
            {
                return;
            }
            MsgItemClanMember tmpItemClanMember = ClanData.Items[msg.Item.IDUser];
            // A hire snapshot is built from four fields of the reply and keyed by card ID in the
            // owner's ItemsHire; HireCount keeps its default until OnSClanHire increments it.
            MsgItemCardSnapshotHire tmpCard = new MsgItemCardSnapshotHire();
            tmpCard.IDUser = msg.Item.IDUser;
            tmpCard.IDCard = msg.Item.IDCard;
            tmpCard.IDCardConfig = msg.Item.IDCardConfig;
            tmpCard.Level = msg.Item.Level;
            tmpItemClanMember.ItemsHire.Add(msg.Item.IDCard, tmpCard);

            if (RoleMgr.Ins.RoleId == msg.Item.IDUser)
            {
                // The player's own hero must be known to HeroMgr, because its status is set to
                // HireOut with no null check.
                HeroInfo hero = HeroMgr.Ins.GetHero(msg.Item.IDCard);
                hero.Status = EnumHeroStatus.HireOut;
                AlertBox.Show("派遣成功", true);

                if (OnClanRentOutEven != null)
                {
                    OnClanRentOutEven(msg);
                }
            }
        }
        
        /// <summary>
        /// 返回猎刃归队请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanRegain(SClanRegain msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            if (!ClanData.Items.ContainsKey(msg.Item.IDUser))
            {
                return;
            }
            MsgItemClanMember tmpItemClanMember = ClanData.Items[msg.Item.IDUser];
            // Removing the card from the owner's hire table is the inverse of OnSClanRentOut; a
            // missing card ID is simply not removed.
            tmpItemClanMember.ItemsHire.Remove(msg.Item.IDCard);

            if (RoleMgr.Ins.RoleId == msg.Item.IDUser)
            {
                // For the player's own card, the hero is returned to RUN status before the event
                // and alert.
                HeroInfo hero = HeroMgr.Ins.GetHero(msg.Item.IDCard);
                hero.Status = EnumHeroStatus.RUN;
                if (OnClanRegainEven != null)
                {
                    OnClanRegainEven(msg);
                }
                AlertBox.Show("归队成功");
            }
        }

        /// <summary>
        /// 返回猎刃雇佣请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanHire(SClanHire msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("派遣失败",true);
                return;
            }
            if (!ClanData.Items.ContainsKey(msg.Item.IDUser))
            {
                return;
            }
            MsgItemClanMember tmpItemClanMember = ClanData.Items[msg.Item.IDUser];
            // A hire reply only counts against a card already listed in the owner's ItemsHire;
            // unknown owners or cards are ignored, and no event is raised.
            if (!tmpItemClanMember.ItemsHire.ContainsKey(msg.Item.IDCard))
            {
                return;
            }
            MsgItemCardSnapshotHire tmpCardHire = tmpItemClanMember.ItemsHire[msg.Item.IDCard];
            // Each successful hire reply adds one; for example, two replies for the same card take
            // HireCount from 0 to 2.
            tmpCardHire.HireCount++;
        }

        /// <summary>
        /// 返回联盟升级请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanUpLevel(SClanUpLevel msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("升级失败", true);
                return;
            }
            // Money, level and the upgrade time all come from the reply, so the cache reflects the
            // server's deduction.
            ClanData.Money = msg.Money;
            ClanData.Level = msg.level;
            ClanData.LastUpLevelTime = msg.LastUpLevelTime;
            if (OnClanUpgradeEven != null)
            {
                OnClanUpgradeEven(msg);
            }
        }
        
        /// <summary>
        /// 返回联盟技能升级请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanSkillUpLevel(SClanSkillUpLevel msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("升级失败");
                return;
            }
            // The key is created with 0 first, so the assignment below works whether or not the
            // skill was learned before. Skill levels live on RoleMgr, not in ClanData.
            if (!RoleMgr.Ins.ItemsClanSkill.ContainsKey(msg.IDSkill))
            {
                RoleMgr.Ins.ItemsClanSkill.Add(msg.IDSkill, 0);
            }
            RoleMgr.Ins.ItemsClanSkill[msg.IDSkill] = msg.level;
            // After any skill level changes, every hero's stats are recomputed with the new table.
            UpdateAddPro();
            if (OnClanSkillUpLevelEven != null)
            {
                OnClanSkillUpLevelEven(msg);
            }
        }

        /// <summary>
        /// 返回联盟日志请求事件
        /// </summary>
        /// <param name="msg"></param>
        public void OnSClanGetClanLog(SClanGetClanLog msg)
        {
            // A failed reply is used as "no newer logs": the queue and timestamp stay as they are
            // and a separate event tells the UI.
            if (!msg.bSuccess)
            {
                Debug.Log("没有新的日志");
                if (OnClanLogFalseEven != null)
                {
                    OnClanLogFalseEven(msg);
                }
                return;
            }
            // New entries are appended after the ones already held, in the order the reply lists
            // them.
            foreach (MsgCLogInfo item in msg.logs)
            {
                logs.Enqueue(item);
            }
            // Advancing the timestamp makes the next QuestCClanGetClanLog send this reply's
            // LastLogTime instead of the older one.
            LastWriteLogTime = msg.LastLogTime;
            if (OnClanLogEven != null)
            {
                OnClanLogEven(msg);
            }
        }

        /// <summary>
        /// 更新技能加成
        /// </summary>
        public void UpdateAddPro()
        {
            // Runs over every hero HeroMgr returns, giving each one RoleMgr's skill table and
            // having RefreshCardInfo recompute its card data.
            List<HeroInfo> tmpHeroes = HeroMgr.Ins.GetAllList();
            foreach (HeroInfo item in tmpHeroes)
            {
                item.ItemsClanSkill = RoleMgr.Ins.ItemsClanSkill;
                item.RefreshCardInfo();
            }
        }
        #endregion
    }
}
