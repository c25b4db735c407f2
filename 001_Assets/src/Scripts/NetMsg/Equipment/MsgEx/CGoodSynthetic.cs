/*
 * Binds Protocol.CGoodSynthetic to MsgEx with _type 10936; SGoodSynthetic uses 10937.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CGoodSynthetic : MsgEx<GameServer.Proto.Protocol.CGoodSynthetic>
    {
        public CGoodSynthetic()
        {
            _type = 10936;
        }
    }
}
