/*
 * Binds Protocol.CClanNotice to MsgEx with _type 11769; SClanNotice uses 11770.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanNotice : MsgEx<GameServer.Proto.Protocol.CClanNotice>
    {
        public CClanNotice()
        {
            _type = 11769;
        }
    }
}
