/*
 * Marriage states 0 to 3, matching EnumFriendShipState, plus aliases.
 */
namespace GameServer.Proto.Public
{
    public enum EnumMarriageState
    {
        eNull = 0,
        eIndoorsman = 1,
        eProposal = 2,
        eMarried = 3,

        //客户端用的名字
        EnumMarriageState_Single = eIndoorsman, EnumMarriageStateSingle = eIndoorsman, Single = eIndoorsman, Unmarried = eIndoorsman,
        EnumMarriageState_Propose = eProposal, ProposalQuest = eProposal, WaitingMarried = eProposal,
        EnumMarriageState_Married = eMarried, EnumMarriageState_Couple = eMarried, MarriageNormal = eMarried, Married = eMarried,
        /// <summary>
        /// Divorcing is set to 4 explicitly. After the alias Married (3), its implicit value would
        /// also be 4.
        /// </summary>
        Divorcing = 4
    }
}
