namespace GameServer.Proto.Public
{
    public enum EnumClanOfficial
    {
        eShiBing = 0,
        eWeiGuan,
        eXiaoGuan,
        eJiangJun,
        Max,
    }
}
