/*
 * Carries the arena summary for one player: remaining challenge attempts, attack and defence win
 * rates, points and rank. The ProtoMember numbers are the wire tags, so they must stay fixed while
 * names can change.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.JJC
{
    /// <summary>
    /// 竞技场基础信息
    /// </summary>
    [ProtoContract]
    public class SJjcInfoBase
    {
        //剩余挑战次数
        [ProtoMember(1)]
        public int Chances { get; set; }

        [ProtoMember(2)]
        public float AttackWinRate { get; set; }

        [ProtoMember(3)]
        public float DefendWinRate { get; set; }

        //积分
        [ProtoMember(4)]
        public int Points { get; set; }

        //排名
        [ProtoMember(5)]
        public int RankIdx { get; set; }
    }
}
