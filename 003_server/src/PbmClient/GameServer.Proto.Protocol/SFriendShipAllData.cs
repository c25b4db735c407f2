/*
 * Protobuf contract with one player's friendship bond state: partner id, last gift time, love
 * points on both sides, the current state and when it began, the last proposal, and received
 * requests as a map of ids. Its fields and tags line up with the marriage data contract, except
 * that State uses the friendship state enum.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 缘分的全部数据
    /// </summary>
    [ProtoContract]
    public class SFriendShipAllData
    {
        //对方的ID
        [ProtoMember(1)]
        public long FriendShipID { get; set; }

        [ProtoMember(2)]
        public long LastSendGiftTime { get; set; }

        [ProtoMember(3)]
        public int LovePointSelf { get; set; }

        [ProtoMember(4)]
        public int LovePointTarget { get; set; }

        [ProtoMember(5)]
        public EnumFriendShipState State { get; set; }

        //进入当前状态的时间
        [ProtoMember(6)]
        public long CurStateTime { get; set; }

        [ProtoMember(7)]
        public long LastProposalID { get; set; }

        //收到的请求：发起者ID -> 目标ID
        [ProtoMember(8)]
        public Dictionary<long, long> QuestList { get; set; } = new Dictionary<long, long>();

        public SFriendShipAllData()
        {
            QuestList = new Dictionary<long, long>();
        }
    }
}
