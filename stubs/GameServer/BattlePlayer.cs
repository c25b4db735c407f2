// Stand-in game server: the player state the battle needs (daily wins, the fight in progress; stage stars are in CampaignPlayer).
using System.Collections.Generic;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 关卡 → 今日胜利次数 </summary>
        public Dictionary<int, int> StageWinsToday = new Dictionary<int, int>();
        /// <summary> 正在进行的战斗：关卡号与类型（CBtStart 记下，CBtResult 结算） </summary>
        public int BattleStageId;
        public long BattleBackUpId;
    }
}
