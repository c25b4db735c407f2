/*
 * Binds Protocol.SClanRentOut to MsgEx with _type 11802, one above CClanRentOut.
 */
namespace Assets.Scripts.NetMsg
{
    public class SClanRentOut : MsgEx<GameServer.Proto.Protocol.SClanRentOut>
    {
        public SClanRentOut()
        {
            _type = 11802;
        }
    }
}
