// Stand-in game server: the arena fight (G1) — CBtStart with JjcBt → the opponent's heroes defend; CBtResult (Jjc) → points, chances, log.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.JJc;
using Assets.Scripts.NetMsg.Role;
using GameServer.Proto.Commom;
using J = GameServer.Proto.Protocol.JJC;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 竞技场对手的阵容：对手 id → 武将（介绍里显示的那位主将） </summary>
        public readonly Dictionary<long, List<P.BattleArmyInfo>> ArenaTeams = new Dictionary<long, List<P.BattleArmyInfo>>();
        /// <summary> 新角色的竞技场初始积分（排第 10 名）；进攻或反击胜一场所得积分（败则积分不变，同战报的说法） </summary>
        public const int ArenaStartPoints = 1000, ArenaWinPoints = 20;

        void RegisterArenaBattle()
        {
            Seeders.Add(p => p[RolePropertysType.JjcPoints] = ArenaStartPoints);
            foreach (J.SOpponent o in ArenaPlayers)
                ArenaTeams[o.Id] = new List<P.BattleArmyInfo> { new P.BattleArmyInfo { Id = o.Id * 10 + 1, CfgId = o.CfgId, Lv = o.Lv, IsHero = true, PositionBuZhen = 1, ZhanFa = 1 } };
        }

        /// <summary> 竞技场开战：守方 = 所挑战对手的阵容，场景 1 </summary>
        void ArenaDefenders(Player p, P.JjcBt jjc, P.SBtStart s)
        {
            List<P.BattleArmyInfo> team;
            if (!ArenaTeams.TryGetValue(jjc.OpponentId, out team)) return;
            p.JjcOpponentId = jjc.OpponentId;
            s.SceneId = 1;
            s.Defenders.AddRange(team);
        }

        /// <summary> 胜率：进攻（挑战、反击）与防守（被挑战、被反击）的战报中胜的比例 </summary>
        static float ArenaWinRate(Player p, bool attack)
        {
            List<J.SBattleLog> logs = p.JjcLogs.Where(l => (l.IsAttack == EnumJjcBattleType.EJBT_ATTACK_SMART || l.IsAttack == EnumJjcBattleType.EJBT_FIGHT_BACK) == attack).ToList();
            return logs.Count == 0 ? 0 : (float)logs.Count(l => l.IsWin) / logs.Count;
        }

        /// <summary> 竞技场徽章：每天第一次打开竞技场时，按当时的名次发一天的排名徽章（同排行榜 JJCRankingCell 所列：
        /// JjcRewardsCfg 该名次段的 essentialReward + amount，加 (积分 - 1000) / 100） </summary>
        void ArenaBadges(Client c)
        {
            Player p = c.Player;
            if (p.JjcBadgeDay == System.DateTime.Today) return;
            p.JjcBadgeDay = System.DateTime.Today;
            int rank = ArenaBase(p).RankIdx;
            string[] row = Csv("JjcRewardsCfg").FirstOrDefault(r => rank >= int.Parse(r[1]) && rank <= int.Parse(r[2]));
            if (row != null) Give(c, EnumRewardType.HuoBi, (int)RolePropertysType.HuiZhang, int.Parse(row[3]) + int.Parse(row[4]) + (int)System.Math.Round((p[RolePropertysType.JjcPoints] - 1000) / 100f));
        }

        /// <summary> 竞技场结算：挑战次数减一，胜加分（败不变），记战报（积分为新的总分，JJCBattleLogCell 显示“升至”），
        /// 反击时那条被挑战的战报记为已反击（反击按钮不再出现），推送新的积分与名次 </summary>
        void ArenaResult(Client c, P.CBtResult m)
        {
            Player p = c.Player;
            J.SOpponent o = ArenaPlayers.FirstOrDefault(x => x.Id == (m.OpponentId != 0 ? m.OpponentId : p.JjcOpponentId));
            if (o == null || p.JjcChances <= 0) return;
            p.JjcChances--;
            if (m.AttackerWin) p[RolePropertysType.JjcPoints] += ArenaWinPoints;
            J.SBattleLog revenged = p.JjcLogs.Find(l => m.JjcBattleType == EnumJjcBattleType.EJBT_FIGHT_BACK && l.Id == p.JjcFightBackLogId);
            if (revenged != null) revenged.IsFightBackCompleted = true;
            p.JjcLogs.Insert(0, new J.SBattleLog { Id = "log" + (p.JjcLogs.Count + 1), OpponentId = o.Id, Name = o.NickName, Points = p[RolePropertysType.JjcPoints],
                IsAttack = m.JjcBattleType, IsWin = m.AttackerWin, IsFightBackCompleted = true });
            c.Send(new SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)RolePropertysType.JjcPoints, Value = p[RolePropertysType.JjcPoints] } } } });
            c.Send(new SJjcInfoBase { Data = ArenaBase(p) });
        }
    }
}
