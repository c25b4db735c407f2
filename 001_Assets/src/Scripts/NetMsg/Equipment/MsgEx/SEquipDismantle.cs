/*
 * Binds Protocol.SEquipDismantle to MsgEx with _type 10935, one above CEquipDismantle.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SEquipDismantle : MsgEx<GameServer.Proto.Protocol.SEquipDismantle>
    {
        public SEquipDismantle()
        {
            _type = 10935;
        }
    }
}
