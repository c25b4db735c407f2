/*
 * Binds Protocol.SClanQuestJoin to MsgEx with _type 11758, one above CClanQuestJoin.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanQuestJoin : MsgEx<GameServer.Proto.Protocol.SClanQuestJoin>
    {
        public SClanQuestJoin()
        {
            _type = 11758;
        }
    }
}
