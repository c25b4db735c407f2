/*
 * Binds Protocol.SClanRemove to MsgEx with _type 11764, one above CClanRemove.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanRemove : MsgEx<GameServer.Proto.Protocol.SClanRemove>
    {
        public SClanRemove()
        {
            _type = 11764;
        }
    }
}
