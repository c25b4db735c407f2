/*
 * Binds Protocol.SClanRegain to MsgEx with _type 11804, one above CClanRegain.
 */
namespace Assets.Scripts.NetMsg
{
    public class SClanRegain : MsgEx<GameServer.Proto.Protocol.SClanRegain>
    {
        public SClanRegain()
        {
            _type = 11804;
        }
    }
}
