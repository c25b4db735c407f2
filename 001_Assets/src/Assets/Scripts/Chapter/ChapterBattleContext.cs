/*
 * Pairs a stage id with its battle stage save message.
 */
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Chapter
{
    public class ChapterBattleContext
    {
        public int StageId;
        public MsgTBattleStageSave BattleStageSave;
    }
}
