/*
 * Binds Protocol.SCBTitleChange to MsgEx, setting _type to 11869 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SCBTitleChange : MsgEx<GameServer.Proto.Protocol.SCBTitleChange>
    {
        public SCBTitleChange()
        {
            _type = 11869;
        }
    }
}
