/*
 * Declares CSV row types for MarriageLevel and FriendShipLevel thresholds, gifts, clan donations,
 * ClanSkillCfg levels, their panel index and CClanStrongholdCfg points. Each String2Item consumes
 * cells in column order through the shared idx. MarriageLevel parses a composite property cell,
 * FriendShipGift reuses the MarriageGift parsing under another file, and ClanSkillCfg computes its
 * CfgId from type and level instead of reading an id column.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;

namespace cfg
{
    /// <summary>
    /// 婚姻等级：恩爱度达到MinPoint后的属性加成（属性类型*比例|...）
    /// </summary>
    public class MarriageLevel : CfgBase
    {
        public const string Path = "MarriageLevelCfg.CSV";
        public int MinPoint;
        /// <summary>
        /// Filled by String2Item with one CProAddRatio per non-empty entry, in cell order;
        /// "1*0.05|3*0.1" adds ProType 1 with 0.05 and then ProType 3 with 0.1. Unlike
        /// FactoryCfg.CostDic, repeated types are all kept. An entry without '*' throws
        /// IndexOutOfRangeException.
        /// </summary>
        public List<CProAddRatio> lstPro = new List<CProAddRatio>();

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            MinPoint = PublicFun.ToInt32(strArray[idx++]);
            foreach (string s in strArray[idx++].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = s.Split('*');
                lstPro.Add(new CProAddRatio { ProType = PublicFun.ToInt32(p[0]), AddRatio = PublicFun.ToFloat(p[1]) });
            }
        }
    }

    // 结拜等级：情义点达到MinPoint后的攻防血加成
    public class FriendShipLevel : CfgBase
    {
        public const string Path = "FriendShipLevelCfg.CSV";
        public int MinPoint;
        public float PerAtt;
        public float PerDef;
        public float PerHp;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            MinPoint = PublicFun.ToInt32(strArray[idx++]);
            PerAtt = PublicFun.ToFloat(strArray[idx++]);
            PerDef = PublicFun.ToFloat(strArray[idx++]);
            PerHp = PublicFun.ToFloat(strArray[idx++]);
        }
    }

    // 婚姻礼物：元宝价格与增加的恩爱度
    public class MarriageGift : CfgBase
    {
        public const string Path = "MarriageGiftCfg.CSV";
        public string GoodName;
        public string GoodDes;
        public int BuyPrice;
        public int AddLovePoint;

        public override void String2Item(string[] strArray, ref int idx)
        {
            // Five cells: id, name, description, price and love points, with only the two texts
            // read as strings; FriendShipGift rows use the same layout.
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            GoodName = PublicFun.ToString(strArray[idx++]);
            GoodDes = PublicFun.ToString(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
            AddLovePoint = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    public class FriendShipGift : MarriageGift
    {
        /// <summary>
        /// Same columns and parsing as MarriageGift, and only the file differs; the const is hidden
        /// with new, so FriendShipGift.Path and MarriageGift.Path resolve by the type named, not by
        /// the object.
        /// </summary>
        public new const string Path = "FriendShipGiftCfg.CSV";
    }

    // 联盟捐献
    public class ClanDonate : CfgBase
    {
        public const string Path = "ClanDonateCfg.CSV";
        public RolePropertysType CurrencyType;
        public int BuyPrice;
        public int AddVal;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Cast without validation, so an undefined number still loads.
            CurrencyType = (RolePropertysType)PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
            AddVal = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    /// <summary>
    /// 联盟科技：ID = 类型*100 + 等级；Ratio为PropertyID属性的加成
    /// </summary>
    public class ClanSkillCfg : CfgBase
    {
        public const string Path = "ClanSkillCfg.CSV";
        public int TypeID;
        public int Level;
        public string Name;
        public string Des;
        public int PropertyID;
        public float Ratio;
        public int ClanCtriCost;
        public RolePropertysType CurrencyType1;
        public int BuyPrice1;

        public override void String2Item(string[] strArray, ref int idx)
        {
            // The first two cells are type and level; CfgId is not read from a cell but computed
            // from them.
            TypeID = PublicFun.ToInt32(strArray[idx++]);
            Level = PublicFun.ToInt32(strArray[idx++]);
            // Set after both parts are read and built with ConvClanSkillID, so callers that look
            // up a type and level use the same key.
            CfgId = ConvClanSkillID(TypeID, Level);
            Name = PublicFun.ToString(strArray[idx++]);
            Des = PublicFun.ToString(strArray[idx++]);
            PropertyID = PublicFun.ToInt32(strArray[idx++]);
            Ratio = PublicFun.ToFloat(strArray[idx++]);
            ClanCtriCost = PublicFun.ToInt32(strArray[idx++]);
            CurrencyType1 = (RolePropertysType)PublicFun.ToInt32(strArray[idx++]);
            BuyPrice1 = PublicFun.ToInt32(strArray[idx++]);
        }

        /// <summary>
        /// Type 3 at level 7 gives 307. Ids stay unique only while level is within 0 to 99: type 3
        /// at level 100 gives 400, the same as type 4 at level 0.
        /// </summary>
        public static int ConvClanSkillID(int typeId, int level)
        {
            return typeId * 100 + level;
        }
    }

    // 科技面板第几格对应的科技ID
    public class ClanSkillIndexCfg : CfgBase
    {
        public const string Path = "ClanSkillIndexCfg.CSV";
        public int SkillID;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            SkillID = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 联盟战据点：MoveId为相邻据点
    public class CClanStrongholdCfg : CfgBase
    {
        public const string Path = "CClanStrongholdCfg.CSV";
        public string Name;
        public int Rate;
        public int ProduceCount;
        /// <summary>
        /// Parsed from a single cell with CfgRead.Ints.
        /// </summary>
        public List<int> MoveId;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Rate = PublicFun.ToInt32(strArray[idx++]);
            ProduceCount = PublicFun.ToInt32(strArray[idx++]);
            MoveId = CfgRead.Ints(strArray[idx++]);
        }
    }
}
