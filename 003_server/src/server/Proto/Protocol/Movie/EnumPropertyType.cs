namespace GameServer.Proto.Protocol
{
    public enum EnumPropertyType
    {
        eNull,
        eRoleLv,
        eRoleNickName,
        eRoleSex,
        eRoleVipLv,
        eHeadId,
        ePower,
        eSurplusContriBute,
    }
}
