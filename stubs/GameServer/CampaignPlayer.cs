// Stand-in game server: the player's campaign state (chapter stars, star chests, dungeon wars, tasks).
using System.Collections.Generic;
using GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 关卡 → 星数（通关的关卡，普通与精英） </summary>
        public Dictionary<int, int> StageStars = new Dictionary<int, int>();
        /// <summary> 领过的章节宝箱："精英?章节:档位" </summary>
        public HashSet<string> ChapterBonus = new HashSet<string>();
        /// <summary> 进行中的战役（进度与武将血量）、战役历史进度 </summary>
        public Dictionary<int, MsgTBattleStageSave> Dungeons = new Dictionary<int, MsgTBattleStageSave>();
        public Dictionary<int, MsgTBattleStageInfo> DungeonPlans = new Dictionary<int, MsgTBattleStageInfo>();
        /// <summary> 今日还可开始新战役的次数（战役界面的“挑战机会”，界面上最多 3 个；每日重置时补满） </summary>
        public int DungeonHookCount = DungeonHooks;
        public const int DungeonHooks = 3;
        /// <summary> 任务：0 日常 1 每周 2 成就，任务链 id → 进度 </summary>
        public Dictionary<int, MsgTTaskMgr> Tasks = new Dictionary<int, MsgTTaskMgr>();
    }
}
