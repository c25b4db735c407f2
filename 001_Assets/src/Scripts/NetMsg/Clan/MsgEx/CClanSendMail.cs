/*
 * Binds Protocol.CClanSendMail to MsgEx with _type 11771; SClanSendMail uses 11772.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanSendMail : MsgEx<GameServer.Proto.Protocol.CClanSendMail>
    {
        public CClanSendMail()
        {
            _type = 11771;
        }
    }
}
