/*
 * Binds Protocol.CBtStart to MsgEx with _type 10152; SBtStart uses 10153.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Battle.MsgEx
{
    public class CBtStart : MsgEx<GameServer.Proto.Protocol.CBtStart>
    {
        public CBtStart()
        {
            _type = 10152;
        }
    }
}
