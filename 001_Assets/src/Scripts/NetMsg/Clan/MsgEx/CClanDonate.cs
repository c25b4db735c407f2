/*
 * Binds Protocol.CClanDonate to MsgEx with _type 11773; SClanDonate uses 11774.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanDonate : MsgEx<GameServer.Proto.Protocol.CClanDonate>
    {
        public CClanDonate()
        {
            _type = 11773;
        }
    }
}
