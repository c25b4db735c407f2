namespace GameServer.Proto.Cfg.Servant
{
    using global::System;

    public enum EnumServantType
    {

        General,

        Pioneer,

        Adviser,
        Maid
    }
}
