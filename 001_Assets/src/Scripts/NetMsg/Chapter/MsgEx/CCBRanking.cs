/*
 * Binds Protocol.CCBRanking to MsgEx with _type 11872; SCBRanking uses 11873.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBRanking : MsgEx<GameServer.Proto.Protocol.CCBRanking>
    {
        public CCBRanking()
        {
            _type = 11872;
        }
    }
}
