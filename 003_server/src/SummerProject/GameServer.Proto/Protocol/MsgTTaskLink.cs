/*
 * Protobuf record of progress on one task link: the link id, its state as a raw int, which task in
 * the link is current, and the count done toward it.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 任务链进度
    /// </summary>
    [ProtoContract]
    public class MsgTTaskLink
    {
        [ProtoMember(1)]
        public int IDLink { get; set; }

        //eTaskState
        [ProtoMember(2)]
        public int eState { get; set; }

        //当前进行到链中的第几个任务
        [ProtoMember(3)]
        public int ProgressTaskLink { get; set; }

        //当前任务的完成数量
        [ProtoMember(4)]
        public int ProgressTask { get; set; }
    }
}
