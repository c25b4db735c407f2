/*
 * Binds Protocol.SClanAllData to MsgEx, setting _type to 11750 in its constructor.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanAllData : MsgEx<GameServer.Proto.Protocol.SClanAllData>
    {
        public SClanAllData()
        {
            _type = 11750;
        }
    }
}
