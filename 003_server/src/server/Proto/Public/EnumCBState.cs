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
        Mark,
        Battle,
        WarReport,
        Preparing,
    }
}
