/*
 * Binds Protocol.CClanRentOut to MsgEx with _type 11801; SClanRentOut uses 11802.
 */
namespace Assets.Scripts.NetMsg
{
    public class CClanRentOut : MsgEx<GameServer.Proto.Protocol.CClanRentOut>
    {
        public CClanRentOut()
        {
            _type = 11801;
        }
    }
}
