/*
 * Role fields a message can name, from eNull 0 to eSurplusContriBute 7, each with one readable
 * alias.
 */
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
        Level = eRoleLv, Name = eRoleNickName, Sex = eRoleSex, VipLevel = eRoleVipLv, Avatar = eHeadId, Power = ePower, ClanContributeCount = eSurplusContriBute,
    }
}
