namespace GameServer.Proto.Commom
{
    public enum EnumErrorCode
    {

        FriendJoinLimitTarget = -9,
        FriendJoinLimitSelf = -8,
        ClanJoinLimitActor = -7,
        ClanJoinJurisdictionNotEnough = -6,
        ClanJoinCD = -5,
        ClanJoinNoAllow = -4,
        ClanJoinLevelNoEnough = -3,
        ClanJoinNoExist = -2,
        ClanJoinHaveClan = -1,

        Fail = 0,
        Success = 1,

    }
}
