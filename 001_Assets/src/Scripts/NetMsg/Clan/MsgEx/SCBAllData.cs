/*
 * Binds Protocol.SCBAllData to MsgEx with _type 11851, one above CCBAllData.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBAllData : MsgEx<GameServer.Proto.Protocol.SCBAllData>
    {
        public SCBAllData()
        {
            _type = 11851;
        }
    }
}
