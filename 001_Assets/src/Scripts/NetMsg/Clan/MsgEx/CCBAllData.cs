/*
 * Binds Protocol.CCBAllData to MsgEx with _type 11850; SCBAllData uses 11851.
 */
namespace Assets.Scripts.NetMsg
{
    public class CCBAllData : MsgEx<GameServer.Proto.Protocol.CCBAllData>
    {
        public CCBAllData()
        {
            _type = 11850;
        }
    }
}
