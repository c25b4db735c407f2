/*
 * Binds Protocol.CClanHire to MsgEx with _type 11807; SClanHire uses 11808.
 */
namespace Assets.Scripts.NetMsg
{
    public class CClanHire : MsgEx<GameServer.Proto.Protocol.CClanHire>
    {
        public CClanHire()
        {
            _type = 11807;
        }
    }
}
