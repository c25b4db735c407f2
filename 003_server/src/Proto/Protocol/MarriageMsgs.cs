/*
 * Protobuf messages for the marriage flow: proposal, agree, reject, gift, divorce and an empty
 * refresh notice. The shared message kinds use the same fields and tags as the friendship set, but
 * this set has no love point update message.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class CMarriageProposal
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class SMarriageProposal
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long SourID { get; set; }

        [ProtoMember(3)]
        public long TargetID { get; set; }

        [ProtoMember(4)]
        public long ProposalTime { get; set; }
    }

    [ProtoContract]
    public class CMarriageProposalAgree
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    /// <summary>
    /// The agree reply is the only message here carrying love points, one total for each side.
    /// </summary>
    [ProtoContract]
    public class SMarriageProposalAgree
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long CurStateTime { get; set; }

        [ProtoMember(3)]
        public long SourID { get; set; }

        [ProtoMember(4)]
        public long TargetID { get; set; }

        [ProtoMember(5)]
        public int LovePointSour { get; set; }

        [ProtoMember(6)]
        public int LovePointTarget { get; set; }
    }

    [ProtoContract]
    public class CMarriageProposalReject
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class SMarriageProposalReject
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long SourID { get; set; }

        [ProtoMember(3)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class CMarriageSendGift
    {
        [ProtoMember(1)]
        public int GiftID { get; set; }
    }

    [ProtoContract]
    public class SMarriageSendGift
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long SourID { get; set; }

        [ProtoMember(3)]
        public long LastSendGiftTime { get; set; }
    }

    /// <summary>
    /// Has no fields; the message type alone is the signal.
    /// </summary>
    [ProtoContract]
    public class SMarriageRefresh
    {
    }

    /// <summary>
    /// Empty request: the partner is not named in it.
    /// </summary>
    [ProtoContract]
    public class CMarriageDivorce
    {
    }

    [ProtoContract]
    public class SMarriageDivorce
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long Time { get; set; }

        [ProtoMember(3)]
        public long SourID { get; set; }
    }
}
