// Stand-in game server: the player state of the arena fight.
namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 正在挑战的竞技场对手 </summary>
        public long JjcOpponentId;
        /// <summary> 正在反击的战报 Id（对手介绍请求带来）；上次发竞技场徽章的日子 </summary>
        public string JjcFightBackLogId;
        public System.DateTime JjcBadgeDay;
    }
}
