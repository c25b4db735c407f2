using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using cfg;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System;
using Assets.Scripts.MsgAlert;
using UnityEngine.SocialPlatforms.GameCenter;
using SCBAllData = GameServer.Proto.Protocol.SCBAllData;
using SCBGetClanLog = GameServer.Proto.Protocol.SCBGetClanLog;
using SCBGetStrongholdData = GameServer.Proto.Protocol.SCBGetStrongholdData;
using SCBJoin = GameServer.Proto.Protocol.SCBJoin;
using SCBMove = GameServer.Proto.Protocol.SCBMove;
using SCBRanking = GameServer.Proto.Protocol.SCBRanking;
using SCBRevive = GameServer.Proto.Protocol.SCBRevive;
using SCBSelfData = GameServer.Proto.Protocol.SCBSelfData;
using SCBStateChange = GameServer.Proto.Protocol.SCBStateChange;
using SCBStrongholdCamp = GameServer.Proto.Protocol.SCBStrongholdCamp;
using SCBTitleChange = GameServer.Proto.Protocol.SCBTitleChange;

namespace Assets.Scripts.League
{
    /// <summary>
    /// One decoded clan-battle log entry, built by GetLog from the parts of a "$$"-separated string
    /// in field order.
    /// </summary>
    public class CBLogItem
    {
        public int win;
        public int targetId;
        public int headCfgId;
        public string playerName;
        public int sex;
        public int level;
        public int vip;
        public int titleLevel;
    }

    public class CBMgr : Singleton<CBMgr>
    {
        public SCBAllData   CBAllData       {get; set;}
        public SCBSelfData  SelfData        {get; set;}
        public long LastStateChangeTime;
        /// <summary>
        /// Sent as LastLogTime by QuestCBGetClanLog and set to the TimeWrite of the last entry in
        /// each successful log reply; Init resets it to 0.
        /// </summary>
        public long LastWriteLogTime        {get; set;}
        /// <summary>
        /// Stays null until the first successful clan-log reply creates it, so GetLog expects that
        /// reply to have arrived.
        /// </summary>
        public List<MsgCLogInfo> logs       {get; set;}
        public List<SCBRankItem> mRanksJustice{get; set;}
        public List<SCBRankItem> mRanksRevenge{get; set;}
        public SCBRankItem selfRank         {get; set;}

        /// <summary>
        /// Each notify Action is invoked after a null check, once its handler has updated the
        /// cached state; listeners then read the fresh data from this object.
        /// </summary>
        public Action OnNotifyCommonLeague;
        public Action OnNotifySelfLeague;
        public Action OnNotifyJoinCamp;
        public Action OnNotifyNodeMove;
        public Action OnNotifyStateChange;
        public Action OnNotifyLog;
        public Action OnNotifyRevive;
        public Action OnNotifyRank;

        /// <summary>
        /// A second call would subscribe every handler again, so each incoming message would be
        /// processed twice.
        /// </summary>
        public void Init()
        {
            LastWriteLogTime = 0;
            CBAllData = new SCBAllData();
            SelfData = new SCBSelfData();
            MsgEx<SCBAllData>.handler += OnSCBAllData;
            MsgEx<SCBSelfData>.handler += OnSCBSelfData;
            MsgEx<SCBStateChange>.handler += OnSCBStateChange;
            MsgEx<SCBJoin>.handler += OnSCBJoin;
            MsgEx<SCBGetStrongholdData>.handler += OnSCBGetStrongholdData;
            MsgEx<SCBMove>.handler += OnSCBMove;
            MsgEx<SCBRevive>.handler += OnSCBRevive;
            MsgEx<SCBStrongholdCamp>.handler += OnSCBStrongholdCamp;
            MsgEx<SCBTitleChange>.handler += OnSCBTitleChange;
            MsgEx<SCBGetClanLog>.handler += OnSCBGetClanLog;
            MsgEx<SCBRanking>.handler += OnSCBRanking;
        }

        public void QuestCCBAllData()
        {
            // The request carries no fields; the answer arrives through OnSCBAllData.
            NetMsg.CCBAllData m = new NetMsg.CCBAllData();
            m.SetData(new GameServer.Proto.Protocol.CCBAllData());
            OnlineMgr.Ins.Send(m);
        }

        public void QuestCCBJoin(EnumCBCamp tmpCamp)
        {
            NetMsg.CCBJoin m = new NetMsg.CCBJoin();
            m.SetData(new GameServer.Proto.Protocol.CCBJoin { eCamp = tmpCamp });
            OnlineMgr.Ins.Send(m);
        }

        public void CCBGetStrongholdData(EnumCBCamp tmpCamp)
        {
            NetMsg.CCBGetStrongholdData m = new NetMsg.CCBGetStrongholdData();
            m.SetData(new GameServer.Proto.Protocol.CCBGetStrongholdData { eCamp = tmpCamp});
            OnlineMgr.Ins.Send(m);
        }

        /// <summary>
        /// IsCost is sent as bCost; the outcome comes back through OnSCBMove.
        /// </summary>
        public void CCBMove(int MoveIDStrongholdCamp, bool IsCost)
        {
            NetMsg.CCBMove m = new NetMsg.CCBMove();
            m.SetData(new GameServer.Proto.Protocol.CCBMove { bCost = IsCost, IDStronghold = MoveIDStrongholdCamp });
            OnlineMgr.Ins.Send(m);
        }

        public void CCBRevive(bool IsCost)
        {
            NetMsg.CCBRevive m = new NetMsg.CCBRevive();
            m.SetData(new GameServer.Proto.Protocol.CCBRevive { bCost = IsCost});
            OnlineMgr.Ins.Send(m);
        }

        public void QuestCBGetClanLog()
        {
            NetMsg.CCBGetClanLog m = new NetMsg.CCBGetClanLog();
            // Before any log has arrived this sends 0.
            m.SetData(new GameServer.Proto.Protocol.CCBGetClanLog { LastLogTime = LastWriteLogTime});
            OnlineMgr.Ins.Send(m);
        }

        public void QuestCCBRanking(int pageIndex, int pageSize, EnumCBCamp GetCamp)
        {
            NetMsg.CCBRanking m = new NetMsg.CCBRanking();
            m.SetData(new GameServer.Proto.Protocol.CCBRanking {eCamp = GetCamp, PageIndex = pageIndex, PageSize = pageSize});
            OnlineMgr.Ins.Send(m);
        }

        public void OnSCBAllData(SCBAllData msg)
        {
            CBAllData = msg;
            // The message is stored before the count check, so a reply without exactly three clan
            // items still replaces CBAllData; only the notification is skipped.
            if (CBAllData.itemsClan.Count != 3)
            {
                Debug.LogError("wrong count");
                return;
            }
            if (OnNotifyCommonLeague != null)
            {
                OnNotifyCommonLeague();
            }
        }

        public void OnSCBSelfData(SCBSelfData msg)
        {
            SelfData = msg;
            if (OnNotifySelfLeague != null)
            {
                OnNotifySelfLeague();
            }
        }

        public void OnSCBStateChange(SCBStateChange msg)
        {
            // Entering Casting sets bPlay only when the clan's last joined battle matches the
            // current one, for example BattleID 7 and CBLastBattleID 7, and otherwise leaves it as
            // it was; every other state clears bPlay.
            CBAllData.eState = msg.eState;
            if (CBAllData.eState == EnumCBState.CBState_Casting)
            {
                if (Singleton<ClanMgr>.Instance.ClanData.CBLastBattleID == CBAllData.BattleID)
                {
                    SelfData.bPlay = true;
                }
            }
            else
            {
                SelfData.bPlay = false;
            }
            
            if (OnNotifyStateChange != null)
            {
                OnNotifyStateChange();
            }

            Debug.LogWarning("cur state = " + CBAllData.eState.ToString());
        }

        public void OnSCBJoin(SCBJoin msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // On success the joined battle ID and camp go into ClanMgr, where CheckJoin,
            // CheckPlayCBGame and GetSelfCamp read them.
            Singleton<ClanMgr>.Instance.ClanData.CBLastBattleID = msg.CBLastBattleID;
            Singleton<ClanMgr>.Instance.ClanData.CBCamp = msg.eCamp;
            if (OnNotifyJoinCamp != null)
            {
                OnNotifyJoinCamp();
            }
        }

        public void OnSCBGetStrongholdData(SCBGetStrongholdData msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            // The stronghold ID is used directly as a list index and the camp enum as an index
            // into ItemsCamp. Snapshots are merged by key: keys already present keep their old
            // value and only new ones are added, so receiving three snapshots of which two are
            // known gives newCount 1 and a notification.
            MsgItemCBStronghold node = CBAllData.itemsStronghold[msg.IDStronghold];
            MsgCampActorSnapshotList campList = node.ItemsCamp[(int)msg.eCamp];
            int newCount = 0;
            foreach (var snap in msg.Items)
            {
                if (campList.Items.ContainsKey(snap.Key))
                {
                    continue;
                }
                campList.Items.Add(snap.Key, snap.Value);
                newCount++;
            }

            if (newCount == 0)
            {
                return;
            }
            if (OnNotifyCommonLeague != null)
            {
                OnNotifyCommonLeague();
            }
        }

        public void OnSCBMove(SCBMove msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("移动失败");
                return;
            }

            // The bound check guards the index; when it holds, the local role is removed from its
            // own camp's list at the source stronghold. The destination is not updated here, and
            // the notification fires whether or not the removal happened.
            if (msg.IDStrongholdSour < CBAllData.itemsStronghold.Count)
            {
                MsgItemCBStronghold nodeSour = CBAllData.itemsStronghold[msg.IDStrongholdSour];

                nodeSour.ItemsCamp[(int)GetSelfCamp()].Items.Remove(Singleton<Role.RoleMgr>.Instance.RoleId);
            }

            if (OnNotifyNodeMove != null)
            {
                OnNotifyNodeMove();
            }
        }

        public void OnSCBRevive(SCBRevive msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("复活失败");
                return;
            }
            if (OnNotifyRevive != null)
            {
                OnNotifyRevive();
            }
        }

        public void OnSCBStrongholdCamp(SCBStrongholdCamp msg)
        {
            // Changing a stronghold's owner camp here also changes what GetCrystalProduceNum
            // counts.
            MsgItemCBStronghold node = CBAllData.itemsStronghold[msg.IDStronghold];
            node.eCamp = msg.eCamp;

            if (OnNotifyCommonLeague != null)
            {
                OnNotifyCommonLeague();
            }
        }

        public void OnSCBTitleChange(SCBTitleChange msg)
        {

        }

        public void OnSCBGetClanLog(SCBGetClanLog msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            if (logs == null)
            {
                logs = new List<MsgCLogInfo>();
            }
            // Each reply replaces the list rather than appending. LastWriteLogTime ends as the
            // TimeWrite of the last entry in message order, and an empty reply leaves it
            // unchanged.
            logs.Clear();
            foreach (var l in msg.logs)
            {
                logs.Add(l);
                LastWriteLogTime = l.TimeWrite;       
            }
            if (OnNotifyLog != null)
            {
                OnNotifyLog();
            }
        }

        public void OnSCBRanking(SCBRanking msg)
        {
            // Items are kept per camp; for any other camp value no list is stored, but selfRank is
            // still overwritten and the notification still fires.
            if(msg.eCamp == EnumCBCamp.CBCamp_Justice)
            {
                mRanksJustice = msg.Items;
            }
            else if(msg.eCamp == EnumCBCamp.CBCamp_Revenge)
            {
                mRanksRevenge = msg.Items;
            }
            selfRank = msg.Self;
            if(OnNotifyRank != null)
            {
                OnNotifyRank();
            }
        }

        public EnumCBCamp GetSelfCamp()
        {
            return Singleton<ClanMgr>.Instance.ClanData.CBCamp;
        }

        /// <summary>
        /// True only when a battle exists (nonzero BattleID) and the clan's last joined battle ID
        /// equals it.
        /// </summary>
        public bool CheckJoin()
        {
            if (CBAllData.BattleID == 0)
            {
                return false;
            }
            if (CBAllData.BattleID != Singleton<ClanMgr>.Instance.ClanData.CBLastBattleID)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds two conditions to CheckJoin: the battle must be in the Casting state and
        /// SelfData.bPlay, set by OnSCBStateChange, must be true.
        /// </summary>
        public bool CheckPlayCBGame()
        {
            if (CBAllData.BattleID == 0)
            {
                return false;
            }
            if (CBAllData.eState != EnumCBState.CBState_Casting)
            {
                return false;
            }
            if (CBAllData.BattleID != Singleton<ClanMgr>.Instance.ClanData.CBLastBattleID)
            {
                return false;
            }
            return SelfData.bPlay;
        }

        public List<CBLogItem> GetLog()
        {
            List<CBLogItem> logItems = new List<CBLogItem>();
            foreach(var kv in logs)
            {
                string log = kv.Item;
                string[] seps = { "$$" };
                // "$$"分隔字符串
                string[] arr = log.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                // RemoveEmptyEntries drops empty pieces, so an empty or separator-only log is
                // skipped. Any other entry is read as at least eight parts in the fixed order of
                // CBLogItem's fields, with every part except the name parsed by int.Parse.
                if (arr.Length == 0)
                {
                    continue;
                }
                CBLogItem uiItem = new CBLogItem();
                uiItem.win = int.Parse(arr[0]);
                uiItem.targetId = int.Parse(arr[1]);
                uiItem.headCfgId = int.Parse(arr[2]);
                uiItem.playerName = arr[3];
                uiItem.sex = int.Parse(arr[4]);
                uiItem.level = int.Parse(arr[5]);
                uiItem.vip = int.Parse(arr[6]);
                uiItem.titleLevel = int.Parse(arr[7]);
                logItems.Add(uiItem);
            }
            return logItems;
        }

        /// <summary>
        /// Adds the ProduceCount of every stronghold among the first NodeNum whose owner camp
        /// equals the player's camp. The config ID is the list index plus one, so owning
        /// strongholds 0 and 2 sums configs 1 and 3.
        /// </summary>
        public int GetCrystalProduceNum()
        {
            int CrystalProduceNum = 0;
            for (int i = 0; i < UILeagueWarMap.NodeNum; i++)
            {
                if (Singleton<CBMgr>.Instance.GetSelfCamp() == Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[i].eCamp)
                {
                    CrystalProduceNum += CfgGenericity<CClanStrongholdCfg>.Get(i + 1).ProduceCount;
                }
            }
            return CrystalProduceNum;
        }
    }
}
