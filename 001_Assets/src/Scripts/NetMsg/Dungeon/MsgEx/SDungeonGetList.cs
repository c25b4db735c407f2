/*
 * Binds Protocol.SDungeonGetList to MsgEx with _type 11601, one above CDungeonGetList.
 */
namespace Assets.Scripts.NetMsg
{
    public class SDungeonGetList : MsgEx<GameServer.Proto.Protocol.SDungeonGetList>
    {
        public SDungeonGetList()
        {
            _type = 11601;
        }
    }
}
