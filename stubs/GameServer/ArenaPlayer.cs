// Stand-in game server: the player state of the arena fight.
namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 正在挑战的竞技场对手 </summary>
        public long JjcOpponentId;
    }
}
