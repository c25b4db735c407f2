/*
 * Binds Protocol.SErrorCode to MsgEx, setting _type to 10040 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SErrorCode : MsgEx<GameServer.Proto.Protocol.SErrorCode>
    {
        public SErrorCode()
        {
            _type = 10040;
        }
    }
}
