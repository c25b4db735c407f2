/*
 * Binds Protocol.SClanAgreeJoin to MsgEx with _type 11760, one above CClanAgreeJoin.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanAgreeJoin : MsgEx<GameServer.Proto.Protocol.SClanAgreeJoin>
    {
        public SClanAgreeJoin()
        {
            _type = 11760;
        }
    }
}
