/*
 * Binds Protocol.CClanDissolve to MsgEx with _type 11775; SClanDissolve uses 11776.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    public class CClanDissolve : MsgEx<GameServer.Proto.Protocol.CClanDissolve>
    {
        public CClanDissolve()
        {
            _type = 11775;
        }
    }
}
