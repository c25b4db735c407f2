// Stand-in game server, job D (heroes, formation, items): level up, advance, summon from DNA, decompose, formation,
// servants, troop level-up, tavern data. Replies are built from the request and the player's state.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.NetMsg.Formation;
using Assets.Scripts.NetMsg.Servant;
using Assets.Scripts.NetMsg.Backpack;
using P = GameServer.Proto.Protocol;
using EnumServantType = GameServer.Proto.Cfg.Servant.EnumServantType;
using SGoodSynthetic = Assets.Scripts.NetMsg.Equipment.SGoodSynthetic;
using CGoodSynthetic = Assets.Scripts.NetMsg.Equipment.CGoodSynthetic;
using CDrunkeryData = Assets.Scripts.NetMsg.drunkery.CDrunkeryData;
using SDrunkeryData = Assets.Scripts.NetMsg.drunkery.SDrunkeryData;
using CLotteryItems = Assets.Scripts.NetMsg.drunkery.CLotteryItems;
using SLotteryItems = Assets.Scripts.NetMsg.drunkery.SLotteryItems;
using GameServer.Proto.Commom;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 表中的行，按第一列的 id </summary>
        static Dictionary<int, string[]> CsvById(string name)
        {
            return Csv(name).ToDictionary(c => int.Parse(c[0]));
        }

        void RegisterHero()
        {
            Seeders.Add(p =>
            {
                p.NextHeroId = p.Role.Id * 100 + 1;
                p.AddHero(1031);
                p.AddHero(1041).Level = 5;
                p.Items[3003] = 12;
                p.Items[9000] = 20;
            });
            PackParts.Add((p, pack) => pack.DrunkeryData = Drunkery(p));

            On(new CCardShengJi(), (c, m) =>
            {
                P.Hero h = c.Player.Hero(m.Id);
                // 升级花费：武将升级表（按武将组、等级累计的水晶）两级之差，界面上显示的就是它
                string group = h != null ? CsvById("HeroCfg")[h.TypeId][3] : null;
                string[] cur = Csv("WuJiangShengJiCfg").FirstOrDefault(r => h != null && r[0] == group && r[1] == h.Level.ToString());
                string[] next = Csv("WuJiangShengJiCfg").FirstOrDefault(r => h != null && r[0] == group && r[1] == (h.Level + m.Lv).ToString());
                bool ok = cur != null && next != null && m.Lv > 0 && ShopPay(c, RolePropertysType.LiangShi, int.Parse(next[2]) - int.Parse(cur[2]));
                if (ok) h.Level += m.Lv;
                c.Send(new SCardShengJi { Data = { IsSuccess = ok, Id = m.Id, Lv = h != null ? h.Level : 0 } });
            });
            On(new CCardShengPin(), (c, m) =>
            {
                P.Hero h = c.Player.Hero(m.Id);
                Dictionary<int, string[]> heroes = CsvById("HeroCfg");
                string[] cur = h != null ? heroes[h.TypeId] : null;
                string[] next = cur == null ? null : heroes.Values.FirstOrDefault(r => r[3] == cur[3] && int.Parse(r[4]) == int.Parse(cur[4]) + 1);
                int dna;
                c.Player.Items.TryGetValue(m.DNAId, out dna);
                // 进阶花费水晶：武将升品表（星级*10+目标品质），界面上显示的就是它
                bool ok = next != null && dna >= m.DNACost && ShopPay(c, RolePropertysType.LiangShi, int.Parse(CsvById("WuJiangShengPinCfg")[int.Parse(cur[5]) * 10 + int.Parse(next[4])][1]));
                if (ok)
                {
                    h.TypeId = int.Parse(next[0]);
                    GoodCount(c, m.DNAId, dna - m.DNACost);
                    c.Send(new SUpdateRoleCards { Data = { Heroes = new List<P.Hero> { h } } });
                }
                c.Send(new SCardShengPin { Data = { IsSuccess = ok, Id = m.Id } });
            });
            On(new CCardFenJie(), (c, m) =>
            {
                List<long> ids = m.Ids.Where(id => c.Player.Hero(id) != null && !c.Player.Formation.Troops.Any(t => t.HeroId == id)).ToList();
                // 分解所得：1 级为基础价，否则加上升级表（星级*1000+等级）累计花费的八成，货币取基础价类型；界面上显示的就是它
                foreach (P.Hero h in c.Player.Heroes.Where(h => ids.Contains(h.HeroId)))
                {
                    string[] cfg = CsvById("HeroCfg")[h.TypeId], up = Csv("WuJiangShengJiCfg").FirstOrDefault(r => r[0] == cfg[5] && r[1] == h.Level.ToString());
                    ShopPay(c, (RolePropertysType)int.Parse(cfg[27]), -(int.Parse(cfg[26]) + (h.Level > 1 && up != null ? (int)(int.Parse(up[2]) * 0.8f) : 0)));
                }
                c.Player.Heroes.RemoveAll(h => ids.Contains(h.HeroId));
                c.Send(new SCardFenJie { Data = { IsSuccess = ids.Count > 0, Ids = ids } });
            });
            On(new CGoodSynthetic(), (c, m) =>
            {
                string[] good;
                int have, made = 0;
                c.Player.Items.TryGetValue(m.GoodID, out have);
                if (CsvById("GoodsCfg").TryGetValue(m.GoodID, out good) && good[10] == "1")
                {
                    string[] s = good[11].Split('|');
                    int need = int.Parse(s[2]);
                    for (int i = 0; i < m.Count && have >= need; i++, have -= need, made++)
                        c.Send(new SAddHero { Data = { Hero = c.Player.AddHero(int.Parse(s[1])) } });
                    if (made > 0) GoodCount(c, m.GoodID, have);
                }
                c.Send(new SGoodSynthetic { Data = { GoodID = made > 0 ? m.GoodID : 0 } });
            });
            On(new CSetHero(), OnSetHero);
            On(new CChangePosition(), (c, m) =>
            {
                // 布阵：按武将 id 改其在阵上的格子与战法，回整个阵型
                foreach (P.Detail d in m.Data)
                {
                    P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == d.Id);
                    if (t != null) { t.PositionBuZhen = d.PositionBuZhen; t.ZhanFa = d.ZhanFa; }
                }
                c.Send(new SFormation { Data = { Formation = c.Player.Formation, Extra = FormationExtra(c.Player.Role.Lv) } });
            });
            On(new CGetOnServant(), (c, m) =>
            {
                P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == m.MasterId);
                bool ok = t != null && c.Player.Hero(m.ServantId) != null;
                if (ok) t.Servants[m.ServantType] = m.ServantId;
                c.Send(new SGetOnServant { Data = { IsSuccess = ok, MasterId = m.MasterId, ServantId = m.ServantId, ServantType = m.ServantType, ErrorInfo = ok ? "" : "主将不在阵上" } });
            });
            On(new CReplaceServant(), (c, m) =>
            {
                P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == m.MasterId);
                long old = 0;
                if (t != null && t.Servants.TryGetValue(m.ServantType, out old)) t.Servants[m.ServantType] = m.ServantId;
                c.Send(new SReplaceServant { Data = { MasterId = old != 0 ? m.MasterId : 0, NewServantId = m.ServantId, OldServantId = old, ServantType = m.ServantType } });
            });
            On(new CGetOffServant(), (c, m) =>
            {
                P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == m.MasterId);
                bool ok = t != null && t.Servants.Remove(m.ServantType);
                c.Send(new SGetOffServant { Data = { IsSuccess = ok, MasterId = m.MasterId, ServantType = m.ServantType } });
            });
            On(new CBuDuiShengJi(), (c, m) =>
            {
                P.Hero h = c.Player.Hero(m.Id);
                // 花费：部队升级表（按部队等级累计）两级之差，货币取表中的类型（粮食），界面上显示的就是它
                Dictionary<int, string[]> costs = CsvById("BuDuiShengJiCfg");
                string[] cur = null, next = null;
                bool ok = h != null && m.Lv > 0 && costs.TryGetValue(1000 + h.ArmyLevel, out cur) && costs.TryGetValue(1000 + h.ArmyLevel + m.Lv, out next)
                    && ShopPay(c, (RolePropertysType)int.Parse(next[9]), int.Parse(next[10]) - int.Parse(cur[10]));
                if (ok) h.ArmyLevel += m.Lv;
                c.Send(new SBuDuiShengJi { Data = { IsSuccess = ok, Id = m.Id, Lv = h != null ? h.ArmyLevel : 0 } });
            });
            On(new CDrunkeryData(), (c, m) => c.Send(new SDrunkeryData { Data = Drunkery(c.Player) }));
            On(new CLotteryItems(), OnLottery);
        }

        /// <summary> 酒馆招募：单次免费（初级每日次数 / 高级倒计时）或付玛瑙 / 元宝；每次取掉落表一项（按十连计数轮转），已有的英雄转为 DNA </summary>
        void OnLottery(Client c, P.Drunkery.CLotteryItems m)
        {
            Player p = c.Player;
            string[] drop;
            int times = m.IsTenTimePick ? 10 : 1, manao;
            bool free = !m.IsTenTimePick && (m.IsGaoJi ? p.GaoJiFreeTime <= 0 : p.ChuJiFreeTimes > 0);
            int cost = free ? 0 : times * int.Parse(CsvById("ConstsCfg")[m.IsGaoJi ? 15061 : 15060][1]);
            p.Items.TryGetValue(9000, out manao);
            bool ok = CsvById("DropCfg").TryGetValue(m.DropId, out drop) && (m.IsGaoJi ? ShopPay(c, RolePropertysType.YuanBao, cost) : manao >= cost);
            P.Drunkery.SLotteryItems r = new P.Drunkery.SLotteryItems { IsSuccess = ok };
            if (ok && !m.IsGaoJi && cost > 0) GoodCount(c, 9000, manao - cost);
            if (ok && free && m.IsGaoJi) p.GaoJiFreeTime = 24 * 3600;
            else if (ok && free) p.ChuJiFreeTimes--;
            string[] items = ok ? drop[1].Split('|') : new string[0];
            for (int i = 0; ok && i < times; i++)
            {
                string[] a = items[(m.IsGaoJi ? p.GaoJiLoop : p.ChuJiLoop) % items.Length].Split('*');
                if (m.IsGaoJi) p.GaoJiLoop = (p.GaoJiLoop + 1) % 10; else p.ChuJiLoop = (p.ChuJiLoop + 1) % 10;
                P.Drunkery.LotteryItem it = new P.Drunkery.LotteryItem { ItemType = (EnumRewardType)int.Parse(a[0]), ItemCfgId = int.Parse(a[1]), ItemId = int.Parse(a[1]), ItemAmount = int.Parse(a[2]) };
                string[] hero = it.ItemType == EnumRewardType.Card ? CsvById("HeroCfg")[it.ItemCfgId] : null;
                if (hero != null && p.Heroes.Any(h => CsvById("HeroCfg")[h.TypeId][3] == hero[3]))
                {
                    it.ItemType = EnumRewardType.HeroDna; it.IsDnaFromHero = true; it.ItemCfgId = it.ItemId = int.Parse(hero[28]); it.ItemAmount = int.Parse(hero[29]);
                }
                Give(c, it.ItemType, it.ItemCfgId, it.ItemAmount);
                r.Items.Add(it);
            }
            r.DrunkeryData = Drunkery(p);
            c.Send(new SLotteryItems { Data = r });
        }

        static P.Drunkery.SDrunkeryData Drunkery(Player p)
        {
            return new P.Drunkery.SDrunkeryData
            {
                IsSuccess = true, SingleChuJiDailyFreeTimes = p.ChuJiFreeTimes, MaxSingleChuJiDailyFreeTimes = p.ChuJiMaxFreeTimes,
                GaoJiZheYueFreeTime = p.GaoJiFreeTime, ChuJiSinglePickLoopTimesPerTen = p.ChuJiLoop, GaoJiSinglePickLoopTimesPerTen = p.GaoJiLoop
            };
        }

        static void GoodCount(Client c, int id, int count)
        {
            if (count > 0) c.Player.Items[id] = count;
            else c.Player.Items.Remove(id);
            c.Send(new SUpdateGoodCount { Data = { GoodID = id, Count = count } });
        }

        /// <summary> 上阵（替换该位置的武将）/ 下阵（HeroId = 0） </summary>
        void OnSetHero(Client c, P.CSetHero m)
        {
            Player p = c.Player;
            P.Troop old = p.TroopAt(m.PositionId);
            P.Hero h = p.Hero(m.HeroId);
            if (h == null)
            {
                if (old == null) return;
                p.Formation.Troops.Remove(old);
                c.Send(new SSetHero { Data = { HeroId = old.HeroId, OriginalHeroId = old.HeroId, PositionId = m.PositionId, PositionBuZhen = old.PositionBuZhen, bFirst = true } });
                return;
            }
            p.Formation.Troops.RemoveAll(t => t.HeroId == h.HeroId);
            if (old != null) p.Formation.Troops.Remove(old);
            P.Troop troop = new P.Troop
            {
                HeroId = h.HeroId, CfgId = h.TypeId, Level = h.Level, PositionId = m.PositionId, Skills = new List<int>(), ItemIds = new List<long>(),
                PositionBuZhen = old != null ? old.PositionBuZhen : m.PositionId, Servants = old != null ? old.Servants : new Dictionary<EnumServantType, long>(), IsMain = old == null || old.IsMain
            };
            p.Formation.Troops.Add(troop);
            c.Send(new SSetHero { Data = { HeroId = h.HeroId, OriginalHeroId = old != null ? old.HeroId : 0, NewTroop = troop, PositionId = m.PositionId, PositionBuZhen = troop.PositionBuZhen, bFirst = true } });
        }
    }
}
