/*
 * Binds Protocol.SEquipUpgrade to MsgEx with _type 10931, one above CEquipUpgrade.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SEquipUpgrade : MsgEx<GameServer.Proto.Protocol.SEquipUpgrade>
    {
        public SEquipUpgrade()
        {
            _type = 10931;
        }
    }
}
