/*
 * Binds the SCommonError protocol body to message id 3.
 */
namespace Assets.Scripts.NetMsg.Online
{
    public class SCommonError : MsgEx<GameServer.Proto.Protocol.SCommonError>
    {
        public SCommonError()
        {
            _type = 3;
        }
    }
}
