/*
 * Binds Protocol.CClanTransferMaster to MsgEx with _type 11777; SClanTransferMaster uses 11778.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanTransferMaster : MsgEx<GameServer.Proto.Protocol.CClanTransferMaster>
    {
        public CClanTransferMaster()
        {
            _type = 11777;
        }
    }
}
