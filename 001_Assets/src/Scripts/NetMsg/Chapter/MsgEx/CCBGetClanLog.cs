/*
 * Binds Protocol.CCBGetClanLog to MsgEx with _type 11870; SCBGetClanLog uses 11871.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBGetClanLog : MsgEx<GameServer.Proto.Protocol.CCBGetClanLog>
    {
        public CCBGetClanLog()
        {
            _type = 11870;
        }
    }
}
