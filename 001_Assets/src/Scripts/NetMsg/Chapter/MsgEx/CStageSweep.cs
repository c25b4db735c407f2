/*
 * Binds Protocol.CStageSweep to MsgEx with _type 10178; SStageSweep uses 10179.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg.Chapter
{
    public class CStageSweep : MsgEx<GameServer.Proto.Protocol.CStageSweep>
    {
        public CStageSweep()
        {
            _type = 10178;
        }
    }
}
