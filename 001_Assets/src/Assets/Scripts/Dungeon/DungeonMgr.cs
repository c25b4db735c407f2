/*
 * Keeps the client's copy of dungeon progress: the stages currently in play with their hero health
 * snapshots (Items), per-stage progress and pass flags (AllStagePlan), the hook count and the
 * refresh cost data. Init must run first, because it creates both dictionaries and subscribes the
 * server-reply handlers. The C* methods wrap a protocol payload and send it through OnlineMgr, and
 * the matching OnS* handlers apply the replies to the stored state and then raise the Action
 * callbacks. IsPassed combines the dungeon config table, AllStagePlan and the role level to decide
 * whether a stage's unlock conditions are met.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using cfg;
using SDungeonCancel = GameServer.Proto.Protocol.SDungeonCancel;
using SDungeonGetList = GameServer.Proto.Protocol.SDungeonGetList;
using SDungeonResult = GameServer.Proto.Protocol.SDungeonResult;
using SDungeonSelStage = GameServer.Proto.Protocol.SDungeonSelStage;
using SDungeonUpdatePlan = GameServer.Proto.Protocol.SDungeonUpdatePlan;
namespace Assets.Scripts.Dungeon
{
    public class DungeonMgr : Singleton<DungeonMgr>
    {
        /// <summary>
        /// Raised at the end of OnSGetList, after Items and AllStagePlan are fully rebuilt; it is
        /// null-checked, so having no subscriber is allowed.
        /// </summary>
        public System.Action OnGetDungeonData;
        /// <summary>
        /// Raised only when OnSCancel actually removed a stage; a cancel for an unknown ID raises
        /// nothing.
        /// </summary>
        public System.Action OnResetChoice;
        /// <summary>
        /// Raised only after a successful stage-select reply, once HookCount and the stage entry
        /// have been updated.
        /// </summary>
        public System.Action OnEnterStageNotify;
        public int CostRefreeshCount
        {
            get;
            set;
        }
        public long CostRefreeshTime
        {
            get;
            set;
        }
        //已选关卡
        public Dictionary<int, MsgTBattleStageSave> Items
        {
            get;
            set;
        }
        /// <summary>
        /// Keyed by stage ID; IsPassed also looks it up with a dungeon's UnlockCondition as the
        /// key.
        /// </summary>
        public Dictionary<int, MsgTBattleStageInfo> AllStagePlan
        {
            get;
            set;
        }
        public int HookCount
        {
            get;
            set;
        }
        public int CurSelWarIndex
        {
            get;
            set;
        }
        public int CurSelStageIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Call once before any reply arrives; a second call would subscribe each handler again, so
        /// every reply would be applied twice, and the stored dictionaries would be replaced with
        /// empty ones.
        /// </summary>
        public void Init( )
        {
            Items = new Dictionary<int, MsgTBattleStageSave>( );
            AllStagePlan = new Dictionary<int, MsgTBattleStageInfo>( );
            MsgEx<SDungeonCancel>.handler += OnSCancel;
            MsgEx<SDungeonGetList>.handler += OnSGetList;
            MsgEx<SDungeonResult>.handler += OnSDungeonResult;
            MsgEx<SDungeonSelStage>.handler += OnSDungeonSelStage;
            MsgEx<SDungeonUpdatePlan>.handler += OnSDungeonUpdatePlan;
        }
        //请求地下城数据
        public void CGetList()
        {
            Assets.Scripts.NetMsg.CDungeonGetList request = new Assets.Scripts.NetMsg.CDungeonGetList();
            GameServer.Proto.Protocol.CDungeonGetList msgdata = new GameServer.Proto.Protocol.CDungeonGetList( );
            // The payload must be attached with SetData before Send; the reply comes back through
            // OnSGetList.
            request.SetData( msgdata );
            OnlineMgr.Ins.Send( request );
        }
        //请求进入战斗
        public void CSelStage(MsgTBattleStageSave selStageInfo)
        {
            Assets.Scripts.NetMsg.CDungeonSelStage request = new Assets.Scripts.NetMsg.CDungeonSelStage( );
            // The caller's save object is sent as the payload; the reply is handled by
            // OnSDungeonSelStage.
            GameServer.Proto.Protocol.CDungeonSelStage msgdata = new GameServer.Proto.Protocol.CDungeonSelStage { StageInfo = selStageInfo };
            request.SetData( msgdata );
            OnlineMgr.Ins.Send( request );
        }
        //请求放弃战斗
        public void CCancel( int IDDungeon )
        {
            Assets.Scripts.NetMsg.CDungeonCancel request = new Assets.Scripts.NetMsg.CDungeonCancel( );
            // The reply is handled by OnSCancel, which removes the stage with the returned ID.
            GameServer.Proto.Protocol.CDungeonCancel msgdata = new GameServer.Proto.Protocol.CDungeonCancel { ID = IDDungeon };
            request.SetData( msgdata );
            OnlineMgr.Ins.Send( request );
        }
        //回复地下城数据
        public void OnSGetList(SDungeonGetList msg)
        {
            CostRefreeshCount = msg.CostRefreeshCount;
            CostRefreeshTime = msg.CostRefreeshTime;
            HookCount = msg.HookCount;
            // Cleared first, so stages missing from the reply are dropped rather than kept from
            // earlier data.
            Items.Clear();
            foreach (var it in msg.Items)
            {
                // Fresh objects are filled field by field, so only ID, IndexCur and each hero's
                // HeroID and Blood are carried over.
                MsgTBattleStageSave StageSave = new MsgTBattleStageSave();
                StageSave.ID = it.Value.ID;
                StageSave.IndexCur = it.Value.IndexCur;
                //生成英雄
                foreach (var hero in it.Value.heros)
                {
                    MsgTBattleHeroSnapshoot heroInfo = new MsgTBattleHeroSnapshoot();
                    heroInfo.HeroID = hero.Value.HeroID;
                    heroInfo.Blood = hero.Value.Blood;
                    StageSave.heros.Add(heroInfo.HeroID, heroInfo);
                }

                // Dictionary.Add throws ArgumentException if two entries in the reply carry the
                // same ID.
                Items.Add( StageSave.ID, StageSave);
            }
            //所有关卡
            AllStagePlan.Clear();
            foreach (var it in msg.AllStagePlan)
            {
                MsgTBattleStageInfo stageInfo = new MsgTBattleStageInfo();
                stageInfo.ID = it.Value.ID;
                stageInfo.IndexHis = it.Value.IndexHis;
                stageInfo.bPass = it.Value.bPass;
                // Same duplicate-ID rule as Items: a repeated ID throws.
                AllStagePlan.Add(stageInfo.ID, stageInfo);
            }
            if ( OnGetDungeonData != null )
                OnGetDungeonData();
        }
        //回复关卡放弃成功
        public void OnSCancel( SDungeonCancel msg )
        {
            int IDDungeon = msg.ID;
            // An unknown ID returns without changing state or raising OnResetChoice.
            if (false == Items.ContainsKey(IDDungeon))
            {
                return;
            }

            Items.Remove(IDDungeon);
            if ( OnResetChoice != null )
                OnResetChoice();
        }
        /// <summary>
        /// Upserts one stage. Existing hero entries are overwritten and heroes missing from data
        /// are kept. For example, stored heroes {1, 2} merged with incoming {2, 3} give {1, 2, 3},
        /// with 2 and 3 holding the new Blood.
        /// </summary>
        void UpdateStageInfo( MsgTBattleStageSave data)
        {
            int IDDungeon = data.ID;
            MsgTBattleStageSave StageSave;
            if (false == Items.TryGetValue(IDDungeon, out StageSave))
            {
                StageSave = new MsgTBattleStageSave();
                Items.Add(IDDungeon, StageSave);
            }
            StageSave.ID = data.ID;
            StageSave.IndexCur = data.IndexCur;
            //生成英雄
            foreach (var hero in data.heros)
            {
                MsgTBattleHeroSnapshoot heroInfo;
                if (false == StageSave.heros.TryGetValue(hero.Value.HeroID, out heroInfo))
                {
                    heroInfo = new MsgTBattleHeroSnapshoot();
                    StageSave.heros.Add(hero.Value.HeroID, heroInfo);
                }
                heroInfo.HeroID = hero.Value.HeroID;
                heroInfo.Blood = hero.Value.Blood;
            }
        }
        //推送当前关卡状态
        public void OnSDungeonResult( SDungeonResult msg )
        {
            // Updates the stage but raises no callback, so listeners must read Items themselves.
            UpdateStageInfo(msg.StageInfo);
        }
        //回复进入推进副本
        public void OnSDungeonSelStage( SDungeonSelStage msg )
        {
            // On failure, nothing is updated and OnEnterStageNotify is not raised.
            if (false == msg.bSuccess)
            {
                return;
            }
            // State is updated before the notify below, so listeners entering battle see the new
            // hook count and stage.
            HookCount = msg.HookCount;
            UpdateStageInfo(msg.StageInfo);
            //进入战斗
            if ( OnEnterStageNotify != null )
                OnEnterStageNotify();
        }
        /// <summary>
        /// Upserts one entry of AllStagePlan, copying only IndexHis and bPass; it raises no
        /// callback.
        /// </summary>
        public void OnSDungeonUpdatePlan( SDungeonUpdatePlan msg )
        {
            MsgTBattleStageInfo stageInfo;
            if (false == AllStagePlan.TryGetValue(msg.Plan.ID, out stageInfo))
            {
                stageInfo = new MsgTBattleStageInfo();
                stageInfo.ID = msg.Plan.ID;
                AllStagePlan.Add(stageInfo.ID, stageInfo);
            }
            stageInfo.IndexHis = msg.Plan.IndexHis;
            stageInfo.bPass = msg.Plan.bPass;
        }
        //检查前置章节或者玩家等级是否达到通过条件
        public bool IsPassed(int cfgId)
        {
            cfg.DungeonCfg dungeonConfig = null;
            //通过cfg-stage关卡cfg找到对应的dungeoncfg
            foreach (var dungeon in cfg.CfgGenericity<cfg.DungeonCfg>.AllList)
            {
                foreach(var stage in dungeon.StageInfo)
                {
                    if (stage.IDStage == cfgId)
                    {
                        dungeonConfig = dungeon;
                        break;
                    }
                }
                if (dungeonConfig != null)
                    break;
            }
			// A stage ID that no dungeon lists is treated as locked.
			if (dungeonConfig == null)
				return false;
            //前置章节是否打过
            if (dungeonConfig.UnlockCondition > 0)
            {
                // A positive UnlockCondition is the key of a prerequisite entry, which must exist
                // and have bPass set. With UnlockCondition 3, a missing key 3 or an entry with
                // bPass false both give false.
                if (DungeonMgr.Instance.AllStagePlan.ContainsKey(dungeonConfig.UnlockCondition))
                {
                    if (!DungeonMgr.Instance.AllStagePlan[dungeonConfig.UnlockCondition].bPass)
                    {
                        return false;
                    }
                }else
                    return false;
                                        
            }
            //玩家当前等级是否符合要求
            if (Role.RoleMgr.Instance.Level < dungeonConfig.ActorLv)
            {
                // Level below ActorLv fails; with Level 20 and ActorLv 25 the result is false, and
                // with Level 25 it passes.
                return false;
            }
            return true;
        }
    }
}
