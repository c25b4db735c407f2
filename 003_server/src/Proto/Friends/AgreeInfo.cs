/*
 * Carries an id and an accept flag as a single protobuf message.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    //同意或拒绝一条好友请求
    [ProtoContract]
    public class AgreeInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public bool IsAgree { get; set; }
    }
}
