/*
 * Binds Protocol.CDungeonGetList to MsgEx with _type 11600; SDungeonGetList uses 11601.
 */
namespace Assets.Scripts.NetMsg
{
    public class CDungeonGetList : MsgEx<GameServer.Proto.Protocol.CDungeonGetList>
    {
        public CDungeonGetList()
        {
            _type = 11600;
        }
    }
}
