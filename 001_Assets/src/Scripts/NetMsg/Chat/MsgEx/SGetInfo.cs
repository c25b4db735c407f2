/*
 * Binds Protocol.Chat.SGetInfo to MsgEx with _type 10341, one above CGetInfo.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    public class SGetInfo : MsgEx<GameServer.Proto.Protocol.Chat.SGetInfo>
    {
        public SGetInfo()
        {
            _type = 10341;
        }
    }
}
