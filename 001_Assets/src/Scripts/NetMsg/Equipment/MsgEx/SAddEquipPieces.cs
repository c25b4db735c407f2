/*
 * Binds Protocol.SAddEquipPieces to MsgEx, setting _type to 10929 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class SAddEquipPieces : MsgEx<GameServer.Proto.Protocol.SAddEquipPieces>
    {
        public SAddEquipPieces()
        {
            _type = 10929;
        }
    }
}
