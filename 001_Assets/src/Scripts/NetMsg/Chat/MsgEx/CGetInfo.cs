/*
 * Binds Protocol.Chat.CGetInfo to MsgEx with _type 10340; SGetInfo uses 10341.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    public class CGetInfo : MsgEx<GameServer.Proto.Protocol.Chat.CGetInfo>
    {
        public CGetInfo()
        {
            _type = 10340;
        }
    }
}
