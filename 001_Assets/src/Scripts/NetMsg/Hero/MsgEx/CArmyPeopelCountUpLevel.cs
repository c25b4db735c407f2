/*
 * Binds Protocol.CArmyPeopelCountUpLevel to MsgEx with _type 10262; the S-prefixed reply class
 * uses 10263.
 */
namespace Assets.Scripts.NetMsg.Hero
{
    /// <summary>
    /// 部队人数升级
    /// </summary>
    public class CArmyPeopelCountUpLevel : MsgEx<GameServer.Proto.Protocol.CArmyPeopelCountUpLevel>
    {
        public CArmyPeopelCountUpLevel()
        {
            _type = 10262;
        }
    }
}
