// Stand-in game server: the player state of the role's clock (the day of the last daily reset; the energy time is in Role.AllResetTime).
namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 上次每日重置的日子（GameServer.Day；0：还没登录过） </summary>
        public long ResetDay;
    }
}
