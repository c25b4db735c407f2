/*
 * Binds Protocol.Rank.CCommandRank to MsgEx with _type 11201; SCommandRank uses 11202.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chapter
{
    public class CCommandRank : MsgEx<GameServer.Proto.Protocol.Rank.CCommandRank>
    {
        public CCommandRank()
        {
            _type = 11201;
        }
    }
}
