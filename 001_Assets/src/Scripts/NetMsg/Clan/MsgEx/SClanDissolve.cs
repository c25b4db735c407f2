/*
 * Binds Protocol.SClanDissolve to MsgEx with _type 11776, one above CClanDissolve.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class SClanDissolve : MsgEx<GameServer.Proto.Protocol.SClanDissolve>
    {
        public SClanDissolve()
        {
            _type = 11776;
        }
    }
}
