/*
 * Binds Protocol.SCBMove to MsgEx with _type 11861, one above CCBMove.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SCBMove : MsgEx<GameServer.Proto.Protocol.SCBMove>
    {
        public SCBMove()
        {
            _type = 11861;
        }
    }
}
