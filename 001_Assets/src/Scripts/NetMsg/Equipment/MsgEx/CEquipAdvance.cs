/*
 * Binds Protocol.CEquipAdvance to MsgEx with _type 10938; SEquipAdvance uses 10939.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CEquipAdvance : MsgEx<GameServer.Proto.Protocol.CEquipAdvance>
    {
        public CEquipAdvance()
        {
            _type = 10938;
        }
    }
}
