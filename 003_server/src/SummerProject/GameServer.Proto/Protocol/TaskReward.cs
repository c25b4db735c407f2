/*
 * Protobuf messages for claiming a task reward and for pushing task link progress. Task types and
 * states travel as plain ints rather than enums, so no value range is enforced on decode.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //领取任务奖励，IDTaskType 为 EnumTaskType
    [ProtoContract]
    public class CTaskGetReward
    {
        [ProtoMember(1)]
        public int IDTaskType { get; set; }

        [ProtoMember(2)]
        public int IDTaskLink { get; set; }
    }

    [ProtoContract]
    public class STaskGetReward
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int IDTaskType { get; set; }

        [ProtoMember(3)]
        public int IDTaskLink { get; set; }
    }

    //推送任务链进度
    [ProtoContract]
    public class STaskGetTaskLink
    {
        [ProtoMember(1)]
        public int eLinkType { get; set; }

        /// <summary>
        /// Nested message; it is null on decode when the field is absent from the wire.
        /// </summary>
        [ProtoMember(2)]
        public MsgTTaskLink taskLink { get; set; }
    }
}
