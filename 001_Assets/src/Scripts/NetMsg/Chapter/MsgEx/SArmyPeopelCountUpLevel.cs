/*
 * Binds Protocol.SArmyPeopelCountUpLevel to MsgEx with _type 10263, one above the matching
 * C-prefixed request.
 */
namespace Assets.Scripts.NetMsg.Hero
{
    /// <summary>
    /// 部队人数升级
    /// </summary>
    public class SArmyPeopelCountUpLevel : MsgEx<GameServer.Proto.Protocol.SArmyPeopelCountUpLevel>
    {
        public SArmyPeopelCountUpLevel()
        {
            _type = 10263;
        }
    }
}
