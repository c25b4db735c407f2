namespace GameServer.Proto.Public
{
    public enum EnumFriendShipState
    {
        eNull = 0,
        eIndoorsman = 1,
        eProposal = 2,
        eMarried = 3,

    }
}
