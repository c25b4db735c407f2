/*
 * Friendship states: eNull 0, single 1, proposing 2 and married 3, the same values as
 * EnumMarriageState.
 */
namespace GameServer.Proto.Public
{
    public enum EnumFriendShipState
    {
        eNull = 0,
        eIndoorsman = 1,
        eProposal = 2,
        eMarried = 3,

        //客户端用的名字
        EnumFriendShipState_Single = eIndoorsman, EnumFriendShipState_Proposaling = eProposal, EnumFriendShipState_Mated = eMarried,
        Unmarried = eIndoorsman, WaitingMarried = eProposal, Married = eMarried
    }
}
