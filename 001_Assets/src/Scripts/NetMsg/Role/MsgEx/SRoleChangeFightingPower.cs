/*
 * Binds Protocol.SRoleChangeFightingPower to MsgEx, setting _type to 11901 when the wrapper is
 * constructed.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SRoleChangeFightingPower : MsgEx<GameServer.Proto.Protocol.SRoleChangeFightingPower>
    {
        public SRoleChangeFightingPower()
        {
            _type = 11901;
        }
    }
}
