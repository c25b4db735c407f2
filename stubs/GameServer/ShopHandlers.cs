// Stand-in game server: shops (common, munitions, currency), mine (factory), tech (JiYi), arena (JJC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.NetMsg.JiYiSuo;
using Assets.Scripts.NetMsg.JJc;
using Assets.Scripts.NetMsg.factory;
using F = GameServer.Proto.Protocol.Factory;
using J = GameServer.Proto.Protocol.JJC;
using Assets.Scripts.NetMsg.Role;
using Assets.Scripts.NetMsg.Shop;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;
using EnumBuyOther = GameServer.Proto.Public.EnumBuyOther;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterShop()
        {
            Seeders.Add(p => p[RolePropertysType.Hammer] = 100);
            On(new CJiYiData(), (c, m) => c.Send(new SJiYiData { Data = { TechLevels = c.Player.TechLevels } }));
            On(new CJiYiUpgrade(), (c, m) =>
            {
                EnumJiYiType type = (EnumJiYiType)(m.JiYiId / 100 % 100);
                int lv = m.JiYiId % 100, cost = ShopCsvInt("JiYiCfg", m.JiYiId, 2);
                bool ok = c.Player.TechLevels.ContainsKey(type) && lv == c.Player.TechLevels[type] + 1 && cost >= 0 && ShopPay(c, RolePropertysType.Hammer, cost);
                if (ok) c.Player.TechLevels[type] = lv;
                c.Send(new SJiYiUpgrade { Data = { ActionResult = ok, JiYiId = m.JiYiId, CurrentLv = c.Player.TechLevels.ContainsKey(type) ? c.Player.TechLevels[type] : 0, JiYiType = type } });
            });

            // E1 普通商店：ShopCommonCfg 行 = id,shopType,goodTypeMain,goodId,currencyType,buyPrice,discount,buyUnit,buyDayLimit
            On(new CShopCommonBuyGood(), (c, m) =>
            {
                string[] row = Csv("ShopCommonCfg").FirstOrDefault(r => r[0] == m.ShopIndex.ToString());
                int bought;
                c.Player.ShopBuyLog.TryGetValue(m.ShopIndex, out bought);
                if (row == null || m.Count <= 0 || (int.Parse(row[8]) > 0 && bought + m.Count > int.Parse(row[8]))) return;
                if (!ShopPay(c, (RolePropertysType)int.Parse(row[4]), (int)(int.Parse(row[5]) * m.Count * int.Parse(row[6]) / 10.0f))) return;   // 折扣（十分之几），同购买界面
                c.Player.ShopBuyLog[m.ShopIndex] = bought + m.Count;
                Give(c, (EnumRewardType)int.Parse(row[2]), int.Parse(row[3]), int.Parse(row[7]) * m.Count);
                c.Send(new SShopCommonBuyGood { Data = { ShopIndex = m.ShopIndex, BuyLogCount = bought + m.Count } });
            });
            // E2 军需商店：货架 = ShopMunitionsGoodCfg 的全部商品；刷新（付费）换一种排列，全部重新上架
            Seeders.Add(p => p.Munitions = Csv("ShopMunitionsGoodCfg").Select(r => new P.MsgGoodMunitions { IDMunitions = int.Parse(r[0]), IsExist = true, DisCount = 1000 }).ToList());   // 折扣千分比：1000 = 不打折
            On(new CGetShopMunitionList(), (c, m) => ShopSendMunitions(c));
            On(new CRefreshShopMunition(), (c, m) =>
            {
                List<string[]> prizes = Csv("ShopMunitionsPrizeCfg").ToList();
                if (!ShopPay(c, RolePropertysType.YuanBao, int.Parse(prizes[Math.Min(c.Player.MunitionRefreshCount, prizes.Count - 1)][1]))) return;
                c.Player.MunitionRefreshCount++;
                List<P.MsgGoodMunitions> goods = c.Player.Munitions;
                goods.Add(goods[0]);
                goods.RemoveAt(0);
                goods.ForEach(g => g.IsExist = true);
                ShopSendMunitions(c);
            });
            On(new CBuyShopMunitionGood(), (c, m) =>
            {
                if (m.Index < 0 || m.Index >= c.Player.Munitions.Count || !c.Player.Munitions[m.Index].IsExist) return;
                string[] row = Csv("ShopMunitionsGoodCfg").First(r => r[0] == c.Player.Munitions[m.Index].IDMunitions.ToString());
                if (!ShopPay(c, (RolePropertysType)int.Parse(row[2]), (int)(int.Parse(row[3]) * c.Player.Munitions[m.Index].DisCount / 1000f))) return;
                string[] item = row[1].Split('*');
                Give(c, (EnumRewardType)int.Parse(item[0]), int.Parse(item[1]), int.Parse(item[2]));
                c.Player.Munitions[m.Index].IsExist = false;
                c.Send(new SBuyShopMunitionGood { Data = { Index = m.Index } });
            });
            // E3 钻石买水晶 / 军令：价格 Consts 30003/30005 × 2^今日次数，得 30004/30006，每日上限 30013/30014
            On(new CBuyOther(), (c, m) =>
            {
                bool crystal = m.eType == EnumBuyOther.Gold;
                EnumResetType reset = crystal ? EnumResetType.ROLE_BUY_CRYSTAL : EnumResetType.ROLE_BUY_ENERGY;
                int times;
                c.Player.Role.RoleResets.TryGetValue((int)reset, out times);
                bool ok = m.eType != EnumBuyOther.SaoDangFu && times < ShopCsvInt("ConstsCfg", crystal ? 30013 : 30014, 1)
                    && ShopPay(c, RolePropertysType.YuanBao, ShopCsvInt("ConstsCfg", crystal ? 30003 : 30005, 1) << times);
                if (ok)
                {
                    ShopPay(c, crystal ? RolePropertysType.RolePropertysType_HuoBi_2 : RolePropertysType.JunLing, -ShopCsvInt("ConstsCfg", crystal ? 30004 : 30006, 1));
                    c.Player.Role.RoleResets[(int)reset] = times + 1;
                    c.Send(new SUpdatePropertyReset { Data = { Data = new List<P.Reset> { new P.Reset { Id = (int)reset, Val = times + 1 } } } });
                }
                c.Send(new SBuyOther { Data = { bSuccess = ok, eType = m.eType } });
            });
        }

        /// <summary> 竞技场里的其他玩家（对手、排行） </summary>
        public readonly List<J.SOpponent> ArenaPlayers = Enumerable.Range(1, 12).Select(i => new J.SOpponent
            { Id = 20000 + i, CfgId = i % 2 == 0 ? 1011 : 1021, Points = 1500 - i * 50, Quality = 1 + i % 4, NickName = "竞技对手" + i, Lv = 5 + i }).ToList();

        void RegisterArena()
        {
            // G1 竞技场：5 名对手（换一批 = 名单里的下 5 名）、基本信息、战报、购买次数（价格同客户端：50 × 2^(n-1) 钻石）
            // 一条战报：第三名其他玩家指定挑战了我并获胜（可反击）
            Seeders.Add(p => p.JjcLogs.Add(new J.SBattleLog { Id = "log1", OpponentId = ArenaPlayers[2].Id, Name = ArenaPlayers[2].NickName, Points = ArenaStartPoints,
                IsAttack = EnumJjcBattleType.EJBT_ATTACK_SPECIFIED, IsWin = false }));
            On(new CJjcInfoOpponents(), (c, m) =>
            {
                if (m.IsRefresh) c.Player.JjcRefreshes++;
                c.Send(new SJjcInfoOpponents { Data = { Opponents = Enumerable.Range(0, 5).Select(i => ArenaPlayers[(c.Player.JjcRefreshes * 5 + i) % ArenaPlayers.Count]).ToList() } });
            });
            On(new CJjcInfoBase(), (c, m) =>
            {
                ArenaBadges(c);
                c.Send(new SJjcInfoBase { Data = ArenaBase(c.Player) });
            });
            On(new CJjcInfoLogs(), (c, m) => c.Send(new SJjcInfoLogs { Data = { BattleLogs = c.Player.JjcLogs } }));
            On(new CJjcPurchaseChances(), (c, m) =>
            {
                int bought;
                c.Player.Role.RoleResets.TryGetValue((int)EnumResetType.JJC_CHANCES_PURCHASE_TIMES, out bought);
                bool ok = m.Times == bought + 1 && ShopPay(c, RolePropertysType.YuanBao, 50 << bought);
                if (ok)
                {
                    c.Player.JjcChances++;
                    c.Player.Role.RoleResets[(int)EnumResetType.JJC_CHANCES_PURCHASE_TIMES] = m.Times;
                    c.Send(new SUpdatePropertyReset { Data = { Data = new List<P.Reset> { new P.Reset { Id = (int)EnumResetType.JJC_CHANCES_PURCHASE_TIMES, Val = m.Times } } } });
                    c.Send(new SJjcInfoBase { Data = ArenaBase(c.Player) });
                }
                c.Send(new SJjcPurchaseChances { Data = { Result = ok } });
            });
            On(new CJjcOpponentIntro(), (c, m) =>
            {
                J.SOpponent o = ArenaPlayers.FirstOrDefault(x => x.Id == m.OpponentId);
                if (o == null) return;
                c.Player.JjcFightBackLogId = m.BattleType == EnumJjcBattleType.EJBT_FIGHT_BACK ? m.LogId : null;
                c.Send(new SJjcOpponentIntro { Data = { Id = o.Id, Name = o.NickName, Points = o.Points, ZhanDouLi = o.Lv * 100,
                    Intros = new List<J.Intro> { new J.Intro { CfgId = o.CfgId, Quality = o.Quality, Level = o.Lv } } } });
            });
            // 排行：页号从 1 起（PaiHangBang.LoadRankings 先加一再发）
            On(new CRanking(), (c, m) =>
            {
                List<J.SRankItem> all = ArenaPlayers.Select(o => new J.SRankItem { Id = o.Id, Name = o.NickName, Points = o.Points })
                    .Concat(new[] { new J.SRankItem { Id = c.Player.Role.Id, Name = c.Player.Role.Name, Points = c.Player[RolePropertysType.JjcPoints],
                        AttackWinRate = ArenaWinRate(c.Player, true), DefendWinRate = ArenaWinRate(c.Player, false) } })
                    .OrderByDescending(r => r.Points).ThenBy(r => r.Id != c.Player.Role.Id).ToList();   // 同分时自己在前（同基本信息里的名次 ArenaBase）
                for (int i = 0; i < all.Count; i++) all[i].Position = i + 1;
                c.Send(new SRanking { Data = { Items = all.Skip((m.PageIndex - 1) * m.PageSize).Take(m.PageSize).ToList(), Self = all.First(r => r.Id == c.Player.Role.Id) } });
            });
        }

        void RegisterMine()
        {
            // E4 矿场：1 号矿 1 级、已产出一小时；仇人 = 竞技场里的第二名其他玩家
            Seeders.Add(p => p.Mine = new F.SFactoryData
            {
                FactoryItems = Enumerable.Range(1, 6).ToDictionary(i => i, i => new F.SFactoryItem { FactoryIndex = i, FactoryType = EnumFactoryType.ShuiTelvarel,
                    FactoryLevel = i == 1 ? 1 : 0, IsProducing = i == 1, ProduceTime = i == 1 ? 3600 : 0, CurrentOutAmount = i == 1 ? ShopCsvInt("FactoryCfg", 11001, 1) : 0 }),
                FactoryHeroManager = new Dictionary<int, long> { { 0, 0 }, { 1, 0 } }, DailyFreeRobTimes = 3, DailyFreeChangeRobeeTimes = 3,
                RevengerInfos = new List<F.SRevengerInfo> { new F.SRevengerInfo { RevengerId = ArenaPlayers[1].Id, RevengerLevel = ArenaPlayers[1].Lv, RevengerFightValue = ArenaPlayers[1].Points, RobAmount = 50, RobTime = DateTime.Now.Ticks } },
            });
            PackParts.Add((p, pack) => pack.FactoryData = p.Mine);
            On(new CFactorySync(), (c, m) => c.Send(new SFactorySync { Data = { IsSuceess = true, FactoryData = c.Player.Mine } }));
            On(new CFactoryHavest(), (c, m) =>
            {
                F.SFactoryItem mine;
                bool ok = c.Player.Mine.FactoryItems.TryGetValue(m.FactoryIndex, out mine) && mine.CurrentOutAmount > 0;
                int amount = ok ? mine.CurrentOutAmount : 0;
                if (ok)
                {
                    ShopPay(c, RolePropertysType.RolePropertysType_HuoBi_2, -amount);
                    mine.CurrentOutAmount = 0;
                    mine.ProduceTime = 0;
                }
                c.Send(new SFactoryHavest { Data = { IsSuceess = ok, HarvestAmount = amount, FactoryItem = mine } });
            });
            // 升级：FactoryUpgradeId = 下一级的配置 id；价格在当前级的 costDic（货币*数量|...），同 KC_MineManagerPanel
            On(new CFactoryUpgrade(), (c, m) =>
            {
                F.SFactoryItem mine;
                string[] row = ShopCsvInt("FactoryCfg", m.FactoryUpgradeId, 0) < 0 ? null : Csv("FactoryCfg").FirstOrDefault(r => r[0] == (m.FactoryUpgradeId - 1).ToString());
                string cost = row == null ? null : row[5].Split('|').FirstOrDefault(x => x.StartsWith((int)m.CostHuoBiType + "*"));
                bool ok = c.Player.Mine.FactoryItems.TryGetValue(m.FactoryUpgradeId / 1000 % 10, out mine) && m.FactoryUpgradeId % 1000 == mine.FactoryLevel + 1
                    && cost != null && ShopPay(c, m.CostHuoBiType, int.Parse(cost.Split('*')[1]));
                if (ok) { mine.FactoryLevel++; mine.IsProducing = true; }
                c.Send(new SFactoryUpgrade { Data = { IsSuceess = ok, FactoryItem = mine } });
            });
            // 掠夺对象：竞技场里的其他玩家，换一个 = 名单里的下一位
            On(new CGetFactoryRobee(), (c, m) =>
            {
                if (m.ChangeRobee) c.Player.Mine.DailyFreeChangeRobeeTimes = Math.Max(0, c.Player.Mine.DailyFreeChangeRobeeTimes - 1);
                J.SOpponent o = ArenaPlayers[(3 - c.Player.Mine.DailyFreeChangeRobeeTimes + ArenaPlayers.Count) % ArenaPlayers.Count];
                c.Send(new SGetFactoryRobee { Data = { RobeeId = o.Id, RobeeName = o.NickName, RobeeFightValue = o.Points, RobGainAmount = RobGain(o),
                    RobeeHeros = new List<F.SRobeeHero> { new F.SRobeeHero { CfgId = o.CfgId, Level = o.Lv } }, RestChangeRobeeCount = c.Player.Mine.DailyFreeChangeRobeeTimes } });
            });
            On(new CGetRevengerInfo(), (c, m) =>
            {
                J.SOpponent o = ArenaPlayers.FirstOrDefault(x => x.Id == m.RobeeId);
                if (o == null) return;
                c.Send(new SGetRevengerInfo { Data = { RobeeId = o.Id, RobeeName = o.NickName, RobeeFightValue = o.Points, RobGainAmount = RobGain(o),
                    RobeeHeros = new List<F.SRobeeHero> { new F.SRobeeHero { CfgId = o.CfgId, Level = o.Lv } } } });
            });
            On(new CFactoryRob(), (c, m) =>
            {
                if (c.Player.Mine.DailyFreeRobTimes <= 0) return;
                c.Player.Mine.DailyFreeRobTimes--;
                c.Send(new SFactoryRob { Data = { RobeeId = m.RobeeId, DailyFreeRobTimes = c.Player.Mine.DailyFreeRobTimes } });
            });
        }

        J.SJjcInfoBase ArenaBase(Player p)
        {
            int rank = ArenaPlayers.Count(o => o.Points > p[RolePropertysType.JjcPoints]) + 1;
            return new J.SJjcInfoBase { Chances = p.JjcChances, Points = p[RolePropertysType.JjcPoints], RankIdx = rank, AttackWinRate = ArenaWinRate(p, true), DefendWinRate = ArenaWinRate(p, false) };
        }

        void ShopSendMunitions(Client c)
        {
            c.Send(new SGetShopMunitionList { Data = { CostRefreeshCount = c.Player.MunitionRefreshCount, CostRefreeshTime = DateTime.Now.Ticks,
                lstGood = c.Player.Munitions, mapBuyLog = new Dictionary<int, int>() } });
        }

        /// <summary> 设一个玩家的某种货币并推送给他的客户端（测试用：如钻石不够时的拒绝） </summary>
        public void SetProperty(Player p, RolePropertysType t, int value)
        {
            lock (mClients) foreach (Client c in mClients) if (c.Player == p) ShopPay(c, t, p[t] - value);
        }

        /// <summary> 扣（amount 为负则加）一种货币并推送 SUpdateRoleProperty；不够则不扣，返回 false </summary>
        bool ShopPay(Client c, RolePropertysType t, int amount)
        {
            if (c.Player[t] < amount) return false;
            c.Player[t] -= amount;
            c.Send(new SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)t, Value = c.Player[t] } },
                ListString = new List<P.PropertyString>(), ListBool = new List<P.PropertyBool>(), ListLong = new List<P.PropertyLong>() } });
            return true;
        }

        /// <summary> 配置表一格（Csv/{name}.CSV 中 id 行的第 col 列，整数）；没有此行返回 -1 </summary>
        static int ShopCsvInt(string name, int id, int col)
        {
            string[] row = Csv(name).FirstOrDefault(r => r[0] == id.ToString());
            return row == null ? -1 : int.Parse(row[col]);
        }

    }
}
