/*
 * Describes one army's data at battle start: identity, level, formation position, auto-skill flag,
 * skill ids, and the equipment and servant property bonuses keyed by ArmyPropertyType.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 开战时一支部队的信息
    /// </summary>
    [ProtoContract]
    public class BattleArmyInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public int CfgId { get; set; }

        [ProtoMember(3)]
        public int Lv { get; set; }

        [ProtoMember(4)]
        public bool IsHero { get; set; }

        [ProtoMember(5)]
        public int PositionBuZhen { get; set; }

        //是否自动释放技能
        [ProtoMember(6)]
        public bool Auto { get; set; }

        [ProtoMember(7)]
        public int ZhanFa { get; set; }

        [ProtoMember(8)]
        public int Quality { get; set; }

        /// <summary>
        /// Skills starts as an empty list, so an army with no skills decodes to an empty list.
        /// </summary>
        [ProtoMember(9)]
        public List<int> Skills { get; set; } = new List<int>();

        //装备加成
        [ProtoMember(10)]
        public Dictionary<ArmyPropertyType, int> EquipAdds { get; set; } = new Dictionary<ArmyPropertyType, int>();

        //副将加成
        [ProtoMember(11)]
        public Dictionary<ArmyPropertyType, int> ServantAdds { get; set; } = new Dictionary<ArmyPropertyType, int>();

        /// <summary>
        /// After construction both bonus dictionaries exist and are empty, so decoding and code
        /// that adds bonuses never meet null.
        /// </summary>
        public BattleArmyInfo()
        {
            EquipAdds = new Dictionary<ArmyPropertyType, int>();
            ServantAdds = new Dictionary<ArmyPropertyType, int>();
        }
    }
}
