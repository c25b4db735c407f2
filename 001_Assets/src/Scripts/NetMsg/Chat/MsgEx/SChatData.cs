/*
 * Binds Protocol.Chat.SChatData to MsgEx, setting _type to 10344 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    public class SChatData : MsgEx<GameServer.Proto.Protocol.Chat.SChatData>
    {
        public SChatData()
        {
            _type = 10344;
        }
    }
}
