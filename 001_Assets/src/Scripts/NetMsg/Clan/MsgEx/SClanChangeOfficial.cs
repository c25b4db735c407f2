/*
 * Binds Protocol.SClanChangeOfficial to MsgEx with _type 11766, one above CClanChangeOfficial.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanChangeOfficial : MsgEx<GameServer.Proto.Protocol.SClanChangeOfficial>
    {
        public SClanChangeOfficial()
        {
            _type = 11766;
        }
    }
}
