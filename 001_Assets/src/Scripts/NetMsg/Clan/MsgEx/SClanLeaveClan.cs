/*
 * Binds Protocol.SClanLeaveClan to MsgEx with _type 11782, one above CClanLeaveClan.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanLeaveClan : MsgEx<GameServer.Proto.Protocol.SClanLeaveClan>
    {
        public SClanLeaveClan()
        {
            _type = 11782;
        }
    }
}
