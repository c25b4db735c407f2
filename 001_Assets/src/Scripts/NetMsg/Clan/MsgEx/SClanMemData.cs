/*
 * Binds Protocol.SClanMemData to MsgEx, setting _type to 11780 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanMemData : MsgEx<GameServer.Proto.Protocol.SClanMemData>
    {
        public SClanMemData()
        {
            _type = 11780;
        }
    }
}
