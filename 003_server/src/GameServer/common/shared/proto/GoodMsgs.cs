/*
 * Defines the messages for goods in the bag. GoodDes describes one good by type, ID and count.
 * Requests and replies cover selling, using and combining goods, and pushes report count updates
 * and removals. Using a good returns a list of GoodDes entries, so one use can report goods of
 * several main types.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    //物品描述：类型、ID、数量
    [ProtoContract]
    public class GoodDes
    {
        [ProtoMember(1)] public EnumGoodTypeMain GoodType { get; set; }
        [ProtoMember(2)] public int ID { get; set; }
        [ProtoMember(3)] public int Count { get; set; }
    }

    [ProtoContract]
    public class SUpdateGoodCount
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public int Count { get; set; }
    }

    [ProtoContract]
    public class SRemoveGood
    {
        [ProtoMember(1)] public int GoodID { get; set; }
    }

    [ProtoContract]
    public class CSellGood
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public int Count { get; set; }
    }

    [ProtoContract]
    public class SSellGood
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public int Count { get; set; } //获得的货币数
        /// <summary>
        /// The currency in which the Count above is paid.
        /// </summary>
        [ProtoMember(3)] public int CurrencyType { get; set; }
    }

    [ProtoContract]
    public class CUseGood
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public int Count { get; set; }
    }

    [ProtoContract]
    public class SUseGood
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public List<GoodDes> lstGetGood { get; set; } = new List<GoodDes>();
        /// <summary>
        /// Creates the gained-goods list again, so a reply starts with an empty list rather than
        /// null before any good is added.
        /// </summary>
        public SUseGood() { lstGetGood = new List<GoodDes>(); }
    }

    //物品合成（DNA召唤武将等）
    [ProtoContract]
    public class CGoodSynthetic
    {
        [ProtoMember(1)] public int GoodID { get; set; }
        [ProtoMember(2)] public int Count { get; set; }
    }

    [ProtoContract]
    public class SGoodSynthetic
    {
        [ProtoMember(1)] public int GoodID { get; set; }
    }
}
