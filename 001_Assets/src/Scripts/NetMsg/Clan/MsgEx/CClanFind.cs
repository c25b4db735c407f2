/*
 * Binds Protocol.CClanFind to MsgEx with _type 11753; SClanFind uses 11754.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanFind : MsgEx<GameServer.Proto.Protocol.CClanFind>
    {
        public CClanFind()
        {
            _type = 11753;
        }
    }
}
