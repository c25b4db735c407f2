/*
 * Holds the full factory state for one player. It keeps factories keyed by index, manager
 * positions mapped to hero ids, today's free rob and free opponent-change counts, the success rob
 * count, the rob protection time, and the list of players who robbed this one. Each factory
 * records its type, its level, its current output, the seconds it has produced and whether it is
 * producing. The constructor creates every collection, so a new or deserialized object starts with
 * empty maps and lists rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Factory
{
    /// <summary>
    /// 作坊（矿场）数据
    /// </summary>
    [ProtoContract]
    public class SFactoryData
    {
        //矿场索引 -> 矿场
        [ProtoMember(1)]
        public Dictionary<int, SFactoryItem> FactoryItems { get; set; } = new Dictionary<int, SFactoryItem>();

        //管理者位置 -> 武将ID
        [ProtoMember(2)]
        public Dictionary<int, long> FactoryHeroManager { get; set; } = new Dictionary<int, long>();

        //今日剩余免费掠夺次数
        [ProtoMember(3)]
        public int DailyFreeRobTimes { get; set; }

        //今日剩余免费换对手次数
        [ProtoMember(4)]
        public int DailyFreeChangeRobeeTimes { get; set; }

        [ProtoMember(5)]
        public int SuccessRobTimes { get; set; }

        //被掠夺保护时间
        [ProtoMember(6)]
        public long RobProtectTime { get; set; }

        //复仇列表
        [ProtoMember(7)]
        public List<SRevengerInfo> RevengerInfos { get; set; } = new List<SRevengerInfo>();

        public SFactoryData()
        {
            FactoryItems = new Dictionary<int, SFactoryItem>();
            FactoryHeroManager = new Dictionary<int, long>();
            RevengerInfos = new List<SRevengerInfo>();
        }
    }

    //一座矿场
    [ProtoContract]
    public class SFactoryItem
    {
        /// <summary>
        /// The item carries its own index, so it can still be identified when sent alone, as
        /// SFactoryUpgrade and SFactoryHavest do.
        /// </summary>
        [ProtoMember(1)]
        public int FactoryIndex { get; set; }

        [ProtoMember(2)]
        public EnumFactoryType FactoryType { get; set; }

        //0 表示未开启
        [ProtoMember(3)]
        public int FactoryLevel { get; set; }

        //当前产出量
        [ProtoMember(4)]
        public int CurrentOutAmount { get; set; }

        //已生产的秒数
        [ProtoMember(5)]
        public int ProduceTime { get; set; }

        [ProtoMember(6)]
        public bool IsProducing { get; set; }
    }

    //掠夺过自己的玩家
    [ProtoContract]
    public class SRevengerInfo
    {
        [ProtoMember(1)]
        public long RevengerId { get; set; }

        [ProtoMember(2)]
        public int RevengerFightValue { get; set; }

        [ProtoMember(3)]
        public int RevengerLevel { get; set; }

        //true 为男性
        [ProtoMember(4)]
        public bool RevengerGender { get; set; }

        /// <summary>
        /// Held as a long, like RobProtectTime, not as a DateTime.
        /// </summary>
        [ProtoMember(5)]
        public long RobTime { get; set; }

        [ProtoMember(6)]
        public int RobAmount { get; set; }

        [ProtoMember(7)]
        public int VipLevel { get; set; }
    }
}
