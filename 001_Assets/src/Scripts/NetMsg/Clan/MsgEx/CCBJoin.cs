/*
 * Binds Protocol.CCBJoin to MsgEx with _type 11856; SCBJoin uses 11857.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CCBJoin : MsgEx<GameServer.Proto.Protocol.CCBJoin>
    {
        public CCBJoin()
        {
            _type = 11856;
        }
    }
}
