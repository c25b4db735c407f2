/*
 * Binds Protocol.CCBRevive to MsgEx with _type 11864; SCBRevive uses 11865.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBRevive : MsgEx<GameServer.Proto.Protocol.CCBRevive>
    {
        public CCBRevive()
        {
            _type = 11864;
        }
    }
}
