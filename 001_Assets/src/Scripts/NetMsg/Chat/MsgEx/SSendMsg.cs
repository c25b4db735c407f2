/*
 * Binds Protocol.Chat.SSendMsg to MsgEx with _type 10343, one above CSendMsg.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chat
{
    public class SSendMsg : MsgEx<GameServer.Proto.Protocol.Chat.SSendMsg>
    {
        public SSendMsg()
        {
            _type = 10343;
        }
    }
}
