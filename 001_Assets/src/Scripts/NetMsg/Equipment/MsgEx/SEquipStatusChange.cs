/*
 * Binds Protocol.SEquipStatusChange to MsgEx, setting _type to 10928 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SEquipStatusChange : MsgEx<GameServer.Proto.Protocol.SEquipStatusChange>
    {
        public SEquipStatusChange()
        {
            _type = 10928;
        }
    }
}
