/*
 * Defines the equipment messages: putting equipment on a hero and taking it off, upgrading,
 * advancing, recasting, dismantling and recycling, crafting from pieces, and pushes of item and
 * piece changes. Requests name equipment by its long Id, and most replies echo those Ids with a
 * result flag so the client can update the matching items. A take-on reply lists the equipment
 * removed and the equipment put on, and each item put on carries its privilege skill ids. Tag
 * numbers are the wire contract. List and dictionary members start empty rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class CTakeOnEquip
    {
        [ProtoMember(1)] public long HeroId { get; set; }
        [ProtoMember(2)] public List<long> Equips { get; set; } = new List<long>();
        /// <summary>
        /// Sets Equips again after the initializer, so every new request starts with an empty list.
        /// When protobuf-net reads a message it adds the received Ids into that list.
        /// </summary>
        public CTakeOnEquip() { Equips = new List<long>(); }
    }

    [ProtoContract]
    public class TakeOnEquipItem
    {
        [ProtoMember(1)] public long Id { get; set; }
        [ProtoMember(2)] public List<int> PassSkills { get; set; } = new List<int>(); //特权技能
    }

    [ProtoContract]
    public class STakeOnEquip
    {
        [ProtoMember(1)] public long HeroId { get; set; }
        [ProtoMember(2)] public bool Result { get; set; }
        /// <summary>
        /// Ids of equipment taken off the hero as part of this take-on.
        /// </summary>
        [ProtoMember(3)] public List<long> TakeOffEquips { get; set; } = new List<long>();
        [ProtoMember(4)] public List<TakeOnEquipItem> TakeOnEquips { get; set; } = new List<TakeOnEquipItem>();
    }

    [ProtoContract]
    public class CTakeOffEquip
    {
        [ProtoMember(1)] public long EquipId { get; set; }
        [ProtoMember(2)] public long HeroId { get; set; }
    }

    [ProtoContract]
    public class STakeOffEquip
    {
        [ProtoMember(1)] public long HeroId { get; set; }
        [ProtoMember(2)] public long EquipId { get; set; }
        [ProtoMember(3)] public bool Result { get; set; }
    }

    [ProtoContract]
    public class CEquipUpgrade
    {
        [ProtoMember(1)] public long EquipId { get; set; }
        [ProtoMember(2)] public int UpLevel { get; set; }
    }

    [ProtoContract]
    public class SEquipUpgrade
    {
        [ProtoMember(1)] public long EquipId { get; set; }
        [ProtoMember(2)] public int Lv { get; set; }
    }

    [ProtoContract]
    public class CEquipAdvance
    {
        [ProtoMember(1)] public long EquipId { get; set; }
    }

    [ProtoContract]
    public class SEquipAdvance
    {
        [ProtoMember(1)] public long EquipId { get; set; }
        [ProtoMember(2)] public int CfgId { get; set; }
    }

    [ProtoContract]
    public class SEquipRecast
    {
        /// <summary>
        /// A full item snapshot, so the client can replace its copy in one step.
        /// </summary>
        [ProtoMember(1)] public SItem Item { get; set; }
    }

    [ProtoContract]
    public class CEquipDismantle
    {
        [ProtoMember(1)] public List<long> Ids { get; set; } = new List<long>();
        /// <summary>
        /// This property is not a ProtoMember, so it is never serialized. Getting it returns the
        /// same list object as Ids. Setting it copies the sequence into a new list, and setting
        /// null makes Ids null.
        /// </summary>
        public IEnumerable<long> EuqipList { get { return Ids; } set { Ids = value == null ? null : value.ToList(); } }
    }

    [ProtoContract]
    public class SEquipDismantle
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public Dictionary<int, int> PiecesAdd { get; set; } = new Dictionary<int, int>(); //碎片ID、数量
        [ProtoMember(3)] public List<long> Equips { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class CEquipRecycle
    {
        [ProtoMember(1)] public List<long> Ids { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class SEquipRecycle
    {
        [ProtoMember(1)] public List<long> Ids { get; set; } = new List<long>();
        [ProtoMember(2)] public bool Result { get; set; }
    }

    //碎片合成专属武器
    [ProtoContract]
    public class CPieceMake
    {
        [ProtoMember(1)] public int Id { get; set; }
        [ProtoMember(2)] public int EquipmentCfgId { get; set; }
    }

    [ProtoContract]
    public class SPieceMake
    {
        [ProtoMember(1)] public bool IsSuccess { get; set; }
        [ProtoMember(2)] public int Id { get; set; }
        [ProtoMember(3)] public int PieceCost { get; set; }
        [ProtoMember(4)] public long EquipId { get; set; }
    }

    [ProtoContract]
    public class SEquipStatusChange
    {
        [ProtoMember(1)] public SItem Item { get; set; }
    }

    [ProtoContract]
    public class SAddEquipPieces
    {
        /// <summary>
        /// Maps piece id to count added, the same shape as SEquipDismantle.PiecesAdd.
        /// </summary>
        [ProtoMember(1)] public Dictionary<int, int> Items { get; set; } = new Dictionary<int, int>();
    }
}
