/*
 * Binds Protocol.SAddEquipment to MsgEx, setting _type to 10927 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SAddEquipment : MsgEx<GameServer.Proto.Protocol.SAddEquipment>
    {
        public SAddEquipment()
        {
            _type = 10927;
        }
    }
}
