/*
 * Binds Protocol.SClanCreate to MsgEx with _type 11756, one above CClanCreate.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanCreate : MsgEx<GameServer.Proto.Protocol.SClanCreate>
    {
        public SClanCreate()
        {
            _type = 11756;
        }
    }
}
