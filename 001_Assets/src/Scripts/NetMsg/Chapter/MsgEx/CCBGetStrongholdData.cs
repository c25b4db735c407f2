/*
 * Binds Protocol.CCBGetStrongholdData to MsgEx with _type 11858; its S counterpart uses 11859.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBGetStrongholdData : MsgEx<GameServer.Proto.Protocol.CCBGetStrongholdData>
    {
        public CCBGetStrongholdData()
        {
            _type = 11858;
        }
    }
}
