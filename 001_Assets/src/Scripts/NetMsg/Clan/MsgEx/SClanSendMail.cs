/*
 * Binds Protocol.SClanSendMail to MsgEx with _type 11772, one above CClanSendMail.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanSendMail : MsgEx<GameServer.Proto.Protocol.SClanSendMail>
    {
        public SClanSendMail()
        {
            _type = 11772;
        }
    }
}
