/*
 * Binds Protocol.SClanUpdateQuestList to MsgEx, setting _type to 11784 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanUpdateQuestList : MsgEx<GameServer.Proto.Protocol.SClanUpdateQuestList>
    {
        public SClanUpdateQuestList()
        {
            _type = 11784;
        }
    }
}
