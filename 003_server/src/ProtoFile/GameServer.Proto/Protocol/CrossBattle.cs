/*
 * Declares protobuf-net contracts for a cross-battle ranking: a list of rank entries, a separate
 * Self entry and a camp value, where each entry carries a position, a score and a user snapshot.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    [Serializable]
    public class SCBRanking
    {
        [ProtoMember(1, IsRequired = true)]
        public List<SCBRankItem> Items { get; set; }
        //未使用1个
        [ProtoMember(2)]
        public int NoUse { get; set; }
        /// <summary>
        /// Fields are matched by tag number on the wire, so tags 3 and 4 must keep their numbers.
        /// </summary>
        [ProtoMember(3)]
        public SCBRankItem Self { get; set; }
        [ProtoMember(4)]
        public EnumCBCamp eCamp { get; set; }
    }

    [ProtoContract]
    [Serializable]
    public class SCBRankItem
    {
        [ProtoMember(1)]
        public Int32 Position { get; set; } //排名

        [ProtoMember(2)]
        public Int32 RankValue { get; set; }//分值

        [ProtoMember(3)]
        public MsgItemUserSnapshot ItemSnapshot { get; set; }
    }
}
