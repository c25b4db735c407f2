/*
 * Binds Protocol.SRoleResetTime to MsgEx, setting _type to 11902 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SRoleResetTime : MsgEx<GameServer.Proto.Protocol.SRoleResetTime>
    {
        public SRoleResetTime()
        {
            _type = 11902;
        }
    }
}
