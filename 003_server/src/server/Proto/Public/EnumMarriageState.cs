namespace GameServer.Proto.Public
{
    public enum EnumMarriageState
    {
        eNull = 0,
        eIndoorsman = 1,
        eProposal = 2,
        eMarried = 3,
    }
}
