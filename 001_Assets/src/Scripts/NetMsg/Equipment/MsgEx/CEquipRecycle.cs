/*
 * Binds Protocol.CEquipRecycle to MsgEx with _type 10920; SEquipRecycle uses 10921.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CEquipRecycle : MsgEx<GameServer.Proto.Protocol.CEquipRecycle>
    {
        public CEquipRecycle()
        {
            _type = 10920;
        }
    }
}
