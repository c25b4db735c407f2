/*
 * Binds Protocol.CClanQuestJoin to MsgEx with _type 11757; SClanQuestJoin uses 11758.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanQuestJoin : MsgEx<GameServer.Proto.Protocol.CClanQuestJoin>
    {
        public CClanQuestJoin()
        {
            _type = 11757;
        }
    }
}
