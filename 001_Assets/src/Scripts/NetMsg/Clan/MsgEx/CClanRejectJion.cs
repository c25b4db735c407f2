/*
 * Binds Protocol.CClanRejectJion to MsgEx with _type 11761; SClanRejectJion uses 11762.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanRejectJion : MsgEx<GameServer.Proto.Protocol.CClanRejectJion>
    {
        public CClanRejectJion()
        {
            _type = 11761;
        }
    }
}
