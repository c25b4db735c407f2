/*
 * Clan battle phases from eClose 0 to eWait 5, then time-slot phases, then client aliases.
 */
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
        //ClanBattleTimeCfg 中各时间段
        CampPrepare,
        /// <summary>
        /// The time slots run from CampPrepare 6 and Mark 7 through Preparing 10.
        /// </summary>
        Mark,
        Battle,
        WarReport,
        Preparing,

        //客户端用的名字
        CBStateNone = eClose, ECBS_CLOSE = eClose, CBStateReady = eJoin, CBStateMatching = eMatching,
        CBStateWaitBegin = eReadly, CBStateBegin = eStart, CBState_Casting = eStart, CBStateClosing = eWait
    }
}
