/*
 * Binds Protocol.SCBRanking to MsgEx with _type 11873, one above CCBRanking.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBRanking : MsgEx<GameServer.Proto.Protocol.SCBRanking>
    {
        public SCBRanking()
        {
            _type = 11873;
        }
    }
}
