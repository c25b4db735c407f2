namespace GameServer.Proto.Public
{
    public enum EnumClanJoinCondition
    {
        eNoCondition,
        eNeedQuest,
        eRejectJoin,
        Max,
    }
}
