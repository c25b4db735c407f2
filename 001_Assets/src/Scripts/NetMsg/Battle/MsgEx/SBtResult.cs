/*
 * Binds Protocol.SBtResult to MsgEx with _type 10155, one above CBtResult.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Battle.MsgEx
{
    public class SBtResult : MsgEx<GameServer.Proto.Protocol.SBtResult>
    {
        public SBtResult()
        {
            _type = 10155;
        }
    }
}
