/*
 * Protobuf request to send one reward mail: target player, reward type, config id, amount, title
 * and content. Content is tag 5 and Title tag 6.
 */
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.GmBox
{
    //GM发奖励邮件
    [ProtoContract]
    public class CGmReward
    {
        [ProtoMember(1)]
        public long TargetId { get; set; }

        [ProtoMember(2)]
        public EnumRewardType Type { get; set; }

        [ProtoMember(3)]
        public int CfgId { get; set; }

        [ProtoMember(4)]
        public int Amount { get; set; }

        [ProtoMember(5)]
        public string Content { get; set; }

        [ProtoMember(6)]
        public string Title { get; set; }
    }
}
