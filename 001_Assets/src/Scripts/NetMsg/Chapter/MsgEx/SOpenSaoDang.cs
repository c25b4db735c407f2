/*
 * Binds Protocol.Stage.SOpenSaoDang to MsgEx, setting _type to 10157 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Chapter
{
    public class SOpenSaoDang : MsgEx<GameServer.Proto.Protocol.Stage.SOpenSaoDang>
    {
        public SOpenSaoDang()
        {
            _type = 10157;
        }
    }
}
