// Stand-in game server: battle (CBtStart → SBtStart, CBtResult → SBtResult),
// friend reinforcements (CGetBackUp) and the new role (CExistName, CCreateRoleExt). The other fights' defenders and results: FightHandlers.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.NetMsg.Battle.MsgEx;
using Assets.Scripts.NetMsg.LoginExt;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        readonly Random mRand = new Random();

        /// <summary> 客户端的 CSV 表（首列为 id） </summary>
        static Dictionary<int, string[]> Table(string name)
        {
            Dictionary<int, string[]> rows = new Dictionary<int, string[]>();
            foreach (string line in File.ReadAllLines(Path.Combine(UnityEngine.Host.ResourcesRoot, "Csv/" + name + ".CSV")))
            {
                string[] cells = line.Split(',');
                int id;
                if (line.Length > 0 && line[0] != '#' && int.TryParse(cells[0], out id)) rows[id] = cells;
            }
            return rows;
        }

        /// <summary> "a*b*c|..." → 每项的整数组 </summary>
        static IEnumerable<int[]> Parts(string cell)
        {
            return cell.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('*').Select(int.Parse).ToArray());
        }

        void RegisterBattle()
        {
            // 好友上限（援军打完后可申请加好友）；好友模块若已填则不动
            PackParts.Add((p, pack) => { if (pack.AllFriendsInfo == null) pack.AllFriendsInfo = new P.Friends.SAllFriendsInfo { Friends = new List<P.Friends.SFriend>(), MaxFriends = 50 }; });
            On(new CBtStart(), OnBtStart);
            On(new CBtResult(), OnBtResult);
            // 援军候选：其他有角色的玩家，各出其主将
            // 援军：其他玩家（账号玩家与服务器上的其他玩家），标出是否好友（非好友的援军打赢后可申请好友）
            On(new Assets.Scripts.NetMsg.Backup.CGetBackUp(), (c, m) => c.Send(new Assets.Scripts.NetMsg.Backup.SGetBackUp { Data = { BackUpInfos = Players.Values.Concat(OtherPlayers())
                .Where(o => o != c.Player && o.Role.Id != 0 && o.Formation.Troops.Count > 0)
                .Select(o => new P.BackUps.BackUpInfo { Id = o.Role.Id, Name = o.Role.Name, Avatar = o.Role.AvatarId, Level = o.Role.Lv, HeroId = o.Formation.Troops[0].CfgId,
                    HeroPower = o.Heroes.Count * 100, IsFriend = c.Player.Friends.ContainsKey(o.Role.Id), IsAvailable = true }).ToList() } }));
            On(new CExistName(), (c, m) => c.Send(new SExistName { Data = { IsExist = NameTaken(m.Name) } }));
            On(new CCreateRoleExt(), OnCreateRole);
        }

        void OnBtStart(Client c, P.CBtStart m)
        {
            Player p = c.Player;
            int stageId = m.StageBt != null ? m.StageBt.StageId : m.DifficultStage != null ? m.DifficultStage.StageId : 0;
            p.BattleStageId = stageId;
            p.BattleBackUpId = m.StageBt != null ? m.StageBt.BackUpId : m.DifficultStage != null ? m.DifficultStage.BackUpId : 0;
            bool auto = m.StageBt != null ? m.StageBt.IsAuto : m.DifficultStage != null && m.DifficultStage.IsAuto;
            P.SBtStart s = new P.SBtStart
            {
                AttackerId = p.Role.Id, Attackers = new List<P.BattleArmyInfo>(), AttackerBackups = new List<P.BattleArmyInfo>(),
                Defenders = new List<P.BattleArmyInfo>(), DefenderBackups = new List<P.BattleArmyInfo>(),
                AttackerBackupArg = "", DefenderBackupArg = "", Rands = /* 每次判定 0..9999 */ Enumerable.Range(0, 100).Select(i => mRand.Next(10000)).ToList(),
            };
            s.Attackers.AddRange(FormationArmies(p, auto));
            // 援军：所选玩家的主将
            Player helper = p.BattleBackUpId != 0 ? Find(p.BattleBackUpId) : null;
            if (helper != null)
            {
                P.Troop t = helper.Formation.Troops[0];
                P.Hero h = helper.Heroes.First(x => x.HeroId == t.HeroId);
                s.AttackerBackups.Add(new P.BattleArmyInfo { Id = h.HeroId, CfgId = h.TypeId, Lv = h.Level, IsHero = true, PositionBuZhen = (int)t.PositionBuZhen, Auto = auto, ZhanFa = 1, Skills = HeroSkills(h) });
                s.AttackerBackupMode = 0;
            }
            if (m.JjcBt != null) ArenaDefenders(p, m.JjcBt, s);
            int dungeonStage = FightDefenders(p, m, s);
            if (dungeonStage != 0) stageId = dungeonStage;
            if (stageId != 0)
            {
                // 守方：关卡的怪物配置
                string[] monster = Table("MonsterCfg")[int.Parse(Table("StageCfg")[stageId][4])];
                Dictionary<int, string[]> npcs = Table("NpcCfg");
                s.MonsterId = int.Parse(monster[0]);
                s.SceneId = Parts(monster[1]).First()[0];
                s.DefenderBackupMode = byte.Parse(monster[4]);
                s.DefenderBackupArg = monster[5];
                long id = 1;
                foreach (bool backup in new[] { false, true })
                    foreach (int[] a in Parts(monster[backup ? 3 : 2]))
                        (backup ? s.DefenderBackups : s.Defenders).Add(new P.BattleArmyInfo { Id = id++, CfgId = a[0], Lv = int.Parse(npcs[a[0]][12]), PositionBuZhen = a[1], ZhanFa = 1 });
            }
            c.Send(new SBtStart { Data = s });
        }

        /// <summary> 打赢一关（章节关卡，或战役里的一关）：评星，扣该关的军令，掉落（首通另加首通奖励）与经验入账并推送 </summary>
        void StageWin(Client c, P.CBtResult m, P.SBtResult r, string[] stage, bool first)
        {
            int cost = int.Parse(stage[3]);
            // 评星：胜利、无阵亡、剩余血量过半
            r.RateSource = new[] { true, m.AttackerDie == 0, m.AttackerBlood >= 0.5f };
            r.Rate = r.RateSource.Count(b => b);
            r.RoleExp = cost;
            List<int[]> awards = Parts(Table("DropCfg")[int.Parse(stage[11])][1]).ToList();
            string[] firstPass;
            if (first && Table("FirstPassStageRewardsCfg").TryGetValue(int.Parse(stage[10]), out firstPass)) awards.AddRange(Parts(firstPass[1]));
            foreach (int[] a in awards)
            {
                List<P.AwardItem> list;
                if (!r.AwardItems.TryGetValue((EnumRewardType)a[0], out list)) r.AwardItems[(EnumRewardType)a[0]] = list = new List<P.AwardItem>();
                list.Add(new P.AwardItem { AwardType = (EnumRewardType)a[0], CfgId = a[1], AwardNum = a[2] });
            }
            ShopPay(c, RolePropertysType.JunLing, cost);
            Give(c, r.AwardItems.Values.SelectMany(l => l));
            r.RoleLevelUpContext = AddExp(c, cost, false);   // 升级情况随结算回复，结算界面弹出升级
        }

        /// <summary> 武将技能：未单独记的用卡牌表的技能（与客户端 HeroInfo 的做法同） </summary>
        static List<int> HeroSkills(P.Hero h)
        {
            return h.Skills != null && h.Skills.Count > 0 ? h.Skills : Parts(Table("HeroCfg")[h.TypeId][23]).Select(a => a[0]).ToList();
        }

        void OnBtResult(Client c, P.CBtResult m)
        {
            Player p = c.Player;
            P.SBtResult r = new P.SBtResult { Type = m.BattleType, IsWin = m.AttackerWin, StageInfo = new P.StageInfoes(), RoleLevelUpContext = new P.RoleLevelUpContext { OldLevel = p.Role.Lv, NewLevel = p.Role.Lv } };
            int stageId = m.StageId != 0 ? m.StageId : p.BattleStageId;
            if (stageId != 0 && (m.BattleType == EnumBattleType.Stage || m.BattleType == EnumBattleType.DifficultStage))
            {
                string[] stage = Table("StageCfg")[stageId];
                r.StageInfo = new P.StageInfoes { StageId = stageId, ChapteId = int.Parse(stage[1]) };
                if (m.AttackerWin)
                {
                    int old;
                    bool first = !p.StageStars.TryGetValue(stageId, out old) || old == 0;
                    StageWin(c, m, r, stage, first);
                    p.StageStars[stageId] = Math.Max(old, r.Rate);
                    int wins;
                    p.StageWinsToday.TryGetValue(stageId, out wins);
                    p.StageWinsToday[stageId] = wins + 1;
                }
            }
            if (m.BattleType == EnumBattleType.Jjc) ArenaResult(c, m);
            FightResult(c, m, r);
            p.BattleStageId = 0;
            r.ExtraChange = ExtraChange(r.RoleLevelUpContext.OldLevel, p.Role.Lv);
            c.Send(new SBtResult { Data = r });
        }
    }
}
