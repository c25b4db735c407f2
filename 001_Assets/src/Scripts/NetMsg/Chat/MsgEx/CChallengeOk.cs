/*
 * Binds Protocol.Chat.CChallengeOk to MsgEx with _type 10352; SChallengeOk uses 10353.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    public class CChallengeOk : MsgEx<GameServer.Proto.Protocol.Chat.CChallengeOk>
    {
        public CChallengeOk()
        {
            _type = 10352;
        }
    }
}
