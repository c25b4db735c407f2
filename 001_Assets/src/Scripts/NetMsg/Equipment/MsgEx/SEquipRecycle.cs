/*
 * Binds Protocol.SEquipRecycle to MsgEx with _type 10921, one above CEquipRecycle.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SEquipRecycle : MsgEx<GameServer.Proto.Protocol.SEquipRecycle>
    {
        public SEquipRecycle()
        {
            _type = 10921;
        }
    }
}
