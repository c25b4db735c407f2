// Stand-in game server: the fights other than stages and the arena — dungeon stage (C5), mine rob and revenge (E4),
// league war attack (G3), spar with a friend or a chat speaker (F1, F3, CChallengeOk): who defends at CBtStart, what
// CBtResult applies to the player state and pushes. Defenders are the teams the server already holds (another
// player's formation, an arena opponent's team, a league war member's team) or the stage's monster rows.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using J = GameServer.Proto.Protocol.JJC;
using P = GameServer.Proto.Protocol;
using W = Assets.Scripts.NetMsg;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 联盟战参战者（非登录玩家）的阵容：成员 id → 武将 </summary>
        public readonly Dictionary<long, List<P.BattleArmyInfo>> CBTeams = new Dictionary<long, List<P.BattleArmyInfo>>();
        /// <summary> 联盟战击败一名对手所得的联盟贡献 </summary>
        public const int CBWinContribution = 10;

        void RegisterFights()
        {
            // 聊天里点发言人“切磋”：对方在且允许切磋
            On(new W.Chat.CChallengeOk(), (c, m) =>
            {
                Player t = Find(m.Id);
                c.Send(new W.Chat.SChallengeOk { Data = { Result = t != null && t != c.Player && t.AllowChallenge } });
            });
        }

        /// <summary> 上阵武将的出战信息 </summary>
        static List<P.BattleArmyInfo> FormationArmies(Player o, bool auto)
        {
            List<P.BattleArmyInfo> armies = new List<P.BattleArmyInfo>();
            foreach (P.Troop t in o.Formation.Troops)
            {
                P.Hero h = o.Heroes.First(x => x.HeroId == t.HeroId);
                armies.Add(new P.BattleArmyInfo { Id = h.HeroId, CfgId = h.TypeId, Lv = h.Level, IsHero = true, PositionBuZhen = (int)t.PositionBuZhen, Auto = auto, ZhanFa = 1, Skills = HeroSkills(h) });
            }
            return armies;
        }

        /// <summary> 某人（玩家、竞技场对手、联盟战参战者）的阵容；没有则 null </summary>
        List<P.BattleArmyInfo> TeamOf(long id)
        {
            Player o = Find(id);
            List<P.BattleArmyInfo> team;
            if (o != null && o.Formation.Troops.Count > 0) return FormationArmies(o, false);
            return ArenaTeams.TryGetValue(id, out team) || CBTeams.TryGetValue(id, out team) ? team : null;
        }

        /// <summary> 抢矿、复仇、切磋、联盟战的守方；战役返回当前关卡（守方为该关的怪物） </summary>
        int FightDefenders(Player p, P.CBtStart m, P.SBtStart s)
        {
            long opponent = m.RobFactory != null ? m.RobFactory.RobeeId : m.FriendBt != null ? m.FriendBt.FriendId : 0;
            if (m.CBBt != null && LeagueTarget(p, m.CBBt.IDTarget, s)) opponent = m.CBBt.IDTarget;
            List<P.BattleArmyInfo> team = opponent != 0 ? TeamOf(opponent) : null;
            if (team != null)
            {
                s.SceneId = 1;
                s.Defenders.AddRange(team);
            }
            return m.ZhanYi != null ? DungeonStage(p, m.ZhanYi, s) : 0;
        }

        /// <summary> 抢矿、复仇、战役、联盟战、切磋的结算 </summary>
        void FightResult(Client c, P.CBtResult m, P.SBtResult r)
        {
            if (m.BattleType == EnumBattleType.ZhanYi) DungeonResult(c, m, r);
            if (m.BattleType == EnumBattleType.RobFactory) RobResult(c, m, r);
            if (m.BattleType == EnumBattleType.ClansBattle && m.CBResult != null) LeagueResult(c, m.CBResult.IDTarget, m.AttackerWin);
        }

        #region 战役：当前关卡、武将血量（客户端在战斗里按血量折算）、进度

        /// <summary> 战役的关卡 id 列表（DungeonCfg：关卡*等级|...） </summary>
        static List<int> DungeonStages(int id)
        {
            string[] row;
            return Table("DungeonCfg").TryGetValue(id, out row) ? Parts(row[4]).Select(a => a[0]).ToList() : new List<int>();
        }

        /// <summary> 打战役的下一关：进行中的战役接着打（血量为记下的），新开的按客户端报的武将（满血）记下 </summary>
        int DungeonStage(Player p, P.ZhanYi z, P.SBtStart s)
        {
            P.MsgTBattleStageSave sent = z.SelStage != null ? z.SelStage.StageInfo : null, save = null;
            List<int> stages = DungeonStages(sent != null ? sent.ID : 0);
            if (stages.Count > 0 && !p.Dungeons.TryGetValue(sent.ID, out save) && p.DungeonHookCount > 0)
            {
                p.Dungeons[sent.ID] = save = new P.MsgTBattleStageSave { ID = sent.ID, heros = sent.heros };
                p.DungeonHookCount--;   // 新开一场战役用掉一次今日的挑战机会
            }
            bool ok = save != null && save.IndexCur < stages.Count;
            s.DungeonSelStage = new P.SDungeonSelStage { bSuccess = ok, HookCount = p.DungeonHookCount, StageInfo = save };
            return ok ? stages[save.IndexCur] : 0;
        }

        /// <summary> 战役结算：记下武将剩余血量，胜则扣军令、得该关的掉落与经验并进到下一关；推送进度与历史进度 </summary>
        void DungeonResult(Client c, P.CBtResult m, P.SBtResult r)
        {
            P.MsgTBattleStageSave sent = m.msgDungeonResult != null ? m.msgDungeonResult.StageInfo : null, save;
            if (sent == null || !c.Player.Dungeons.TryGetValue(sent.ID, out save) || save.IndexCur >= DungeonStages(save.ID).Count) return;
            List<int> stages = DungeonStages(save.ID);
            string[] stage = Table("StageCfg")[stages[save.IndexCur]];
            r.StageInfo = new P.StageInfoes { StageId = stages[save.IndexCur], ChapteId = int.Parse(stage[1]) };
            if (m.AttackerWin) StageWin(c, m, r, stage, false);   // 战役界面按该关显示的军令与掉落
            foreach (P.MsgTBattleHeroSnapshoot h in sent.heros.Values) save.heros[h.HeroID] = new P.MsgTBattleHeroSnapshoot { HeroID = h.HeroID, Blood = h.Blood };
            if (m.AttackerWin) save.IndexCur++;
            P.MsgTBattleStageInfo plan;
            if (!c.Player.DungeonPlans.TryGetValue(save.ID, out plan)) c.Player.DungeonPlans[save.ID] = plan = new P.MsgTBattleStageInfo { ID = save.ID };
            plan.IndexHis = Math.Max(plan.IndexHis, save.IndexCur);
            plan.bPass = plan.bPass || save.IndexCur == stages.Count;
            c.Send(new W.SDungeonResult { Data = { StageInfo = save } });
            c.Send(new W.SDungeonUpdatePlan { Data = { Plan = plan } });
        }

        #endregion

        #region 抢矿与复仇

        /// <summary> 抢一座矿可得的水晶（掠夺对象、仇人的信息里给出的数） </summary>
        static int RobGain(J.SOpponent o) { return o.Lv * 10; }

        /// <summary> 抢矿（复仇同：对象是仇人）胜：得对方信息里的水晶，记一次掠夺胜利（矿场的“掠夺胜利 n/5”），报了仇的仇人离开名单 </summary>
        void RobResult(Client c, P.CBtResult m, P.SBtResult r)
        {
            J.SOpponent o = ArenaPlayers.FirstOrDefault(x => x.Id == m.RobeeId);
            if (o == null || !m.AttackerWin) return;
            c.Player.Mine.SuccessRobTimes++;
            c.Player.Mine.RevengerInfos.RemoveAll(x => x.RevengerId == o.Id);
            ShopPay(c, RolePropertysType.LiangShi, -RobGain(o));
            r.AwardItems[EnumRewardType.HuoBi] = new List<P.AwardItem> { new P.AwardItem { AwardType = EnumRewardType.HuoBi, CfgId = (int)RolePropertysType.LiangShi, AwardNum = RobGain(o) } };
        }

        #endregion

        #region 联盟战：攻击据点上的对手

        /// <summary> 参战者所在的联盟战阵营的联盟成员 </summary>
        P.MsgItemClanMember CBMember(long id, out EnumCBCamp camp)
        {
            P.SClanAllData clan = Clans.Values.FirstOrDefault(k => k.CBLastBattleID == CBBattleID && k.Items.ContainsKey(id));
            camp = clan != null ? clan.CBCamp : EnumCBCamp.eNull;
            return clan != null ? clan.Items[id] : null;
        }

        /// <summary> 攻击开战：双方都在这场战争里且活着（否则客户端提示对手已死亡） </summary>
        bool LeagueTarget(Player p, long target, P.SBtStart s)
        {
            EnumCBCamp mine, theirs;
            P.MsgItemClanMember attacker = CBMember(p.Role.Id, out mine), rival = CBMember(target, out theirs);
            bool ok = CBState == EnumCBState.CBStateBegin && attacker != null && rival != null && mine != theirs
                && CBSelf(p.Role.Id, mine).eState != EnumCBActorState.eDie && CBSelf(target, theirs).eState != EnumCBActorState.eDie && TeamOf(target) != null;
            s.CBBtStartResult = new P.SCBBtStartResult { bSuccess = ok, IDTarget = target, IDStronghold = ok ? CBSelf(target, theirs).IDStronghold : 0 };
            return ok;
        }

        /// <summary> 攻击结算：败者阵亡（回本阵营复活点，可复活），胜者得贡献；据点上没有活着的对手则归胜方阵营；记战报 </summary>
        void LeagueResult(Client c, long target, bool win)
        {
            EnumCBCamp mine, theirs;
            P.MsgItemClanMember rival = CBMember(target, out theirs);
            if (CBMember(c.Player.Role.Id, out mine) == null || rival == null) return;
            P.SCBSelfData me = CBSelf(c.Player.Role.Id, mine), them = CBSelf(target, theirs), loser = win ? them : me;
            int node = them.IDStronghold;
            loser.eState = EnumCBActorState.eDie;
            loser.LastDieTime = DateTime.Now.Ticks;
            loser.IDStronghold = (win ? theirs : mine) == EnumCBCamp.eB ? 15 : 14;
            if (win)
            {
                me.CBContribution += CBWinContribution;
                bool held = Clans.Values.Where(k => k.CBLastBattleID == CBBattleID && k.CBCamp == theirs).SelectMany(k => k.Items.Keys)
                    .Any(id => CBActors.ContainsKey(id) && CBActors[id].IDStronghold == node && CBActors[id].eState != EnumCBActorState.eDie);
                if (!held && CBNodes[node] != mine)
                {
                    CBNodes[node] = mine;
                    lock (mClients) foreach (Client o in mClients) if (o.Player != null) o.Send(Wrap(new W.SCBStrongholdCamp(), new P.SCBStrongholdCamp { IDStronghold = node, eCamp = mine }));
                }
            }
            CBLogs.Add(new P.MsgCLogInfo(string.Join("$$", win ? 1 : 0, rival.UserID, rival.ImageHeadID, rival.NickName, rival.Sex ? 1 : 0, rival.Level, rival.VipLv, them.TitleLevel)));
            Reply(c, new W.SCBAllData(), CBAll());
            Reply(c, new W.SCBSelfData(), me);
        }

        #endregion
    }
}
