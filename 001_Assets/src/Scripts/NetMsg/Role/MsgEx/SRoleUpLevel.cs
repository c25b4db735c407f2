/*
 * Binds Protocol.SRoleUpLevel to MsgEx, setting _type to 11900 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SRoleUpLevel : MsgEx<GameServer.Proto.Protocol.SRoleUpLevel>
    {
        public SRoleUpLevel()
        {
            _type = 11900;
        }
    }
}
