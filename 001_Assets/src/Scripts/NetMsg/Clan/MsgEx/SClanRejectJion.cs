/*
 * Binds Protocol.SClanRejectJion to MsgEx with _type 11762, one above CClanRejectJion.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanRejectJion : MsgEx<GameServer.Proto.Protocol.SClanRejectJion>
    {
        public SClanRejectJion()
        {
            _type = 11762;
        }
    }
}
