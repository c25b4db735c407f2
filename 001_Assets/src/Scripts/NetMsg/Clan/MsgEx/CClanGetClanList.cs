/*
 * Binds Protocol.CClanGetClanList to MsgEx with _type 11751; SClanGetClanList uses 11752.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanGetClanList : MsgEx<GameServer.Proto.Protocol.CClanGetClanList>
    {
        public CClanGetClanList()
        {
            _type = 11751;
        }
    }
}
