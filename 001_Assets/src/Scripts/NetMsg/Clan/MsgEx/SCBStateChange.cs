/*
 * Binds Protocol.SCBStateChange to MsgEx, setting _type to 11855 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBStateChange : MsgEx<GameServer.Proto.Protocol.SCBStateChange>
    {
        public SCBStateChange()
        {
            _type = 11855;
        }
    }
}
