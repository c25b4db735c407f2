/*
 * Binds Protocol.Chat.CSendMsg to MsgEx with _type 10342; the SSendMsg reply class uses 10343.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    /// <summary>
    /// 给某个指定的人发送聊天
    /// </summary>
    public class CSendMsg : MsgEx<GameServer.Proto.Protocol.Chat.CSendMsg>
    {
        public CSendMsg()
        {
            _type = 10342;
        }
    }
}
