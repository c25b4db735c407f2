/*
 * Holds one side's current and backup hero lists; GetHero searches only ListHero, in order, for
 * the first hero whose Id matches.
 */
using System.Collections.Generic;
using Assets.Scripts.NetMsg.Battle.Msg;

namespace Assets.Scripts.BattleView
{
    public sealed class BattleSide
    {
        public List<Hero> ListHero;
        public List<Hero> ListHeroBackup;

        public Hero GetHero(int id)
        {
            foreach (var v in ListHero)
            {
                if (v.Id == id)
                    return v;
            }
            // Also reached when ListHero is empty.
            return null;
        }
    }
}
