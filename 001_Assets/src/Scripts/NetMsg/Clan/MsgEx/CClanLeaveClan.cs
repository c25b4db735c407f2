/*
 * Binds Protocol.CClanLeaveClan to MsgEx with _type 11781; SClanLeaveClan uses 11782.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanLeaveClan : MsgEx<GameServer.Proto.Protocol.CClanLeaveClan>
    {
        public CClanLeaveClan()
        {
            _type = 11781;
        }
    }
}
