/*
 * Binds Protocol.Chat.SCommonMessage to MsgEx, setting _type to 10359 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chat
{
    public class SCommonMessage : MsgEx<GameServer.Proto.Protocol.Chat.SCommonMessage>
    {
        public SCommonMessage()
        {
            _type = 10359;
        }
    }
}
