/*
 * Describes one hero the player owns: its instance id, config TypeId, experience, level, skills,
 * army level, army people count level and lock flag. HeroId names this copy, and TypeId points at
 * its configuration.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 武将（玩家拥有的卡牌）
    /// </summary>
    [ProtoContract]
    public class Hero
    {
        [ProtoMember(1)]
        public long HeroId { get; set; }

        //武将配置ID
        [ProtoMember(2)]
        public int TypeId { get; set; }

        [ProtoMember(3)]
        public int Exp { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        [ProtoMember(5)]
        public List<int> Skills { get; set; } = new List<int>();

        //部队等级
        [ProtoMember(6)]
        public int ArmyLevel { get; set; }

        //部队人数等级
        [ProtoMember(7)]
        public int ArmyPeopleCountLevel { get; set; }

        [ProtoMember(8)]
        public bool Locked { get; set; }
    }
}
