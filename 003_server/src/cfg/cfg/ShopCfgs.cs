/*
 * Declares CSV row types for shop goods, purchase prices, Jjc rewards, rob rewards and FactoryCfg
 * levels. Each class names its file in Path and fills itself in String2Item by consuming cells in
 * column order through the caller's shared idx. Loaded rows are reached through CfgGenericity<T>:
 * ShopCommonCfgs and ShopCfg forward to it, and ShopTabsCfg joins its ShopDetailsCfg rows on each
 * read. ShopMunitionsGoodCfg, SuccessRobTenTimesRewardsCfg and FactoryCfg parse composite cells
 * instead of single numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;

namespace cfg
{
    /// <summary>
    /// 通用商店的商品：GoodTypeMain为奖励类型，Discount为折扣（十分制，0不显示），buyDayLimit为每日限购（0不限）
    /// </summary>
    public class ShopCommonCfg : CfgBase
    {
        public const string Path = "ShopCommonCfg.CSV";
        public EnumShopType ShopType;
        public int GoodTypeMain;
        public int GoodID;
        public int CurrencyType;
        public int BuyPrice;
        public int Discount;
        public int buyUnit;
        public int buyDayLimit;

        /// <summary>
        /// Each read advances idx by one cell, and idx is passed by ref so the caller sees the
        /// final position; the statement order must match the CSV column order, so a new column
        /// needs a read at the same spot or every later field shifts.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Cast from the raw integer without a range check, so a number not defined in
            // EnumShopType still loads as that value.
            ShopType = (EnumShopType)PublicFun.ToInt32(strArray[idx++]);
            GoodTypeMain = PublicFun.ToInt32(strArray[idx++]);
            GoodID = PublicFun.ToInt32(strArray[idx++]);
            CurrencyType = PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
            Discount = PublicFun.ToInt32(strArray[idx++]);
            buyUnit = PublicFun.ToInt32(strArray[idx++]);
            buyDayLimit = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    public static class ShopCommonCfgs
    {
        /// <summary>
        /// Forwards to the ShopCommonCfg rows held by CfgGenericity; nothing here filters by
        /// ShopType.
        /// </summary>
        public static List<ShopCommonCfg> AllList { get { return CfgGenericity<ShopCommonCfg>.AllList; } }
    }

    // 旧商城的商品
    public class ShopDetailsCfg : CfgBase
    {
        public const string Path = "ShopDetailsCfg.CSV";
        public int ShopTypeId;
        public string IconName;
        public string PicPath;
        public int CostType;
        public int CostAmount;
        public int GainType;
        public int ResetType;

        /// <summary>
        /// Read-only alias of CfgId.
        /// </summary>
        public int Id { get { return CfgId; } }

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            ShopTypeId = PublicFun.ToInt32(strArray[idx++]);
            IconName = PublicFun.ToString(strArray[idx++]);
            PicPath = PublicFun.ToString(strArray[idx++]);
            CostType = PublicFun.ToInt32(strArray[idx++]);
            CostAmount = PublicFun.ToInt32(strArray[idx++]);
            GainType = PublicFun.ToInt32(strArray[idx++]);
            ResetType = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 旧商城的页签
    public class ShopTabsCfg : CfgBase
    {
        public const string Path = "ShopTabsCfg.CSV";
        public string IntroTips;

        public Dictionary<int, ShopDetailsCfg> Details
        {
            // Rebuilt on every read by scanning all ShopDetailsCfg rows for a ShopTypeId equal to
            // this tab's CfgId, so cache it inside loops; a tab with no rows gives an empty
            // dictionary, and two matching rows with the same CfgId make ToDictionary throw
            // ArgumentException.
            get { return CfgGenericity<ShopDetailsCfg>.AllList.Where(s => s.ShopTypeId == CfgId).ToDictionary(s => s.CfgId); }
        }

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            IntroTips = PublicFun.ToString(strArray[idx++]);
        }
    }

    /// <summary>
    /// Tab lookup by id: Get forwards to CfgGenericity&lt;ShopTabsCfg&gt;.Get, and Details on the
    /// returned tab then supplies its goods.
    /// </summary>
    public class ShopCfg : Singleton<ShopCfg>
    {
        public ShopTabsCfg Get(int tabId)
        {
            return CfgGenericity<ShopTabsCfg>.Get(tabId);
        }
    }

    // 军需商店商品：Item为奖励类型与配置ID
    public class ShopMunitionsGoodCfg : CfgBase
    {
        public const string Path = "ShopMunitionsGoodCfg.CSV";
        public AwardItem Item;
        public int CurrencyType;
        public int BuyPrice;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Only the first award parsed from the cell is kept; when the cell yields none, a new
            // default AwardItem is stored instead, so Item is not null after parsing.
            Item = CfgRead.Awards(strArray[idx++]).FirstOrDefault() ?? new AwardItem();
            CurrencyType = PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 第N次付费刷新的价格
    public class ShopMunitionsPrizeCfg : CfgBase
    {
        public const string Path = "ShopMunitionsPrizeCfg.CSV";
        public int Prize;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Prize = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 每日定时刷新（当天分钟数）
    public class ShopMunitionsRefreshTimeCfg : CfgBase
    {
        public const string Path = "ShopMunitionsRefreshTimeCfg.CSV";
        public int Time;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Time = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    /// <summary>
    /// Row layout is id, goods type cast to HuiZhangGoodsType, GoodsCfgId, then Cost, all read as
    /// integers.
    /// </summary>
    public class HuiZhangShopCfg : CfgBase
    {
        public const string Path = "HuiZhangShopCfg.CSV";
        public HuiZhangGoodsType Type;
        public int GoodsCfgId;
        public int Cost;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Type = (HuiZhangGoodsType)PublicFun.ToInt32(strArray[idx++]);
            GoodsCfgId = PublicFun.ToInt32(strArray[idx++]);
            Cost = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 竞技场购买挑战次数：ID为第几次购买
    public class JjcPurchaseCfg : CfgBase
    {
        public const string Path = "JjcPurchaseCfg.CSV";
        public int Cost;

        /// <summary>
        /// Read-only alias of CfgId, as in ShopDetailsCfg.
        /// </summary>
        public int Id { get { return CfgId; } }

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Cost = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 竞技场排名徽章奖励
    public class JjcRewardsCfg : CfgBase
    {
        public const string Path = "JjcRewardsCfg.CSV";
        /// <summary>
        /// StartIndex and EndIndex are stored as read; nothing here checks that StartIndex is not
        /// above EndIndex.
        /// </summary>
        public int StartIndex;
        public int EndIndex;
        public int EssentialReward;
        public int Amount;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            StartIndex = PublicFun.ToInt32(strArray[idx++]);
            EndIndex = PublicFun.ToInt32(strArray[idx++]);
            EssentialReward = PublicFun.ToInt32(strArray[idx++]);
            Amount = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 矿场购买掠夺次数
    public class RobTimesPurchaseCfg : CfgBase
    {
        public const string Path = "RobTimesPurchaseCfg.CSV";
        public int PurchaseTimes;
        /// <summary>
        /// Integer cell cast to RolePropertysType without validation, as with the FactoryCfg cost
        /// types.
        /// </summary>
        public RolePropertysType MoneyType;
        public int CostAmout;
        public int Amount;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            PurchaseTimes = PublicFun.ToInt32(strArray[idx++]);
            MoneyType = (RolePropertysType)PublicFun.ToInt32(strArray[idx++]);
            CostAmout = PublicFun.ToInt32(strArray[idx++]);
            Amount = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    public class SuccessRobTenTimesRewardsCfg : CfgBase
    {
        public const string Path = "SuccessRobTenTimesRewardsCfg.CSV";
        /// <summary>
        /// Keeps the whole award list from the cell, whereas ShopMunitionsGoodCfg keeps only the
        /// first award.
        /// </summary>
        public List<AwardItem> Rewards;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Rewards = CfgRead.Awards(strArray[idx++]);
        }
    }

    /// <summary>
    /// 矿：ID = 类型*10000 + 序号*1000 + 等级；CostDic为升级价格（货币类型*数量|...）
    /// </summary>
    public class FactoryCfg : CfgBase
    {
        public const string Path = "FactoryCfg.CSV";
        public int OutEfficiency;
        public int OutLimit;
        public int WorkerNum;
        public int MaxLevel;
        /// <summary>
        /// Created empty with each object and filled by String2Item; an empty or all-'|' cost cell
        /// leaves it empty.
        /// </summary>
        public Dictionary<RolePropertysType, int> CostDic = new Dictionary<RolePropertysType, int>();

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            OutEfficiency = PublicFun.ToInt32(strArray[idx++]);
            OutLimit = PublicFun.ToInt32(strArray[idx++]);
            WorkerNum = PublicFun.ToInt32(strArray[idx++]);
            MaxLevel = PublicFun.ToInt32(strArray[idx++]);
            // The cell holds type*amount entries joined by '|', with empty entries dropped;
            // "1*500|2*30" gives {1: 500, 2: 30}, and a type that appears twice keeps its last
            // amount because the indexer overwrites.
            foreach (string s in strArray[idx++].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // An entry without '*' leaves p with one element, and p[1] then throws
                // IndexOutOfRangeException.
                string[] p = s.Split('*');
                CostDic[(RolePropertysType)PublicFun.ToInt32(p[0])] = PublicFun.ToInt32(p[1]);
            }
        }
    }
}
