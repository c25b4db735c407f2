/*
 * Declares protobuf-net message contracts for chat: a world-chat permission flag, a challenge
 * result, recent chat lists grouped under long keys, a send result carrying its chat data, and a
 * wrapper around log info.
 */
using ProtoBuf;
using System.Collections.Generic;
using System;

namespace GameServer.Proto.Protocol.Chat
{
    [ProtoContract]
    public class SCanWorldChat
    {
        public SCanWorldChat(bool can)
        {
            Can = can;
        }
        /// <summary>
        /// protobuf-net needs this parameterless constructor to create instances during
        /// deserialization.
        /// </summary>
        public SCanWorldChat() { }

        [ProtoMember(1)]
        public bool Can { get; set; }
    }
    [ProtoContract]
    public class SChallengeOk
    {
        [ProtoMember(1)]
        public bool Result { get; set; }
    }

    [ProtoContract]
    [Serializable]
    public class SRecentChats
    {
        [ProtoMember(1)]
        public Dictionary<long, List<SChatData>> Data { get; set; }
        //未使用1个
        [ProtoMember(2)]
        public int NoUse { get; set; }
        public SRecentChats()
        {
            // Data starts empty rather than null, so callers can add entries without a null check.
            Data = new Dictionary<long, List<SChatData>>();
        }
    }

    [ProtoContract]
    public class SSendMsg
    {
        [ProtoMember(1)]
        public bool Result { get; set; }
        [ProtoMember(2)]
        public SChatData Data { get; set; }
    }
    [ProtoContract]
    public class SCommonMessage
    {
        [ProtoMember(1)]
        public MsgCLogInfo LogInfo { get; set; }
        public SCommonMessage()
        {
            // LogInfo starts non-null, so callers can set its fields directly.
            LogInfo = new MsgCLogInfo();
        }
    }
}
