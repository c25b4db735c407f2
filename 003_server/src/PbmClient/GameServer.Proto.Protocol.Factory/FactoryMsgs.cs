/*
 * Defines the factory (mine) messages: syncing all factory data, upgrading or opening a factory,
 * placing heroes as managers, harvesting output, robbing other players, fetching revenge targets
 * and buying rob attempts. Most replies carry a success flag with the updated SFactoryItem or
 * manager map, so the client can replace its local copy. Robbing starts with finding a target,
 * whose reply gives the target's name, fight value, heroes and gain amount. A later rob request
 * then names that target by RobeeId. Tag numbers are the wire contract.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.Factory
{
    [ProtoContract]
    public class CFactorySync
    {
        [ProtoMember(1)]
        public long RoleId { get; set; }
    }

    [ProtoContract]
    public class SFactorySync
    {
        [ProtoMember(1)]
        public bool IsSuceess { get; set; }

        /// <summary>
        /// Null unless the sender sets it, so check the success flag before reading it.
        /// </summary>
        [ProtoMember(2)]
        public SFactoryData FactoryData { get; set; }
    }

    //升级或开启矿场
    [ProtoContract]
    public class CFactoryUpgrade
    {
        /// <summary>
        /// The currency the client chooses to pay with.
        /// </summary>
        [ProtoMember(1)]
        public RolePropertysType CostHuoBiType { get; set; }

        //升级后等级的FactoryCfg id
        [ProtoMember(2)]
        public int FactoryUpgradeId { get; set; }
    }

    [ProtoContract]
    public class SFactoryUpgrade
    {
        [ProtoMember(1)]
        public bool IsSuceess { get; set; }

        [ProtoMember(2)]
        public SFactoryItem FactoryItem { get; set; }
    }

    [ProtoContract]
    public class CFactoryPlaceHero
    {
        /// <summary>
        /// A manager position index, matching the keys of the FactoryHeroManager map returned in
        /// the reply.
        /// </summary>
        [ProtoMember(1)]
        public int HeroPosIndex { get; set; }

        //0 表示撤下
        [ProtoMember(2)]
        public long HeroId { get; set; }
    }

    [ProtoContract]
    public class SFactoryPlaceHero
    {
        [ProtoMember(1)]
        public bool IsSuceess { get; set; }

        /// <summary>
        /// The hero that held the position before, paired with NewHeroId for the hero placed now.
        /// </summary>
        [ProtoMember(2)]
        public long OldHeroId { get; set; }

        [ProtoMember(3)]
        public long NewHeroId { get; set; }

        /// <summary>
        /// The whole manager map after the change, position to hero id, so the client can replace
        /// its copy rather than patch a single entry.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, long> FactoryHeroManager { get; set; } = new Dictionary<int, long>();

        /// <summary>
        /// Creates the map again, so it is never null, even when a reply arrives with no entries.
        /// </summary>
        public SFactoryPlaceHero()
        {
            FactoryHeroManager = new Dictionary<int, long>();
        }
    }

    [ProtoContract]
    public class CFactoryHarvest
    {
        [ProtoMember(1)]
        public int FactoryIndex { get; set; }

        [ProtoMember(2)]
        public EnumFactoryType FactoryType { get; set; }
    }

    [ProtoContract]
    public class SFactoryHavest
    {
        [ProtoMember(1)]
        public bool IsSuceess { get; set; }

        /// <summary>
        /// Sent separately from HarvestAddition, so the client can show the manager bonus on its
        /// own.
        /// </summary>
        [ProtoMember(2)]
        public int HarvestAmount { get; set; }

        //武将管理加成
        [ProtoMember(3)]
        public int HarvestAddition { get; set; }

        [ProtoMember(4)]
        public SFactoryItem FactoryItem { get; set; }
    }

    [ProtoContract]
    public class CFactoryRob
    {
        [ProtoMember(1)]
        public EnumRobFactoryType RobFactoryType { get; set; }

        [ProtoMember(2)]
        public long RobeeId { get; set; }
    }

    [ProtoContract]
    public class SFactoryRob
    {
        [ProtoMember(1)]
        public long RobeeId { get; set; }

        /// <summary>
        /// Free rob count for today, the same figure SFactoryData.DailyFreeRobTimes holds.
        /// </summary>
        [ProtoMember(2)]
        public int DailyFreeRobTimes { get; set; }
    }

    [ProtoContract]
    public class CGetSuccessRobTenTimesReward
    {
        [ProtoMember(1)]
        public long RoleId { get; set; }
    }

    [ProtoContract]
    public class SGetSuccessRobTenTimesReward
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }
    }

    //查找掠夺对象，ChangeRobee 为换一个
    [ProtoContract]
    public class CGetFactoryRobee
    {
        [ProtoMember(1)]
        public long RoleId { get; set; }

        [ProtoMember(2)]
        public bool ChangeRobee { get; set; }
    }

    [ProtoContract]
    public class SGetFactoryRobee
    {
        [ProtoMember(1)]
        public long RobeeId { get; set; }

        [ProtoMember(2)]
        public string RobeeName { get; set; }

        [ProtoMember(3)]
        public int RobeeFightValue { get; set; }

        [ProtoMember(4)]
        public List<SRobeeHero> RobeeHeros { get; set; } = new List<SRobeeHero>();

        [ProtoMember(5)]
        public int RobGainAmount { get; set; }

        //剩余免费换对手次数
        [ProtoMember(6)]
        public int RestChangeRobeeCount { get; set; }

        /// <summary>
        /// Creates the hero list again, so it starts empty rather than null.
        /// </summary>
        public SGetFactoryRobee()
        {
            RobeeHeros = new List<SRobeeHero>();
        }
    }

    [ProtoContract]
    public class SRobeeHero
    {
        [ProtoMember(1)]
        public int CfgId { get; set; }

        [ProtoMember(2)]
        public int Level { get; set; }
    }

    /// <summary>
    /// Asks for details of a player from the revenge list. The reply has the same fields as
    /// SGetFactoryRobee except RestChangeRobeeCount.
    /// </summary>
    [ProtoContract]
    public class CGetRevengerInfo
    {
        [ProtoMember(1)]
        public long RobeeId { get; set; }

        [ProtoMember(2)]
        public long RoleId { get; set; }
    }

    [ProtoContract]
    public class SGetRevengerInfo
    {
        [ProtoMember(1)]
        public long RobeeId { get; set; }

        [ProtoMember(2)]
        public string RobeeName { get; set; }

        [ProtoMember(3)]
        public int RobeeFightValue { get; set; }

        [ProtoMember(4)]
        public List<SRobeeHero> RobeeHeros { get; set; } = new List<SRobeeHero>();

        [ProtoMember(5)]
        public int RobGainAmount { get; set; }

        public SGetRevengerInfo()
        {
            // Creates the hero list again, so it starts empty rather than null, as in
            // SGetFactoryRobee.
            RobeeHeros = new List<SRobeeHero>();
        }
    }

    [ProtoContract]
    public class CBuyRobTimes
    {
        //购买后的第几次
        [ProtoMember(1)]
        public int RobTimes { get; set; }
    }

    [ProtoContract]
    public class SBuyRobTimes
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        [ProtoMember(2)]
        public int RobTimes { get; set; }
    }
}
