/*
 * Result codes: 1 is success, 0 is generic failure, and -1 to -9 are specific clan or friend join
 * refusals.
 */
namespace GameServer.Proto.Commom
{
    public enum EnumErrorCode
    {

        /// <summary>
        /// Each refusal has its own negative code, from -9 up to -1.
        /// </summary>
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

        //其他版本的名字
        ENUM_ERRORCODE_ADDED_CLAN_ERROR_CLAN_MEMBER_OVERTOP = ClanJoinLimitActor, ENUM_ERRORCODE_ADD_CLAN_ERROR_IN_COOLING = ClanJoinCD,
        /// <summary>
        /// ENUM_ERRORCODE_ADD_CLAN_REQ_REJECT reads as -3, the level refusal.
        /// </summary>
        ENUM_ERRORCODE_ADD_CLAN_ERROR_CAN_NOT_ADD = ClanJoinNoAllow, ENUM_ERRORCODE_ADD_CLAN_REQ_REJECT = ClanJoinLevelNoEnough,
        ENUM_ERRORCODE_ADD_CLAN_REQ_CLAN_NOT_EXISTS = ClanJoinNoExist, ENUM_ERRORCODE_ADD_CLAN_REQ_EXISTS_CLAN = ClanJoinHaveClan,
        /// <summary>
        /// ENUM_ERRORCODE_ADD_CLAN_DEFAULT reads as 0, Fail.
        /// </summary>
        ENUM_ERRORCODE_ADD_CLAN_DEFAULT = Fail,
        //加入失败，公会人数达到上限
        ENUM_ERRORCODE_ADD_CLAN_ERROR_MEMBER_OVERTOP = 2,
        //等级不合法(不提示)
        ENUM_ERRORCODE_ADD_CLAN_INVALID_LEVEL = 3,

    }
}
