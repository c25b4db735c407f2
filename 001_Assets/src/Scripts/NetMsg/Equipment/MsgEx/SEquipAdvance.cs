/*
 * Binds Protocol.SEquipAdvance to MsgEx with _type 10939, one above CEquipAdvance.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SEquipAdvance : MsgEx<GameServer.Proto.Protocol.SEquipAdvance>
    {
        public SEquipAdvance()
        {
            _type = 10939;
        }
    }
}
