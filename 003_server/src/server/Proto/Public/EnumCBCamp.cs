namespace GameServer.Proto.Public
{
    public enum EnumCBCamp
    {
        eNull = 0,
        eA,
        eB,
        maxCount,
    }
}
