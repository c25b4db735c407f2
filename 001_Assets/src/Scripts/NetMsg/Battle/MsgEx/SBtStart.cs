/*
 * Binds Protocol.SBtStart to MsgEx with _type 10153, one above CBtStart.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Battle.MsgEx
{
    public class SBtStart : MsgEx<GameServer.Proto.Protocol.SBtStart>
    {
        public SBtStart()
        {
            _type = 10153;
        }
    }
}
