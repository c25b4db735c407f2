/*
 * Binds Protocol.SClanHire to MsgEx with _type 11808, one above CClanHire.
 */
namespace Assets.Scripts.NetMsg
{
    public class SClanHire : MsgEx<GameServer.Proto.Protocol.SClanHire>
    {
        public SClanHire()
        {
            _type = 11808;
        }
    }
}
