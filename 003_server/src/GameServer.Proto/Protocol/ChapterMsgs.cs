/*
 * Declares the chapter messages: a sweep request by battle type, count and stage, and the claim of
 * a chapter star box with its reply.
 */
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    //扫荡
    [ProtoContract]
    public class CStageSweep
    {
        [ProtoMember(1)]
        public EnumBattleType BattleType { get; set; }

        [ProtoMember(2)]
        public int Count { get; set; }

        [ProtoMember(3)]
        public int StageId { get; set; }
    }

    //领取章节星级宝箱，Level 为宝箱序号
    [ProtoContract]
    public class CGetChapterBonus
    {
        [ProtoMember(1)]
        public int ChapterId { get; set; }

        [ProtoMember(2)]
        public int Level { get; set; }

        [ProtoMember(3)]
        public EnumBattleType BtType { get; set; }
    }

    /// <summary>
    /// The reply echoes ChapterId, Level and BtType next to the success flag, so the client can
    /// tell which box it answers.
    /// </summary>
    [ProtoContract]
    public class SGetChapterBonus
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        [ProtoMember(2)]
        public int ChapterId { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }

        [ProtoMember(4)]
        public EnumBattleType BtType { get; set; }
    }
}
