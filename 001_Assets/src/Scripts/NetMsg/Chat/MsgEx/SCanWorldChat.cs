/*
 * Binds Protocol.Chat.SCanWorldChat to MsgEx, setting _type to 10354 when the wrapper is
 * constructed.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chat
{
    /// <summary>
    /// 可否发送世界频道聊天
    /// </summary>
    public class SCanWorldChat : MsgEx<GameServer.Proto.Protocol.Chat.SCanWorldChat>
    {
        public SCanWorldChat()
        {
            _type = 10354;
        }
    }
}
