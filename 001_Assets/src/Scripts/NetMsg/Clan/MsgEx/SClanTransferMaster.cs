/*
 * Binds Protocol.SClanTransferMaster to MsgEx with _type 11778, one above CClanTransferMaster.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanTransferMaster : MsgEx<GameServer.Proto.Protocol.SClanTransferMaster>
    {
        public SClanTransferMaster()
        {
            _type = 11778;
        }
    }
}
