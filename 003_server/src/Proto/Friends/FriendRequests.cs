/*
 * Protobuf request and reply messages for the friend list. They cover adding, deleting and
 * searching for a player by id, asking whether a player can be challenged, and sending or
 * collecting JunLing in batches by id list. Names starting with C are client requests and names
 * starting with S are server messages. SAsyncRecvJunLing has no request counterpart.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    //申请加好友
    [ProtoContract]
    public class CAddFriend
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class CDelFriend
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SDelFriend
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    //按ID查找玩家
    [ProtoContract]
    public class CSearchFriend
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    //能否切磋
    [ProtoContract]
    public class CCanChallenge
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SCanChallenge
    {
        [ProtoMember(1)]
        public bool IsCan { get; set; }

        [ProtoMember(2)]
        public long Id { get; set; }
    }

    //赠送军令
    [ProtoContract]
    public class CSendJunLing
    {
        /// <summary>
        /// The list is initialized, so a message with no ids decodes to an empty list rather than
        /// null.
        /// </summary>
        [ProtoMember(1)]
        public List<long> Ids { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class SSendJunLing
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Ids and Fails split the batch by outcome, while IsSuccess is one flag for the whole
        /// message.
        /// </summary>
        [ProtoMember(2)]
        public List<long> Ids { get; set; } = new List<long>();

        [ProtoMember(3)]
        public List<long> Fails { get; set; } = new List<long>();
    }

    //领取好友赠送的军令
    [ProtoContract]
    public class CFriendGetJunLing
    {
        [ProtoMember(1)]
        public List<long> Ids { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class SFriendGetJunLing
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        [ProtoMember(2)]
        public List<long> Ids { get; set; } = new List<long>();
    }

    //收到好友赠送的军令
    [ProtoContract]
    public class SAsyncRecvJunLing
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }
}
