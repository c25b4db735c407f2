/*
 * Binds Protocol.SCBSelfData to MsgEx, setting _type to 11853 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBSelfData : MsgEx<GameServer.Proto.Protocol.SCBSelfData>
    {
        public SCBSelfData()
        {
            _type = 11853;
        }
    }
}
