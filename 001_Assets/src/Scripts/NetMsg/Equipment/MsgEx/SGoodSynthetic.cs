/*
 * Binds Protocol.SGoodSynthetic to MsgEx with _type 10937, one above CGoodSynthetic.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SGoodSynthetic : MsgEx<GameServer.Proto.Protocol.SGoodSynthetic>
    {
        public SGoodSynthetic()
        {
            _type = 10937;
        }
    }
}
