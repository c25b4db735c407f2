/*
 * Binds Protocol.SClanNotice to MsgEx with _type 11770, one above CClanNotice.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanNotice : MsgEx<GameServer.Proto.Protocol.SClanNotice>
    {
        public SClanNotice()
        {
            _type = 11770;
        }
    }
}
