/*
 * Binds Protocol.SCBGetStrongholdData to MsgEx with _type 11859, one above the request.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SCBGetStrongholdData : MsgEx<GameServer.Proto.Protocol.SCBGetStrongholdData>
    {
        public SCBGetStrongholdData()
        {
            _type = 11859;
        }
    }
}
