using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.Chat
{
    //发送聊天
    [ProtoContract]
    public class CSendMsg
    {
        /// <summary>
        /// Tag numbers are the wire contract with the client. Renumbering or reusing one makes the
        /// two sides read each other's fields wrongly.
        /// </summary>
        [ProtoMember(1)]
        public EnumChatType Type { get; set; }

        [ProtoMember(2)]
        public long ToUserId { get; set; }

        [ProtoMember(3)]
        public string Content { get; set; }
    }

    //查看玩家信息
    [ProtoContract]
    public class CGetInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SGetInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int AvatarId { get; set; }

        [ProtoMember(4)]
        public int Power { get; set; }

        [ProtoMember(5)]
        public int JjcPoints { get; set; }

        //情谊值
        [ProtoMember(6)]
        public int FriendShipVal { get; set; }

        //科技等级
        [ProtoMember(7)]
        public Dictionary<int, int> Techs { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// The initializer keeps Troops non-null. protobuf-net writes nothing for an empty list, so
        /// the receiver keeps this empty list rather than getting null.
        /// </summary>
        [ProtoMember(8)]
        public List<Troop> Troops { get; set; } = new List<Troop>();
    }

    //切磋
    [ProtoContract]
    public class CChallengeOk
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }
}
