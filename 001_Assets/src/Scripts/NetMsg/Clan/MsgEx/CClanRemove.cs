/*
 * Binds Protocol.CClanRemove to MsgEx with _type 11763; SClanRemove uses 11764.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanRemove : MsgEx<GameServer.Proto.Protocol.CClanRemove>
    {
        public CClanRemove()
        {
            _type = 11763;
        }
    }
}
