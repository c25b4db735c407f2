/*
 * Binds Protocol.CEquipUpgrade to MsgEx with _type 10930; SEquipUpgrade uses 10931.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CEquipUpgrade : MsgEx<GameServer.Proto.Protocol.CEquipUpgrade>
    {
        public CEquipUpgrade()
        {
            _type = 10930;
        }
    }
}
