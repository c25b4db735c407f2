/*
 * Clan join rules 0 to 2. Max is 3, the count of rules, and the aliases give client names.
 */
namespace GameServer.Proto.Public
{
    public enum EnumClanJoinCondition
    {
        eNoCondition,
        eNeedQuest,
        eRejectJoin,
        Max,

        //客户端用的名字
        Allow = eNoCondition, EnumClanJoinCondition_allowApply = eNoCondition, Apply = eNeedQuest,
        EnumClanJoinCondition_needApply = eNeedQuest, Refuse = eRejectJoin, EnumClanJoinCondition_refuse = eRejectJoin
    }
}
