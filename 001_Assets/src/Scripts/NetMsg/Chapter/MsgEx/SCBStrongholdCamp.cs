/*
 * Binds Protocol.SCBStrongholdCamp to MsgEx, setting _type to 11867 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBStrongholdCamp : MsgEx<GameServer.Proto.Protocol.SCBStrongholdCamp>
    {
        public SCBStrongholdCamp()
        {
            _type = 11867;
        }
    }
}
