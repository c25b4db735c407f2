/*
 * Binds Protocol.CTakeOffEquip to MsgEx, setting _type to 10925 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CTakeOffEquip : MsgEx<GameServer.Proto.Protocol.CTakeOffEquip>
    {
        public CTakeOffEquip()
        {
            _type = 10925;
        }
    }
}
