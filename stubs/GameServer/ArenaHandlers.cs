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
        /// <summary> 胜一场所得积分、败一场所失积分 </summary>
        public const int ArenaWinPoints = 20, ArenaLosePoints = 10;

        void RegisterArenaBattle()
        {
            Seeders.Add(p => p[RolePropertysType.JjcPoints] = 1000);   // 新角色的竞技场初始积分（排第 10 名）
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

        /// <summary> 竞技场结算：挑战次数减一，胜加分、败减分（不低于 0），记战报，推送新的积分与名次 </summary>
        void ArenaResult(Client c, P.CBtResult m)
        {
            Player p = c.Player;
            J.SOpponent o = ArenaPlayers.FirstOrDefault(x => x.Id == (m.OpponentId != 0 ? m.OpponentId : p.JjcOpponentId));
            if (o == null || p.JjcChances <= 0) return;
            p.JjcChances--;
            int points = p[RolePropertysType.JjcPoints];
            p[RolePropertysType.JjcPoints] = m.AttackerWin ? points + ArenaWinPoints : System.Math.Max(0, points - ArenaLosePoints);
            p.JjcLogs.Insert(0, new J.SBattleLog { Id = "log" + (p.JjcLogs.Count + 1), OpponentId = o.Id, Name = o.NickName, Points = p[RolePropertysType.JjcPoints] - points,
                IsAttack = m.JjcBattleType, IsWin = m.AttackerWin, IsFightBackCompleted = true });
            c.Send(new SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)RolePropertysType.JjcPoints, Value = p[RolePropertysType.JjcPoints] } } } });
            c.Send(new SJjcInfoBase { Data = ArenaBase(p) });
        }
    }
}
