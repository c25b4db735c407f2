/*
 * Declares the marriage messages in the root NetMsg namespace, with codes 11700 to 11715 that
 * mirror the friendship set 300 lower. Each C request is answered by an S type one code higher:
 * proposal 11700/11701, agree 11702/11703, reject 11704/11705, gift 11706/11707 and divorce
 * 11712/11713. SMarriageUpdateLovePoint 11709, SMarriageRefresh 11711 and SMarriageAllData 11715
 * are S-only.
 */
namespace Assets.Scripts.NetMsg
{
    /// <summary>
    /// SMarriageAllData is declared first but holds the top code, 11715, matching
    /// SFriendShipAllData at 12015.
    /// </summary>
    public class SMarriageAllData : MsgEx<GameServer.Proto.Protocol.SMarriageAllData> { public SMarriageAllData() { _type = 11715; } }
    public class CMarriageDivorce : MsgEx<GameServer.Proto.Protocol.CMarriageDivorce> { public CMarriageDivorce() { _type = 11712; } }
    public class SMarriageDivorce : MsgEx<GameServer.Proto.Protocol.SMarriageDivorce> { public SMarriageDivorce() { _type = 11713; } }
    public class CMarriageProposal : MsgEx<GameServer.Proto.Protocol.CMarriageProposal> { public CMarriageProposal() { _type = 11700; } }
    public class SMarriageProposal : MsgEx<GameServer.Proto.Protocol.SMarriageProposal> { public SMarriageProposal() { _type = 11701; } }
    public class CMarriageProposalAgree : MsgEx<GameServer.Proto.Protocol.CMarriageProposalAgree> { public CMarriageProposalAgree() { _type = 11702; } }
    public class SMarriageProposalAgree : MsgEx<GameServer.Proto.Protocol.SMarriageProposalAgree> { public SMarriageProposalAgree() { _type = 11703; } }
    public class CMarriageProposalReject : MsgEx<GameServer.Proto.Protocol.CMarriageProposalReject> { public CMarriageProposalReject() { _type = 11704; } }
    public class SMarriageProposalReject : MsgEx<GameServer.Proto.Protocol.SMarriageProposalReject> { public SMarriageProposalReject() { _type = 11705; } }
    public class SMarriageRefresh : MsgEx<GameServer.Proto.Protocol.SMarriageRefresh> { public SMarriageRefresh() { _type = 11711; } }
    public class CMarriageSendGift : MsgEx<GameServer.Proto.Protocol.CMarriageSendGift> { public CMarriageSendGift() { _type = 11706; } }
    public class SMarriageSendGift : MsgEx<GameServer.Proto.Protocol.SMarriageSendGift> { public SMarriageSendGift() { _type = 11707; } }
    /// <summary>
    /// Like its friendship counterpart at 12009, the love-point update has no request, and its code
    /// sits between the gift reply 11707 and refresh 11711.
    /// </summary>
    public class SMarriageUpdateLovePoint : MsgEx<GameServer.Proto.Protocol.SMarriageUpdateLovePoint> { public SMarriageUpdateLovePoint() { _type = 11709; } }
}
