/*
 * Declares the reinforcement messages. CGetBackUp asks for candidates and SGetBackUp answers with
 * a list of BackUpInfo. SAutoBackUp carries a single chosen entry, and SAsyncConfirmBackUp carries
 * only a name.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.BackUps
{
    //援军(好友武将)信息
    [ProtoContract]
    public class BackUpInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int Avatar { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        [ProtoMember(5)]
        public int HeroId { get; set; }

        [ProtoMember(6)]
        public int HeroPower { get; set; }

        [ProtoMember(7)]
        public int JjcPoints { get; set; }

        [ProtoMember(8)]
        public bool IsFriend { get; set; }

        [ProtoMember(9)]
        public bool IsAvailable { get; set; }
    }

    [ProtoContract]
    public class CGetBackUp
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SGetBackUp
    {
        /// <summary>
        /// protobuf-net does not send empty lists, so this initializer is what makes a decoded
        /// empty reply hold an empty list rather than null.
        /// </summary>
        [ProtoMember(1)]
        public List<BackUpInfo> BackUpInfos { get; set; } = new List<BackUpInfo>();
    }

    //自动援军
    [ProtoContract]
    public class SAutoBackUp
    {
        [ProtoMember(1)]
        public BackUpInfo BackUpInfo { get; set; }
    }

    //被选为援军的通知
    [ProtoContract]
    public class SAsyncConfirmBackUp
    {
        [ProtoMember(1)]
        public string Name { get; set; }
    }
}
