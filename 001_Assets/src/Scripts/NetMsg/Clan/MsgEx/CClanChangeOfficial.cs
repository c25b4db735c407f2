/*
 * Binds Protocol.CClanChangeOfficial to MsgEx with _type 11765; its S counterpart uses 11766.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanChangeOfficial : MsgEx<GameServer.Proto.Protocol.CClanChangeOfficial>
    {
        public CClanChangeOfficial()
        {
            _type = 11765;
        }
    }
}
