/*
 * Binds Protocol.SAllEquipments to MsgEx, setting _type to 10922 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SAllEquipments : MsgEx<GameServer.Proto.Protocol.SAllEquipments>
    {
        public SAllEquipments()
        {
            _type = 10922;
        }
    }
}
