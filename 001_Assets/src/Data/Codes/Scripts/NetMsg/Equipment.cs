/*
 * Binds three equipment payload types to MsgEx, with each constructor setting the numeric _type
 * code; the take-on and take-off codes are two apart.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Equipment
{
    public class SPieceMake : MsgEx<GameServer.Proto.Protocol.SPieceMake> { public SPieceMake() { _type = 11106; } }
    public class STakeOffEquip : MsgEx<GameServer.Proto.Protocol.STakeOffEquip> { public STakeOffEquip() { _type = 10926; } }
    public class STakeOnEquip : MsgEx<GameServer.Proto.Protocol.STakeOnEquip> { public STakeOnEquip() { _type = 10924; } }
}
