/*
 * Binds Protocol.Chat.SRecentChats to MsgEx, setting _type to 10351 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chat
{
    public class SRecentChats : MsgEx<GameServer.Proto.Protocol.Chat.SRecentChats>
    {
        public SRecentChats()
        {
            _type = 10351;
        }
    }
}
