/*
 * Describes one equipment item as sent to the client: its config, quality, privilege skill,
 * property list, experience, level and wearer. Each property pairs an army property type with an
 * amount. IsUsing and UseHero together tell whether the item is worn and by which hero.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 装备
    /// </summary>
    [ProtoContract]
    public class SItem
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public EnumItemType Type { get; set; }

        [ProtoMember(3)]
        public int CfgId { get; set; }

        [ProtoMember(4)]
        public EnumItemQuality Quality { get; set; }

        [ProtoMember(5)]
        public bool IsUsing { get; set; }

        //专属技能
        [ProtoMember(6)]
        public int PrivilegeId { get; set; }

        /// <summary>
        /// Starts empty, not null, with one entry for each property the item grants.
        /// </summary>
        [ProtoMember(7)]
        public List<SItemProperty> ItemProperties { get; set; } = new List<SItemProperty>();

        [ProtoMember(8)]
        public int CurrentExp { get; set; }

        [ProtoMember(9)]
        public int Level { get; set; }

        //穿戴的武将ID
        [ProtoMember(10)]
        public long UseHero { get; set; }
    }

    //装备属性
    [ProtoContract]
    public class SItemProperty
    {
        [ProtoMember(1)]
        public ArmyPropertyType Type { get; set; }

        [ProtoMember(2)]
        public int Amount { get; set; }
    }
}
