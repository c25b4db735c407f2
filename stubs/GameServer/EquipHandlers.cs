// Stand-in game server, job D7 (equipment): equip / unequip, upgrade, advance, sell (recycle), dismantle into pieces, make from pieces or from the backpack's materials.
// Replies are built from the request, the player's state and the equipment tables.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Equipment;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;
using SHeroEquipsChange = Assets.Scripts.NetMsg.Hero.SHeroEquipsChange;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterEquip()
        {
            Seeders.Add(p =>
            {
                p.NextEquipId = p.Role.Id * 1000 + 1;
                foreach (int cfgId in new[] { 5001, 5011, 5021 }) NewEquip(p, cfgId);
                p.Equipments[1].Level = 20;   // 铁甲：够进阶的等级（常量表 品质1 → 20 级）
                p.EquipPieces[4001] = 15;
                p.EquipPieces[4002] = 5;
                p.Items[4002] = 10;   // 铁甲碎片：铁甲的进阶材料
            });
            PackParts.Add((p, pack) => pack.AllEquipments = new P.SAllEquipments { Items = p.Equipments, EquipPieces = p.EquipPieces });

            // 穿戴：同一装备位上原有的装备换下；装备若在别的武将身上，先从他身上取下
            On(new CTakeOnEquip(), (c, m) =>
            {
                P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == m.HeroId);
                P.STakeOnEquip r = new P.STakeOnEquip { HeroId = m.HeroId, Result = t != null };
                foreach (P.SItem e in t == null ? new List<P.SItem>() : m.Equips.Select(c.Player.Equip).Where(e => e != null))
                {
                    foreach (P.SItem old in t.ItemIds.Select(c.Player.Equip).Where(o => o != null && o.Type == e.Type && o != e).ToList())
                    {
                        TakeOff(c, t, old);
                        r.TakeOffEquips.Add(old.Id);
                    }
                    P.Troop other = c.Player.Formation.Troops.Find(x => x != t && x.ItemIds.Contains(e.Id));
                    if (other != null) TakeOff(c, other, e);
                    string[] cfg = CsvById("EquipmentCfg")[e.CfgId], hero = CsvById("HeroCfg")[t.CfgId];
                    bool own = cfg[20] != "0" && CsvById("HeroCfg")[int.Parse(cfg[20])][3] == hero[3];   // 专属武将（同武将组）得特权技能
                    if (!t.ItemIds.Contains(e.Id)) t.ItemIds.Add(e.Id);
                    e.IsUsing = true; e.UseHero = t.HeroId; e.PrivilegeId = own ? int.Parse(cfg[19]) : 0;
                    r.TakeOnEquips.Add(new P.TakeOnEquipItem { Id = e.Id, PassSkills = new List<int> { e.PrivilegeId } });
                }
                if (t != null) c.Send(new SHeroEquipsChange { Data = { PositionId = t.PositionId, Items = t.ItemIds } });
                c.Send(new STakeOnEquip { Data = r });
            });
            On(new CTakeOffEquip(), (c, m) =>
            {
                P.Troop t = c.Player.Formation.Troops.Find(x => x.HeroId == m.HeroId);
                P.SItem e = c.Player.Equip(m.EquipId);
                bool ok = t != null && e != null && t.ItemIds.Contains(e.Id);
                if (ok) TakeOff(c, t, e);
                if (ok) c.Send(new SHeroEquipsChange { Data = { PositionId = t.PositionId, Items = t.ItemIds } });
                c.Send(new STakeOffEquip { Data = { HeroId = m.HeroId, EquipId = m.EquipId, Result = ok } });
            });
            // 强化：花费为强化表（按装备组、等级累计的水晶）两级之差；等级上限为指挥官等级表的装备等级上限
            On(new CEquipUpgrade(), (c, m) =>
            {
                P.SItem e = c.Player.Equip(m.EquipId);
                string group = e != null ? CsvById("EquipmentCfg")[e.CfgId][5] : null;
                string[] cur = Csv("EquipUpgradeCfg").FirstOrDefault(r => e != null && r[1] == group && r[2] == e.Level.ToString());
                string[] next = Csv("EquipUpgradeCfg").FirstOrDefault(r => e != null && r[1] == group && r[2] == (e.Level + m.UpLevel).ToString());
                int limit = ShopCsvInt("RoleUpLevelCfg", c.Player[RolePropertysType.Level], 3);
                bool ok = cur != null && next != null && m.UpLevel > 0 && e.Level + m.UpLevel <= limit
                    && ShopPay(c, RolePropertysType.LiangShi, int.Parse(next[5]) - int.Parse(cur[5]));
                if (ok) e.Level += m.UpLevel;
                c.Send(new SEquipUpgrade { Data = { EquipId = ok ? e.Id : 0, Lv = e != null ? e.Level : 0 } });
            });
            // 进阶：同组高一品质的装备；花本品质的进阶水晶与进阶物品（数量按下一品质）
            On(new CEquipAdvance(), (c, m) =>
            {
                P.SItem e = c.Player.Equip(m.EquipId);
                Dictionary<int, string[]> cfgs = CsvById("EquipmentCfg");
                string[] cur = e != null ? cfgs[e.CfgId] : null;
                string[] next = cur == null ? null : cfgs.Values.FirstOrDefault(r => r[5] == cur[5] && int.Parse(r[6]) == int.Parse(cur[6]) + 1);
                int good = cur != null ? int.Parse(cur[12]) : 0, have;
                c.Player.Items.TryGetValue(good, out have);
                bool ok = next != null && have >= int.Parse(next[13]) && ShopPay(c, RolePropertysType.LiangShi, int.Parse(cur[14]));
                if (ok)
                {
                    GoodCount(c, good, have - int.Parse(next[13]));
                    e.CfgId = int.Parse(next[0]); e.Quality++;
                }
                c.Send(new SEquipAdvance { Data = { EquipId = ok ? e.Id : 0, CfgId = e != null ? e.CfgId : 0 } });
            });
            // 出售（回收）：未穿戴的装备换成装备表的回收价（回收货币类型）
            On(new CEquipRecycle(), (c, m) =>
            {
                List<P.SItem> es = m.Ids.Select(c.Player.Equip).ToList();
                bool ok = es.Count > 0 && es.All(e => e != null && !e.IsUsing);
                foreach (P.SItem e in ok ? es : new List<P.SItem>())
                {
                    string[] cfg = CsvById("EquipmentCfg")[e.CfgId];
                    ShopPay(c, (RolePropertysType)int.Parse(cfg[15]), -int.Parse(cfg[16]));
                    c.Player.Equipments.Remove(e);
                }
                c.Send(new SEquipRecycle { Data = { Ids = ok ? m.Ids : new List<long>(), Result = ok } });
            });
            // 分解：未穿戴的装备换成碎片（碎片表中列出该装备所需数量的八成）
            On(new CEquipDismantle(), (c, m) =>
            {
                P.SEquipDismantle r = new P.SEquipDismantle();
                foreach (P.SItem e in m.Ids.Select(c.Player.Equip).Where(e => e != null && !e.IsUsing).ToList())
                {
                    string[] piece = Csv("EquipPieceCfg").FirstOrDefault(p => p[4].Split('|').Any(s => s.Split('*')[0] == e.CfgId.ToString()));
                    if (piece == null) continue;
                    int need = int.Parse(piece[4].Split('|').First(s => s.Split('*')[0] == e.CfgId.ToString()).Split('*')[1]), id = int.Parse(piece[0]), n, add;
                    add = (int)System.Math.Round(need * 0.8f);   // 与界面预览同（Mathf.RoundToInt）
                    r.PiecesAdd.TryGetValue(id, out n);
                    r.PiecesAdd[id] = n + add;
                    c.Player.EquipPieces.TryGetValue(id, out n);
                    c.Player.EquipPieces[id] = n + add;
                    c.Player.Equipments.Remove(e);
                    r.Equips.Add(e.Id);
                }
                r.IsSuccess = r.Equips.Count > 0;
                c.Send(new SEquipDismantle { Data = r });
            });
            // 碎片合成（专属武器）：Id 为碎片表 id，EquipmentCfgId 为要合成的装备（碎片表该装备那一项消耗；ZhuanShuWuQiHeCheng 按品质页签选出）
            On(new CPieceMake(), (c, m) =>
            {
                if (MakeFromGoods(c, m)) return;   // 背包材料页签的装备合成
                string[] piece = Csv("EquipPieceCfg").FirstOrDefault(p => p[0] == m.Id.ToString());
                string[] need = piece == null ? null : piece[4].Split('|').Select(s => s.Split('*')).FirstOrDefault(s => s[0] == m.EquipmentCfgId.ToString());
                int have;
                c.Player.EquipPieces.TryGetValue(m.Id, out have);
                bool ok = need != null && have >= int.Parse(need[1]);
                P.SItem e = null;
                if (ok)
                {
                    c.Player.EquipPieces[m.Id] = have - int.Parse(need[1]);
                    e = NewEquip(c.Player, int.Parse(need[0]));
                    c.Send(new SAddEquipment { Data = { Items = new List<P.SItem> { e } } });
                }
                c.Send(new SPieceMake { Data = { IsSuccess = ok, Id = m.Id, PieceCost = ok ? int.Parse(need[1]) : 0, EquipId = e != null ? e.Id : 0 } });
            });
        }

        /// <summary> 装备合成（背包材料页签）：Id 为物品表中合成该装备的材料（大类 4），玩家没有该装备组时，扣装备表的进阶材料数量、给装备。
        /// 其余请求（专属武器碎片，Id 为碎片表 id）返回 false </summary>
        bool MakeFromGoods(Client c, P.CPieceMake m)
        {
            Dictionary<int, string[]> equips = CsvById("EquipmentCfg");
            string[] good, equip;
            if (!CsvById("GoodsCfg").TryGetValue(m.Id, out good) || good[6] != "4" || good[11].Split('|')[1] != m.EquipmentCfgId.ToString()
                || !equips.TryGetValue(m.EquipmentCfgId, out equip) || c.Player.Equipments.Any(e => equips[e.CfgId][5] == equip[5])) return false;
            int have, need = int.Parse(equip[13]);
            c.Player.Items.TryGetValue(m.Id, out have);
            P.SItem made = null;
            if (have >= need)
            {
                GoodCount(c, m.Id, have - need);
                made = NewEquip(c.Player, m.EquipmentCfgId);
                c.Send(new SAddEquipment { Data = { Items = new List<P.SItem> { made } } });
            }
            c.Send(new SPieceMake { Data = { IsSuccess = made != null, Id = m.Id, EquipId = made != null ? made.Id : 0 } });
            return true;
        }

        static P.SItem NewEquip(Player p, int cfgId)
        {
            string[] cfg = CsvById("EquipmentCfg")[cfgId];
            P.SItem e = new P.SItem { Id = p.NextEquipId++, CfgId = cfgId, Type = (EnumItemType)int.Parse(cfg[7]), Quality = (EnumItemQuality)int.Parse(cfg[6]), Level = 1,
                ItemProperties = new List<P.SItemProperty> { new P.SItemProperty { Type = (ArmyPropertyType)int.Parse(cfg[9]), Amount = int.Parse(cfg[10]) } } };
            p.Equipments.Add(e);
            return e;
        }

        static void TakeOff(Client c, P.Troop t, P.SItem e)
        {
            t.ItemIds.Remove(e.Id);
            e.IsUsing = false; e.UseHero = 0; e.PrivilegeId = 0;
        }
    }
}
