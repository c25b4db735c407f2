/*
 * Binds Protocol.CCBMove to MsgEx with _type 11860; SCBMove uses 11861.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBMove : MsgEx<GameServer.Proto.Protocol.CCBMove>
    {
        public CCBMove()
        {
            _type = 11860;
        }
    }
}
