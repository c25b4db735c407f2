/*
 * Defines the item, equipment, equipment-piece and drop table rows, plus static lookup wrappers
 * that each forward to CfgGenericity<T>. Upgrade data is wired after loading:
 * EquipUpgradeCfgNew.Init re-keys EquipUpgradeCfg rows by group and level and then fills each
 * EquipmentCfg.UpgradeCfgs, so both tables must be loaded first. The equipment privilege
 * properties resolve skill and hero rows again on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Cfg.Equip;
using GameServer.Proto.Protocol;

namespace cfg
{
    /// <summary>
    /// 物品（道具、装备碎片、武将DNA）。MainType 3为DNA；可合成时lstSynthetic为[合成类型, 目标配置ID, 所需数量]
    /// </summary>
    public class GoodsCfg : CfgBase
    {
        public const string Path = "GoodsCfg.CSV";
        public string Name;
        public string Desc;
        public string atlas;
        public string Image;
        public int Quality;
        public int MainType;
        public int SubType;
        public int SellPrice;
        public int ContinueUse;
        public bool IsSynthetic;
        public List<int> lstSynthetic;
        public int CurrencyType;
        public int BuyPrice;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            atlas = PublicFun.ToString(strArray[idx++]);
            Image = PublicFun.ToString(strArray[idx++]);
            Quality = PublicFun.ToInt32(strArray[idx++]);
            MainType = PublicFun.ToInt32(strArray[idx++]);
            SubType = PublicFun.ToInt32(strArray[idx++]);
            SellPrice = PublicFun.ToInt32(strArray[idx++]);
            ContinueUse = PublicFun.ToInt32(strArray[idx++]);
            // A synthesis cell that is blank or "0" gives an empty lstSynthetic, whatever
            // IsSynthetic reads.
            IsSynthetic = CfgRead.Bool(strArray[idx++]);
            lstSynthetic = CfgRead.Ints(strArray[idx++]);
            CurrencyType = PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
        }

        /// <summary>
        /// Same lookup as GoodsCfgs.Get and CfgGoods.Get, so the three are interchangeable.
        /// </summary>
        public static GoodsCfg Get(int id)
        {
            return CfgGenericity<GoodsCfg>.Get(id);
        }
    }

    public static class GoodsCfgs
    {
        public static GoodsCfg Get(int id)
        {
            return CfgGenericity<GoodsCfg>.Get(id);
        }
    }

    /// <summary>
    /// 装备。同GroupID的各品质为一组；专属装备由PrivilegeHeroId的武将组使用，Privilege为专属技能
    /// </summary>
    public class EquipmentCfg : CfgBase
    {
        public const string Path = "EquipmentCfg.CSV";
        public string Name;
        public string Desc;
        public string Icon;
        public string IconName;
        public int GroupID;
        public int Quality;
        public int Type;
        public int RequiredLv;
        public int ProType;
        public int AddProVal;
        public float ExtraAttributePercent;
        public int AdvanceGoodId;
        public int AdvanceGoodCount;
        public int AdvanceCost;
        public int RecycleType;
        public int RecycleAmount;
        public int CurrencyType;
        public int BuyPrice;
        public int Privilege;
        public int PrivilegeHeroId;
        public string PrivilegeAttributeName;
        // 等级 -> 强化配置，由EquipUpgradeCfgNew.Init填充
        public Dictionary<int, EquipUpgradeCfgNew> UpgradeCfgs = new Dictionary<int, EquipUpgradeCfgNew>();

        /// <summary>
        /// A Privilege of 0 or below means no exclusive skill and returns null without any lookup.
        /// </summary>
        public SkillCfg PrivilegeSkill { get { return Privilege > 0 ? SkillCfgs.Get(Privilege) : null; } }
        /// <summary>
        /// Looked up again on each access; PrivilegeHeroGroupId and PrivilegeHeroName each call it
        /// twice and fall back to 0 or an empty string when the hero id has no row.
        /// </summary>
        public CardCfg PrivilegeHero { get { return CardsCfg.Get(PrivilegeHeroId); } }
        public int PrivilegeHeroGroupId { get { return PrivilegeHero == null ? 0 : PrivilegeHero.GroupId; } }
        public string PrivilegeHeroName { get { return PrivilegeHero == null ? string.Empty : PrivilegeHero.Name; } }

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            Icon = PublicFun.ToString(strArray[idx++]);
            IconName = PublicFun.ToString(strArray[idx++]);
            GroupID = PublicFun.ToInt32(strArray[idx++]);
            Quality = PublicFun.ToInt32(strArray[idx++]);
            Type = PublicFun.ToInt32(strArray[idx++]);
            RequiredLv = PublicFun.ToInt32(strArray[idx++]);
            ProType = PublicFun.ToInt32(strArray[idx++]);
            AddProVal = PublicFun.ToInt32(strArray[idx++]);
            ExtraAttributePercent = PublicFun.ToFloat(strArray[idx++]);
            AdvanceGoodId = PublicFun.ToInt32(strArray[idx++]);
            AdvanceGoodCount = PublicFun.ToInt32(strArray[idx++]);
            AdvanceCost = PublicFun.ToInt32(strArray[idx++]);
            RecycleType = PublicFun.ToInt32(strArray[idx++]);
            RecycleAmount = PublicFun.ToInt32(strArray[idx++]);
            CurrencyType = PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
            Privilege = PublicFun.ToInt32(strArray[idx++]);
            PrivilegeHeroId = PublicFun.ToInt32(strArray[idx++]);
            PrivilegeAttributeName = PublicFun.ToString(strArray[idx++]);
        }

        public static EquipmentCfg Get(int id)
        {
            return CfgGenericity<EquipmentCfg>.Get(id);
        }

        public static int GetLowestQualityCfgId(int cfgId)
        {
            EquipmentCfg cfg = Get(cfgId);
            // Picks the group's lowest quality: if group 12 holds qualities 3, 1 and 2, the
            // quality-1 id is returned, and ties keep AllList order because OrderBy is stable. An
            // unknown cfgId gives 0, and each call scans the whole equipment list.
            EquipmentCfg low = cfg == null ? null : CfgGenericity<EquipmentCfg>.AllList.Where(s => s.GroupID == cfg.GroupID).OrderBy(s => s.Quality).FirstOrDefault();
            return low == null ? 0 : low.CfgId;
        }
    }

    public static class EquipmentCfgs
    {
        public static EquipmentCfg Get(int id)
        {
            return CfgGenericity<EquipmentCfg>.Get(id);
        }
    }

    /// <summary>
    /// 装备强化表的行（组ID、等级、百分比与固定加成、累计消耗），EquipUpgradeCfgNew.Init按组与等级建索引
    /// </summary>
    public class EquipUpgradeCfg : EquipUpgradeCfgNew
    {
        /// <summary>
        /// Inherits all column parsing from EquipUpgradeCfgNew; only the file path differs.
        /// </summary>
        public const string Path = "EquipUpgradeCfg.CSV";
    }

    public class PieceConsumption
    {
        public int EquipId;
        public int NeedNum;
    }

    /// <summary>
    /// 装备碎片：Consumptions[品质-1]为合成该品质装备的消耗（装备ID*数量|...）
    /// </summary>
    public class EquipPieceCfg : CfgBase
    {
        public const string Path = "EquipPieceCfg.CSV";
        public string Name;
        public string Icon;
        public string IconName;
        public List<PieceConsumption> Consumptions = new List<PieceConsumption>();

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Icon = PublicFun.ToString(strArray[idx++]);
            IconName = PublicFun.ToString(strArray[idx++]);
            // Same format rules as the dungeon stage cell: "0" is not treated as empty and each
            // entry needs two '*' parts. "2001*10|2002*20" gives index 0 (quality 1) needing 10 of
            // equip 2001 and index 1 (quality 2) needing 20 of 2002.
            foreach (string s in strArray[idx++].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = s.Split('*');
                Consumptions.Add(new PieceConsumption { EquipId = PublicFun.ToInt32(p[0]), NeedNum = PublicFun.ToInt32(p[1]) });
            }
        }
    }

    // 背包页签包含的物品子类型
    public class TabsCfg : CfgBase
    {
        public const string Path = "TabsCfg.CSV";
        public List<int> lstContain;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            lstContain = CfgRead.Ints(strArray[idx++]);
        }

        public static TabsCfg Get(int id)
        {
            return CfgGenericity<TabsCfg>.Get(id);
        }
    }

    public class PropertyDesCfg : CfgBase
    {
        public const string Path = "PropertyDesCfg.CSV";
        public string AvatarName;
        public string IconName;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            AvatarName = PublicFun.ToString(strArray[idx++]);
            IconName = PublicFun.ToString(strArray[idx++]);
        }
    }

    public class AvatarCfg : CfgBase
    {
        public const string Path = "AvatarCfg.CSV";
        public string Name;
        public string Desc;
        public string AtlasUrl;
        public string IconUrl;
        public int CostAmount1;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            AtlasUrl = PublicFun.ToString(strArray[idx++]);
            IconUrl = PublicFun.ToString(strArray[idx++]);
            CostAmount1 = PublicFun.ToInt32(strArray[idx++]);
        }

        public static AvatarCfg Get(int id)
        {
            return CfgGenericity<AvatarCfg>.Get(id);
        }
    }

    public static class CfgAvatar
    {
        public static AvatarCfg Get(int id)
        {
            return CfgGenericity<AvatarCfg>.Get(id);
        }

        /// <summary>
        /// Returns whatever full list CfgGenericity holds for the avatar table.
        /// </summary>
        public static List<AvatarCfg> GetAllList()
        {
            return CfgGenericity<AvatarCfg>.GetAllList();
        }
    }

    /// <summary>
    /// CfgGoods, CfgEquipment, CfgHero, CfgMoneyDesc and CfgJiYi are one-line aliases over
    /// CfgGenericity&lt;T&gt;.Get, just like the GoodsCfgs and EquipmentCfgs wrappers.
    /// </summary>
    public static class CfgGoods
    {
        public static GoodsCfg Get(int id) { return CfgGenericity<GoodsCfg>.Get(id); }
    }

    public static class CfgEquipment
    {
        public static EquipmentCfg Get(int id) { return CfgGenericity<EquipmentCfg>.Get(id); }
    }

    public static class CfgHero
    {
        public static HeroCfg Get(int id) { return CfgGenericity<HeroCfg>.Get(id); }
    }

    public static class CfgMoneyDesc
    {
        public static MoneyDescCfg Get(int id) { return CfgGenericity<MoneyDescCfg>.Get(id); }
    }

    public static class CfgJiYi
    {
        public static JiYiCfg Get(int id) { return CfgGenericity<JiYiCfg>.Get(id); }
    }

    public static class MoneyIconCfgs
    {
        public static MoneyIconCfg Get(int id)
        {
            return CfgGenericity<MoneyIconCfg>.Get(id);
        }
    }

    // 掉落：奖励列表
    public class DropCfg : CfgBase
    {
        public const string Path = "DropCfg.CSV";
        public List<AwardItem> Items;

        /// <summary>
        /// Items is shared: StageCfg assigns this same list to the dropAwards of every stage whose
        /// DropId points here.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Items = CfgRead.Awards(strArray[idx++]);
        }
    }
}

namespace GameServer.Proto.Cfg.Equip
{
    using cfg;

    /// <summary>
    /// Shared parser and index for upgrade rows; EquipUpgradeCfg inherits from it, so both read the
    /// same six columns.
    /// </summary>
    public class EquipUpgradeCfgNew : CfgBase
    {
        public int GroupId;
        public int Level;
        public float Per;
        public int Add;
        public int CurrencyCost;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            GroupId = PublicFun.ToInt32(strArray[idx++]);
            Level = PublicFun.ToInt32(strArray[idx++]);
            Per = PublicFun.ToFloat(strArray[idx++]);
            Add = PublicFun.ToInt32(strArray[idx++]);
            CurrencyCost = PublicFun.ToInt32(strArray[idx++]);
        }

        public static int GetConfigID(int groupId, int level)
        {
            // Combines group and level into one key, so group 5 at level 12 gives 5012; keys stay
            // distinct only while the level is between 0 and 999.
            return groupId * 1000 + level;
        }

        // 以组与等级为键索引EquipUpgradeCfg的行，并填入各装备的UpgradeCfgs
        public static void Init()
        {
            // The dictionary and list handed back for EquipUpgradeCfgNew are cleared and refilled
            // with EquipUpgradeCfg rows, so lookups through them use the group*1000+level key
            // rather than each row's own CfgId.
            Dictionary<int, EquipUpgradeCfgNew> all = CfgGenericity<EquipUpgradeCfgNew>.GetAll();
            List<EquipUpgradeCfgNew> list = CfgGenericity<EquipUpgradeCfgNew>.GetAllList();
            all.Clear();
            list.Clear();
            foreach (EquipUpgradeCfg row in CfgGenericity<EquipUpgradeCfg>.AllList)
            {
                // The indexer lets a later row with the same group and level replace the earlier
                // one in the dictionary, while the list keeps both rows.
                all[GetConfigID(row.GroupId, row.Level)] = row;
                list.Add(row);
            }
            foreach (EquipmentCfg equip in CfgGenericity<EquipmentCfg>.AllList)
            {
                // ToDictionary throws ArgumentException if one group has two rows with the same
                // Level; equipment whose group has no rows gets an empty dictionary.
                equip.UpgradeCfgs = list.Where(s => s.GroupId == equip.GroupID).ToDictionary(s => s.Level);
            }
        }
    }
}
