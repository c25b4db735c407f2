/*
 * Binds Protocol.CTakeOnEquip to MsgEx, setting _type to 10923 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CTakeOnEquip : MsgEx<GameServer.Proto.Protocol.CTakeOnEquip>
    {
        public CTakeOnEquip()
        {
            _type = 10923;
        }
    }
}
