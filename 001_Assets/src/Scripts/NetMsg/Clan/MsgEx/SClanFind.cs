/*
 * Binds Protocol.SClanFind to MsgEx with _type 11754, one above CClanFind.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanFind : MsgEx<GameServer.Proto.Protocol.SClanFind>
    {
        public SClanFind()
        {
            _type = 11754;
        }
    }
}
