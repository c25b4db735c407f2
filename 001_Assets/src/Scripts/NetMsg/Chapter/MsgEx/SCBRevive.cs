/*
 * Binds Protocol.SCBRevive to MsgEx with _type 11865, one above CCBRevive.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SCBRevive : MsgEx<GameServer.Proto.Protocol.SCBRevive>
    {
        public SCBRevive()
        {
            _type = 11865;
        }
    }
}
