/*
 * Declares the friendship messages in the root NetMsg namespace, with codes 12000 to 12015. Every
 * C request has an S reply one code higher: proposal 12000/12001, agree 12002/12003, reject
 * 12004/12005, gift 12006/12007 and divorce 12012/12013. The other S types have no request: love
 * point 12009, refresh 12011 and all data 12015. Each code is its Marriage counterpart plus 300,
 * for example 11715 becomes 12015.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg
{
    /// <summary>
    /// SFriendShipAllData is listed first but carries the highest code in the group, 12015.
    /// </summary>
    public class SFriendShipAllData : MsgEx<GameServer.Proto.Protocol.SFriendShipAllData> { public SFriendShipAllData() { _type = 12015; } }
    public class CFriendShipDivorce : MsgEx<GameServer.Proto.Protocol.CFriendShipDivorce> { public CFriendShipDivorce() { _type = 12012; } }
    public class SFriendShipDivorce : MsgEx<GameServer.Proto.Protocol.SFriendShipDivorce> { public SFriendShipDivorce() { _type = 12013; } }
    public class CFriendShipProposal : MsgEx<GameServer.Proto.Protocol.CFriendShipProposal> { public CFriendShipProposal() { _type = 12000; } }
    public class SFriendShipProposal : MsgEx<GameServer.Proto.Protocol.SFriendShipProposal> { public SFriendShipProposal() { _type = 12001; } }
    public class CFriendShipProposalAgree : MsgEx<GameServer.Proto.Protocol.CFriendShipProposalAgree> { public CFriendShipProposalAgree() { _type = 12002; } }
    public class SFriendShipProposalAgree : MsgEx<GameServer.Proto.Protocol.SFriendShipProposalAgree> { public SFriendShipProposalAgree() { _type = 12003; } }
    public class CFriendShipProposalReject : MsgEx<GameServer.Proto.Protocol.CFriendShipProposalReject> { public CFriendShipProposalReject() { _type = 12004; } }
    public class SFriendShipProposalReject : MsgEx<GameServer.Proto.Protocol.SFriendShipProposalReject> { public SFriendShipProposalReject() { _type = 12005; } }
    public class SFriendShipRefresh : MsgEx<GameServer.Proto.Protocol.SFriendShipRefresh> { public SFriendShipRefresh() { _type = 12011; } }
    public class CFriendShipSendGift : MsgEx<GameServer.Proto.Protocol.CFriendShipSendGift> { public CFriendShipSendGift() { _type = 12006; } }
    public class SFriendShipSendGift : MsgEx<GameServer.Proto.Protocol.SFriendShipSendGift> { public SFriendShipSendGift() { _type = 12007; } }
    public class SFriendShipUpdateLovePoint : MsgEx<GameServer.Proto.Protocol.SFriendShipUpdateLovePoint> { public SFriendShipUpdateLovePoint() { _type = 12009; } }
}
