/*
 * Binds Protocol.CClanAgreeJoin to MsgEx with _type 11759; SClanAgreeJoin uses 11760.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanAgreeJoin : MsgEx<GameServer.Proto.Protocol.CClanAgreeJoin>
    {
        public CClanAgreeJoin()
        {
            _type = 11759;
        }
    }
}
