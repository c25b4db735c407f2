/*
 * Binds Protocol.CClanCreate to MsgEx with _type 11755; SClanCreate uses 11756.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanCreate : MsgEx<GameServer.Proto.Protocol.CClanCreate>
    {
        public CClanCreate()
        {
            _type = 11755;
        }
    }
}
