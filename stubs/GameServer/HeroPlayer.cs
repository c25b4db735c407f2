// Stand-in game server: the player state of heroes, formation and items (job D): tavern counters, next hero id.
using System.Collections.Generic;
using GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 酒馆：初级每日免费次数、高级免费倒计时（秒，≤0 免费）、十连保底计数 </summary>
        public int ChuJiFreeTimes = 3, ChuJiMaxFreeTimes = 3, GaoJiFreeTime = 0, ChuJiLoop, GaoJiLoop;
        public long NextHeroId;

        public Hero Hero(long id) { return Heroes.Find(h => h.HeroId == id); }

        public Troop TroopAt(int pos) { return Formation.Troops.Find(t => t.PositionId == pos); }

        public Hero AddHero(int typeId)
        {
            Hero h = new Hero { HeroId = NextHeroId++, TypeId = typeId, Level = 1, ArmyLevel = 1, ArmyPeopleCountLevel = 1, Skills = new List<int>() };
            Heroes.Add(h);
            return h;
        }
    }
}
