/*
 * Binds Protocol.SEmperorInfo to MsgEx, setting _type to 10250 when the wrapper is constructed.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Emperor
{
    public class SEmperorInfo : MsgEx<GameServer.Proto.Protocol.SEmperorInfo>
    {
        public SEmperorInfo()
        {
            _type = 10250;
        }
    }
}
