/*
 * Binds Protocol.CBtResult to MsgEx with _type 10154; SBtResult uses 10155.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Battle.MsgEx
{
    public class CBtResult : MsgEx<GameServer.Proto.Protocol.CBtResult>
    {
        public CBtResult()
        {
            _type = 10154;
        }
    }
}
