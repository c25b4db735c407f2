/*
 * Binds Protocol.CEquipDismantle to MsgEx with _type 10934; SEquipDismantle uses 10935.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CEquipDismantle : MsgEx<GameServer.Proto.Protocol.CEquipDismantle>
    {
        public CEquipDismantle()
        {
            _type = 10934;
        }
    }
}
