/*
 * Binds Protocol.CClanGetClanLog to MsgEx with _type 11785; SClanGetClanLog uses 11786.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanGetClanLog : MsgEx<GameServer.Proto.Protocol.CClanGetClanLog>
    {
        public CClanGetClanLog()
        {
            _type = 11785;
        }
    }
}
