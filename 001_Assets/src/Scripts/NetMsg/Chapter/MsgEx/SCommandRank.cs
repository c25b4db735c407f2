/*
 * Binds Protocol.Rank.SCommandRank to MsgEx with _type 11202, one above CCommandRank.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chapter
{
    public class SCommandRank : MsgEx<GameServer.Proto.Protocol.Rank.SCommandRank>
    {
        public SCommandRank()
        {
            _type = 11202;
        }
    }
}
