/*
 * Binds Protocol.CClanChangeSetup to MsgEx with _type 11767; SClanChangeSetup uses 11768.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanChangeSetup : MsgEx<GameServer.Proto.Protocol.CClanChangeSetup>
    {
        public CClanChangeSetup()
        {
            _type = 11767;
        }
    }
}
