/*
 * Binds Protocol.SChapterInfo to MsgEx, setting _type to 10172 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Chapter
{
    public class SChapterInfo : MsgEx<GameServer.Proto.Protocol.SChapterInfo>
    {
        public SChapterInfo()
        {
            _type = 10172;
        }
    }
}
