/*
 * Binds Protocol.SCBGetClanLog to MsgEx with _type 11871, one above CCBGetClanLog.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBGetClanLog : MsgEx<GameServer.Proto.Protocol.SCBGetClanLog>
    {
        public SCBGetClanLog()
        {
            _type = 11871;
        }
    }
}
