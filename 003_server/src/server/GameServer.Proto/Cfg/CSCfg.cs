/*
 * Turns split CSV rows into typed config records, with one class per table, each deriving from
 * CfgBase and naming its table file in Path. Every String2Item reads cells from strArray starting
 * at the caller's idx and advances that shared ref index past each cell it consumes, so the order
 * of reads must match the table's column order. Each reader sets the inherited CfgId, from a
 * column in most tables and computed from two columns in one. Some readers also step idx past
 * extra columns. The reward tables group cells into type, id and count triples and build AwardItem
 * lists from them, leaving out empty slots.
 */
using System;
using System.Collections.Generic;

namespace cfg
{
    public class BuDuiGuiMoShengJiCfg : CfgBase
    {
        public const string Path = "BuDuiGuiMoShengJiCfg.CSV"; //path 路径配置项
        /// <summary>
        ///  等级类型
        /// </summary>
        public int Type { get; protected set; }
        /// <summary>
        /// 部队兵力数量
        /// </summary>
        public int BingLi { get; protected set; }
        /// <summary>
        /// 消耗的货币类型
        /// </summary>
        public int CurrencyType { get; protected set; }
        /// <summary>
        /// 消耗的货币数量
        /// </summary>
        public int CurrencyCost { get; protected set; }
        /// <summary>
        /// Reads Type, BingLi, currency type and cost in that order, then skips one more column.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            Type = System.Convert.ToInt32(strArray[idx++]);
            BingLi = System.Convert.ToInt32(strArray[idx++]);
            // Builds the key from two columns, for example BingLi 5 and Type 3 give 503. Keys stay
            // distinct only while Type is between 0 and 99; Type 100 with BingLi 4 gives 500, the
            // same key as BingLi 5 with Type 0.
            CfgId = BingLi * 100 + Type;
            CurrencyType = System.Convert.ToInt32(strArray[idx++]);
            CurrencyCost = System.Convert.ToInt32(strArray[idx++]);
            // Steps past a trailing column that is not stored, so idx ends after the whole row.
            idx += 1;
        }
    }
}
namespace cfg
{
    public class BuDuiShengJiCfg : CfgBase
    {
        public const string Path = "BuDuiShengJiCfg.CSV"; //path 路径配置项
        /// <summary>
        /// 部队攻击加成（军团科技加成）
        /// </summary>
        public float AddAttack { get; protected set; }
        /// <summary>
        /// 部队防御加成（军团科技加成）
        /// </summary>
        public float AddDefense { get; protected set; }
        /// <summary>
        /// 增加部队固定血量
        /// </summary>
        public int AddHp { get; protected set; }
        /// <summary>
        /// 增加部队攻击距离
        /// </summary>
        public int AddAttackRadius { get; protected set; }
        /// <summary>
        /// 增加部队攻击速度
        /// </summary>
        public int AddAttackSpeed { get; protected set; }
        /// <summary>
        /// 增加速度
        /// </summary>
        public int AddSpeed { get; protected set; }
        /// <summary>
        /// 增加闪避率
        /// </summary>
        public int AddDodge { get; protected set; }
        /// <summary>
        /// 增加暴击率
        /// </summary>
        public int AddBaoji { get; protected set; }
        /// <summary>
        /// 升级消耗货币类型
        /// </summary>
        public int CurrencyType { get; protected set; }
        /// <summary>
        /// 升级消耗货币数量
        /// </summary>
        public int CurrencyCost { get; protected set; }
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            AddAttack = ((float)System.Convert.ToDouble(strArray[idx++]));
            AddDefense = ((float)System.Convert.ToDouble(strArray[idx++]));
            AddHp = System.Convert.ToInt32(strArray[idx++]);
            AddAttackRadius = System.Convert.ToInt32(strArray[idx++]);
            AddAttackSpeed = System.Convert.ToInt32(strArray[idx++]);
            AddSpeed = System.Convert.ToInt32(strArray[idx++]);
            // The crit column comes before the dodge column, which is the reverse of the order the
            // properties are declared in. Swapping these two reads would swap the values.
            AddBaoji = System.Convert.ToInt32(strArray[idx++]);
            AddDodge = System.Convert.ToInt32(strArray[idx++]);
            CurrencyType = System.Convert.ToInt32(strArray[idx++]);
            CurrencyCost = System.Convert.ToInt32(strArray[idx++]);
            // Skips one trailing column that is not stored.
            idx += 1;
        }
    }
}
namespace cfg
{
    public class BuDuiShengJiYueShuCfg : CfgBase
    {
        public const string Path = "BuDuiShengJiYueShuCfg.CSV"; //path 路径配置项
        /// <summary>
        /// 兵力
        /// </summary>
        public int ArmyBingLi { get; protected set; }
        /// <summary>
        /// 部队阶级
        /// </summary>
        public int ArmyLevel { get; protected set; }
        /// <summary>
        /// 装备升级上限
        /// </summary>
        public int EquipMaxLevel { get; protected set; }
        /// <summary>
        /// Reads exactly four columns and skips no trailing column.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            ArmyBingLi = System.Convert.ToInt32(strArray[idx++]);
            ArmyLevel = System.Convert.ToInt32(strArray[idx++]);
            EquipMaxLevel = System.Convert.ToInt32(strArray[idx++]);
        }
    }
}
namespace GameServer.Proto.Cfg
{
    public class ChapterBaoXiangRewardsCfg : cfg.CfgBase
    {
        public const string Path = "ChapterBaoXiangRewardsCfg.CSV";
        public int ChapterId { get; set; }
        public int NeedStarNum { get; set; }
        public List<GameServer.Proto.Protocol.AwardItem> Rewards { get; set; }
        public override void String2Item(string[] strArray, ref int idx)
        {
            // A new list is made for each parse, so re-reading a row replaces its rewards instead
            // of adding to them.
            Rewards = new List<Protocol.AwardItem>();
            this.CfgId = System.Convert.ToInt32(strArray[idx++]);
            this.ChapterId = System.Convert.ToInt32(strArray[idx++]);
            this.NeedStarNum = System.Convert.ToInt32(strArray[idx++]);
            // Every cell after the three fixed columns is read as one reward triple. For example,
            // 12 cells with idx at 3 give 9 / 3 = 3 triples. Any leftover one or two cells are
            // ignored.
            int num = (strArray.Length - idx) / 3;
            for (int i = 0; i < num; i++)
            {
                var data = new GameServer.Proto.Protocol.AwardItem()
                {
                    AwardType = (GameServer.Proto.Commom.EnumRewardType)Convert.ToInt32(strArray[idx++]),
                    CfgId = System.Convert.ToInt32(strArray[idx++]),
                    AwardNum = System.Convert.ToInt32(strArray[idx++]),
                };
                // All three cells are read before this check, so skipping a slot with id 0 or type
                // None still leaves idx on the next triple.
                if (data.CfgId == 0 || data.AwardType == GameServer.Proto.Commom.EnumRewardType.None)
                {
                    continue;
                }
                Rewards.Add(data);
            }
        }
    }
}
namespace cfg
{
    public class ClanBattleTimeCfg : CfgBase
    {
        public const string Path = "ClanBattleTimeCfg.CSV"; //path 路径配置项

        /// <summary>
        /// Cast from an integer column, where Sunday is 0 and Saturday is 6.
        /// </summary>
        public DayOfWeek Week { get; private set; }
        public Dictionary<GameServer.Proto.Public.EnumCBState, string> mapTime { get; private set; }
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            // The second column is skipped and not stored.
            idx += 1;
            Week = (DayOfWeek)System.Convert.ToInt32(strArray[idx++]);
            mapTime = new Dictionary<GameServer.Proto.Public.EnumCBState, string>();
            // The five phase times are kept as raw strings, mapped in column order CampPrepare,
            // Mark, Battle, WarReport, Preparing. A duplicate key would make Add throw.
            mapTime.Add(GameServer.Proto.Public.EnumCBState.CampPrepare, strArray[idx++]);
            mapTime.Add(GameServer.Proto.Public.EnumCBState.Mark, strArray[idx++]);
            mapTime.Add(GameServer.Proto.Public.EnumCBState.Battle, strArray[idx++]);
            mapTime.Add(GameServer.Proto.Public.EnumCBState.WarReport, strArray[idx++]);
            mapTime.Add(GameServer.Proto.Public.EnumCBState.Preparing, strArray[idx++]);
        }
    }
}
namespace cfg
{
    public class ClanConfigCfg : CfgBase
    {
        public const string Path = "ClanConfigCfg.CSV";
        /// <summary>
        /// 介绍道具栏上限
        /// </summary>
        public int LimitItemsCount { get; set; }
        /// <summary>
        /// 创建军团货币类型
        /// </summary>
        public GameServer.Proto.Commom.RolePropertysType CurrencyType { get; set; }
        /// <summary>
        /// 创建军团花费
        /// </summary>
        public int BuyPrice { get; set; }
        /// <summary>
        /// 创建学会帮助技能等级
        /// </summary>
        public int SkillLevel { get; set; }
        /// <summary>
        /// 创建帮派职位升级间隔时间（秒）
        /// </summary>
        public int UpLevelCD { get; set; }
        /// <summary>
        /// Reads six columns in a fixed order with no trailing skip.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            LimitItemsCount = System.Convert.ToInt32(strArray[idx++]);
            // The integer is cast to the enum without checking that it names a defined member.
            CurrencyType = (GameServer.Proto.Commom.RolePropertysType)Convert.ToInt32(strArray[idx++]);
            BuyPrice = System.Convert.ToInt32(strArray[idx++]);
            SkillLevel = System.Convert.ToInt32(strArray[idx++]);
            UpLevelCD = System.Convert.ToInt32(strArray[idx++]);
        }
    }
}
namespace cfg
{
    public class ClanHireCfg : CfgBase
    {
        public const string Path = "ClanHireCfg.CSV";
        /// <summary>
        /// 战斗力下限
        /// </summary>
        public int limitMinPower { get; set; }
        /// <summary>
        /// 战斗力上限
        /// </summary>
        public int limitMaxPower { get; set; }
        /// <summary>
        /// 奖励
        /// </summary>
        public List<GameServer.Proto.Protocol.AwardItem> Rewards { get; private set; }
        /// <summary>
        /// 军团贡献度比例
        /// </summary>
        public int Ratio { get; set; }
        public override void String2Item(string[] strArray, ref int idx)
        {
            this.CfgId = Convert.ToInt32(strArray[idx++]);
            this.limitMinPower = Convert.ToInt32(strArray[idx++]);
            this.limitMaxPower = Convert.ToInt32(strArray[idx++]);
            Rewards = new List<GameServer.Proto.Protocol.AwardItem>();
            // The table has exactly two reward slots of type, id and count between the power
            // limits and Ratio.
            for (int i = 0; i < 2; i++)
            {
                GameServer.Proto.Commom.EnumRewardType enumType = (GameServer.Proto.Commom.EnumRewardType)Convert.ToInt32(strArray[idx++]);
                // An empty slot still takes up its id and count cells. Stepping idx twice keeps
                // the next slot, and then Ratio, on the right columns.
                if (enumType == GameServer.Proto.Commom.EnumRewardType.None)
                {
                    idx++;
                    idx++;
                    continue;
                }
                var data = new GameServer.Proto.Protocol.AwardItem() { AwardType = enumType, CfgId = System.Convert.ToInt32(strArray[idx++]), AwardNum = System.Convert.ToInt32(strArray[idx++]) };
                Rewards.Add(data);
            }
            // With idx starting at 0, Ratio is read from column 9, after the key, the two limits
            // and the two three-column slots.
            this.Ratio = Convert.ToInt32(strArray[idx++]);
        }
    }
}
namespace cfg
{
    public class ClanRankRewardCfg : CfgBase
    {
        public const string Path = "ClanRankRewardCfg.CSV";
        public List<GameServer.Proto.Protocol.AwardItem> Rewards { get; private set; }
        public override void String2Item(string[] strArray, ref int idx)
        {
            // A fresh list for each row, so rewards from an earlier parse do not carry over.
            Rewards = new List<GameServer.Proto.Protocol.AwardItem>();
            this.CfgId = Convert.ToInt32(strArray[idx++]);
            // Five fixed reward slots follow the key. Only the type is checked, so a slot with id
            // 0 and a type other than None is kept, unlike in the chapter box table.
            for (int i = 0; i < 5; i++)
            {
                GameServer.Proto.Commom.EnumRewardType enumType = (GameServer.Proto.Commom.EnumRewardType)Convert.ToInt32(strArray[idx++]);
                if (enumType == GameServer.Proto.Commom.EnumRewardType.None)
                {
                    // Skips the unused id and count cells so the next slot's type is read from the
                    // correct column.
                    idx++;
                    idx++;
                    continue;
                }
                var data = new GameServer.Proto.Protocol.AwardItem() { AwardType = enumType, CfgId = System.Convert.ToInt32(strArray[idx++]), AwardNum = System.Convert.ToInt32(strArray[idx++]) };
                Rewards.Add(data);
            }
        }
    }
}
