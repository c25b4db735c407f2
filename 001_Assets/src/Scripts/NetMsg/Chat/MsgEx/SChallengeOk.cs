/*
 * Binds Protocol.Chat.SChallengeOk to MsgEx with _type 10353, one above CChallengeOk.
 */
namespace Assets.Scripts.NetMsg.Chat
{
    public class SChallengeOk : MsgEx<GameServer.Proto.Protocol.Chat.SChallengeOk>
    {
        public SChallengeOk()
        {
            _type = 10353;
        }
    }
}
