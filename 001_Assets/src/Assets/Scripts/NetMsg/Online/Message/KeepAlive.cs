/*
 * Wraps the protocol KeepAlive type as a message whose type code is 1.
 */
using GameServer.Proto;
using GameServer.Proto.Protocol;

namespace Assets.Scripts.NetMsg.Online
{
    public class KeepAlive : MsgEx<GameServer.Proto.Protocol.KeepAlive>
    {
        public KeepAlive():
            base(){
            _type = 1;
        }
    }
}
