namespace GameServer.Proto.Public
{
    public enum EnumCBState
    {
        eClose = 0,
        eJoin,
        eMatching,
        eReadly,
        eStart,
        eWait,
    }
}
