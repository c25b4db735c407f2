/*
 * Describes one troop in a formation: its hero, config, level and skills, its two position values
 * and ZhanFa, its worn equipment, its servants, and the backup and main flags. Servants map each
 * servant type to a hero id. Because dictionary keys are unique, a troop holds at most one hero
 * per servant type. All collections start empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Cfg.Servant;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 阵容中的一支部队
    /// </summary>
    [ProtoContract]
    public class Troop
    {
        [ProtoMember(1)]
        public long HeroId { get; set; }

        [ProtoMember(2)]
        public int CfgId { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }

        [ProtoMember(4)]
        public List<int> Skills { get; set; } = new List<int>();

        /// <summary>
        /// [1~12]
        /// </summary>
        [ProtoMember(5)]
        public int PositionId { get; set; }

        /// <summary>
        /// 布阵位置
        /// </summary>
        [ProtoMember(6)]
        public int PositionBuZhen { get; set; }

        [ProtoMember(7)]
        public int ZhanFa { get; set; }

        //穿戴的装备ID
        [ProtoMember(8)]
        public List<long> ItemIds { get; set; } = new List<long>();

        //副将：类型 -> 武将ID
        [ProtoMember(9)]
        public Dictionary<EnumServantType, long> Servants { get; set; } = new Dictionary<EnumServantType, long>();

        //0 主力，1 援军
        [ProtoMember(10)]
        public int FlagBackup { get; set; }

        [ProtoMember(11)]
        public bool IsMain { get; set; }
    }
}
