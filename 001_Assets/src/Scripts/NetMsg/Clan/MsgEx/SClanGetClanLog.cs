/*
 * Binds Protocol.SClanGetClanLog to MsgEx with _type 11786, one above CClanGetClanLog.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanGetClanLog : MsgEx<GameServer.Proto.Protocol.SClanGetClanLog>
    {
        public SClanGetClanLog()
        {
            _type = 11786;
        }
    }
}
