/*
 * Log event codes for clan, battle and social events, grouped in numbered blocks with client alias
 * names.
 */
namespace GameServer.Proto.Public
{
    public enum EnumLog
    {
        eNull = 0,
        eCreate,
        eUpLeave,
        eJoin,
        eOfficialAdd,
        eOfficialReduce,
        eLeave,
        eRemove,
        eTransferMaster,
        eAutoTransferMaster,

        /// <summary>
        /// Battle events start at 51, so eWin is 52 and eFail is 53.
        /// </summary>
        eBattleStart = 51,
        eWin,
        eFail,

        /// <summary>
        /// Clan battle events run from 101 to 105. Marriage events restart at 106 and friendship
        /// events at 109.
        /// </summary>
        eCBStrongholdCampChange = 101,
        eCBWinCounts,
        eCBTitleChange,
        eCBTitleDie,
        eCBLog,

        eMarriageAgree = 106,
        eMarriageBroadcastAgree,
        eMarriageReject,

        eFriendShipAgree = 109,
        eFriendShipBroadcastAgree,
        eFriendShipReject,

        //客户端用的名字
        Null = eNull, ClanCreated = eCreate, ClanWarehouseLvUp = eUpLeave, ClanMemberJoined = eJoin,
        ClanOfficialUp = eOfficialAdd, ClanOfficialDown = eOfficialReduce, ClanMemberLeft = eLeave, ClanLeaderKickout = eRemove,
        /// <summary>
        /// ClanStrongholdUpdateOfficial reads as 103, eCBTitleChange.
        /// </summary>
        ClanLeaderTransfermembership = eTransferMaster, ClanLeaderAutoTransfer = eAutoTransferMaster, ClanStrongholdUpdateOfficial = eCBTitleChange,
        FriendMarrAccept = eMarriageAgree, FriendMarrEnd = eMarriageBroadcastAgree, FriendMarrRefuse = eMarriageReject
    }

}
