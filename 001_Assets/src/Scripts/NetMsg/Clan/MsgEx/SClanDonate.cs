/*
 * Binds Protocol.SClanDonate to MsgEx with _type 11774, one above CClanDonate.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanDonate : MsgEx<GameServer.Proto.Protocol.SClanDonate>
    {
        public SClanDonate()
        {
            _type = 11774;
        }
    }
}
