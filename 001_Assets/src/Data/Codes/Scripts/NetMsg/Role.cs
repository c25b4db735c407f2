/*
 * Wrappers for role messages: two S-only property updates at 10055 and 10056, then C/S pairs for
 * changing sex and recovering energy at 10073 to 10076.
 */
namespace Assets.Scripts.NetMsg.Role
{
    public class SUpdateRoleProperty : MsgEx<GameServer.Proto.Protocol.SUpdateRoleProperty> { public SUpdateRoleProperty() { _type = 10055; } }
    public class SUpdatePropertyReset : MsgEx<GameServer.Proto.Protocol.SUpdatePropertyReset> { public SUpdatePropertyReset() { _type = 10056; } }
    /// <summary>
    /// Each pair keeps the C class on the odd value and its S class on the next one.
    /// </summary>
    public class CChangeSex : MsgEx<GameServer.Proto.Protocol.CChangeSex> { public CChangeSex() { _type = 10073; } }
    public class SChangeSex : MsgEx<GameServer.Proto.Protocol.SChangeSex> { public SChangeSex() { _type = 10074; } }
    public class CRecoverEnergy : MsgEx<GameServer.Proto.Protocol.CRecoverEnergy> { public CRecoverEnergy() { _type = 10075; } }
    public class SRecoverEnergy : MsgEx<GameServer.Proto.Protocol.SRecoverEnergy> { public SRecoverEnergy() { _type = 10076; } }
}
