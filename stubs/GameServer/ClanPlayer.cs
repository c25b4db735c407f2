// Stand-in game server: the player's clan state (clan id, contribution, clan skills are in RoleData; here the
// heroes stationed in the clan).
using System.Collections.Generic;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 派遣到联盟的武将 id </summary>
        public HashSet<long> HeroesInClan = new HashSet<long>();
    }
}
