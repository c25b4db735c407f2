using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 派遣到联盟中供租用的武将
    /// </summary>
    [ProtoContract]
    public class MsgItemCardSnapshotHire
    {
        /// <summary>
        /// IDUser and IDCard together identify the card. The three counters below are separate
        /// totals and are not derived from one another here.
        /// </summary>
        [ProtoMember(1)]
        public long IDUser { get; set; }

        [ProtoMember(2)]
        public long IDCard { get; set; }

        [ProtoMember(3)]
        public int IDCardConfig { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        //被租用次数
        [ProtoMember(5)]
        public int HireCount { get; set; }

        //获得奖励次数
        [ProtoMember(6)]
        public int GetRewardCount { get; set; }

        //赚取的联盟贡献
        [ProtoMember(7)]
        public int GetContributionCount { get; set; }
    }
}
