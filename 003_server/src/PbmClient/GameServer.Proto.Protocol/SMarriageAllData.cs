/*
 * Protobuf contract with one player's marriage state: partner id, last gift time, both sides' love
 * points, the state and its start time, the last proposal, and received requests as an id-to-id
 * map.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 婚姻的全部数据
    /// </summary>
    [ProtoContract]
    public class SMarriageAllData
    {
        //对方的ID
        [ProtoMember(1)]
        public long MarriageID { get; set; }

        [ProtoMember(2)]
        public long LastSendGiftTime { get; set; }

        [ProtoMember(3)]
        public int LovePointSelf { get; set; }

        [ProtoMember(4)]
        public int LovePointTarget { get; set; }

        [ProtoMember(5)]
        public EnumMarriageState State { get; set; }

        //进入当前状态的时间
        [ProtoMember(6)]
        public long CurStateTime { get; set; }

        [ProtoMember(7)]
        public long LastProposalID { get; set; }

        //收到的请求：发起者ID -> 目标ID
        [ProtoMember(8)]
        public Dictionary<long, long> QuestList { get; set; } = new Dictionary<long, long>();

        /// <summary>
        /// Re-creates the request map so a new instance never holds a null map.
        /// </summary>
        public SMarriageAllData()
        {
            QuestList = new Dictionary<long, long>();
        }
    }
}
