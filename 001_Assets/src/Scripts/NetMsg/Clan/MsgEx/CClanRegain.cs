/*
 * Binds Protocol.CClanRegain to MsgEx with _type 11803; SClanRegain uses 11804.
 */
namespace Assets.Scripts.NetMsg
{
    public class CClanRegain : MsgEx<GameServer.Proto.Protocol.CClanRegain>
    {
        public CClanRegain()
        {
            _type = 11803;
        }
    }
}
