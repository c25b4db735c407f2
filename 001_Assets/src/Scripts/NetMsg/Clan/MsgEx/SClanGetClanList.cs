/*
 * Binds Protocol.SClanGetClanList to MsgEx with _type 11752, one above CClanGetClanList.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanGetClanList : MsgEx<GameServer.Proto.Protocol.SClanGetClanList>
    {
        public SClanGetClanList()
        {
            _type = 11752;
        }
    }
}
