/*
 * Binds Protocol.CGetChapterBonus to MsgEx, setting _type to 10170 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Chapter
{
    public class CGetChapterBonus : MsgEx<GameServer.Proto.Protocol.CGetChapterBonus>
    {
        public CGetChapterBonus()
        {
            _type = 10170;
        }
    }
}
