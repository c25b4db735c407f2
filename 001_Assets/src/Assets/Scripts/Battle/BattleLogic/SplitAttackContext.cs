/*
 * Holds a skill selection condition, a range context and a list of split armies together.
 */
using System.Collections.Generic;

using cfg;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.BattleLogic
{
    public class SplitAttackContext
    {
        public SkillSelectCondition SelectCondition;
        public SkillRangeContext RangeContext;
        /// <summary>
        /// Starts as an empty list, so callers can add armies without a null check.
        /// </summary>
        public List<Army> SplitArmies = new List<Army>();
    }
}
