/*
 * Binds Protocol.SClanChangeSetup to MsgEx with _type 11768, one above CClanChangeSetup.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanChangeSetup : MsgEx<GameServer.Proto.Protocol.SClanChangeSetup>
    {
        public SClanChangeSetup()
        {
            _type = 11768;
        }
    }
}
