/*
 * Binds Protocol.SStageSweep to MsgEx with _type 10179, one above CStageSweep.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chapter
{
    public class SStageSweep : MsgEx<GameServer.Proto.Protocol.SStageSweep>
    {
        public SStageSweep()
        {
            _type = 10179;
        }
    }
}
