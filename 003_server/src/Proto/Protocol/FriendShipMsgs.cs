/*
 * Protobuf messages for the friendship bond flow: proposing to a target, agreeing or rejecting,
 * sending a gift, dissolving the bond, a refresh notice and love point updates. Client messages
 * carry at most a target or gift id. Server replies carry a success flag plus the ids of the
 * players involved.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class CFriendShipProposal
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class SFriendShipProposal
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
    public class CFriendShipProposalAgree
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class SFriendShipProposalAgree
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long CurStateTime { get; set; }

        [ProtoMember(3)]
        public long SourID { get; set; }

        [ProtoMember(4)]
        public long TargetID { get; set; }

        /// <summary>
        /// Both sides' love point totals travel in the agree reply, each beside its player id
        /// field.
        /// </summary>
        [ProtoMember(5)]
        public int LovePointSour { get; set; }

        [ProtoMember(6)]
        public int LovePointTarget { get; set; }
    }

    [ProtoContract]
    public class CFriendShipProposalReject
    {
        [ProtoMember(1)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class SFriendShipProposalReject
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long SourID { get; set; }

        [ProtoMember(3)]
        public long TargetID { get; set; }
    }

    [ProtoContract]
    public class CFriendShipSendGift
    {
        [ProtoMember(1)]
        public int GiftID { get; set; }
    }

    [ProtoContract]
    public class SFriendShipSendGift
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
    public class SFriendShipRefresh
    {
    }

    /// <summary>
    /// Empty request: the partner to part from is not named in it.
    /// </summary>
    [ProtoContract]
    public class CFriendShipDivorce
    {
    }

    [ProtoContract]
    public class SFriendShipDivorce
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long Time { get; set; }

        [ProtoMember(3)]
        public long SourID { get; set; }
    }

    /// <summary>
    /// Carries both sides' love point totals in one message, each paired with its player id.
    /// </summary>
    [ProtoContract]
    public class SFriendShipUpdateLovePoint
    {
        [ProtoMember(1)]
        public long SourID { get; set; }

        [ProtoMember(2)]
        public int LovePointSour { get; set; }

        [ProtoMember(3)]
        public long TargetID { get; set; }

        [ProtoMember(4)]
        public int LovePointTarget { get; set; }
    }
}
