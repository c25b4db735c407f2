/*
 * Defines the hero card messages: raising a hero's level, raising its grade using DNA, dismantling
 * heroes, raising army level and army size, changing formation positions, and pushing equipment
 * changes. Requests name heroes by long Id. Replies carry IsSuccess and, where relevant, the id
 * and the new level. A position change sends a list of Detail entries, each naming a hero with its
 * PositionBuZhen and ZhanFa.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //武将升级
    [ProtoContract]
    public class CCardShengJi
    {
        [ProtoMember(1)] public long Id { get; set; }
        [ProtoMember(2)] public int Lv { get; set; } //提升的级数
    }

    [ProtoContract]
    public class SCardShengJi
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public long Id { get; set; }
        [ProtoMember(3)] public int Lv { get; set; } //新等级
    }

    //武将升品
    [ProtoContract]
    public class CCardShengPin
    {
        [ProtoMember(1)] public long Id { get; set; }
        [ProtoMember(2)] public int DNAId { get; set; }
        [ProtoMember(3)] public int DNACost { get; set; }
    }

    [ProtoContract]
    public class SCardShengPin
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public long Id { get; set; }
    }

    //武将分解
    [ProtoContract]
    public class CCardFenJie
    {
        [ProtoMember(1)] public List<long> Ids { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class SCardFenJie
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public List<long> Ids { get; set; } = new List<long>();
    }

    //部队升级
    [ProtoContract]
    public class CBuDuiShengJi
    {
        [ProtoMember(1)] public long Id { get; set; }
        [ProtoMember(2)] public int Lv { get; set; }
        [ProtoMember(3)] public int RolePropertysType { get; set; } //花费的货币
    }

    [ProtoContract]
    public class SBuDuiShengJi
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public long Id { get; set; }
        [ProtoMember(3)] public int Lv { get; set; }
    }

    //部队人数升级
    [ProtoContract]
    public class CArmyPeopelCountUpLevel
    {
        [ProtoMember(1)] public long Id { get; set; }
        [ProtoMember(2)] public int Lv { get; set; }
    }

    [ProtoContract]
    public class SArmyPeopelCountUpLevel
    {
        /// <summary>
        /// The only field is IsSuccess, so this reply names neither the hero nor the level reached.
        /// </summary>
        [ProtoMember(1)] public bool IsSuccess { get; set; }
    }

    //布阵位置
    [ProtoContract]
    public class Detail
    {
        [ProtoMember(1)] public long Id { get; set; }
        /// <summary>
        /// The formation slot for the hero given by Id.
        /// </summary>
        [ProtoMember(2)] public int PositionBuZhen { get; set; }
        [ProtoMember(3)] public int ZhanFa { get; set; }
    }

    [ProtoContract]
    public class CChangePosition
    {
        /// <summary>
        /// Starts empty; each Detail entry moves one hero named by Id.
        /// </summary>
        [ProtoMember(1)] public List<Detail> Data { get; set; } = new List<Detail>();
    }

    //武将装备变化
    [ProtoContract]
    public class SHeroEquipsChange
    {
        /// <summary>
        /// Items lists the equipment Ids now on this position.
        /// </summary>
        [ProtoMember(1)] public int PositionId { get; set; }
        [ProtoMember(2)] public List<long> Items { get; set; } = new List<long>();
    }
}
