/*
 * Binds Protocol.SGetChapterBonus to MsgEx with _type 10173; CGetChapterBonus uses 10170.
 */
namespace Assets.Scripts.NetMsg.Chapter
{
    public class SGetChapterBonus : MsgEx<GameServer.Proto.Protocol.SGetChapterBonus>
    {
        public SGetChapterBonus()
        {
            _type = 10173;
        }
    }
}
