/*
 * Binds Protocol.SCBJoin to MsgEx with _type 11857, one above CCBJoin.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBJoin : MsgEx<GameServer.Proto.Protocol.SCBJoin>
    {
        public SCBJoin()
        {
            _type = 11857;
        }
    }
}
