/*
 * Binds Protocol.SDungeonCancel to MsgEx with _type 11609, one above CDungeonCancel.
 */
namespace Assets.Scripts.NetMsg
{
    public class SDungeonCancel : MsgEx<GameServer.Proto.Protocol.SDungeonCancel>
    {
        public SDungeonCancel()
        {
            _type = 11609;
        }
    }
}
