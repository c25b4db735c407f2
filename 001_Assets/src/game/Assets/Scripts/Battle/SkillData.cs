/*
 * Holds the pending targets of one skill use: army lists keyed by skill base id and by buff id,
 * plus army ids in battlefield order; NormalSkill reads its target list from SkillBaseTargets.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle
{
    public class SkillData
    {

        /// <summary>
        /// Key=skillBaseID，value=等待普通攻击和技能的目标列表
        /// </summary>
        public Dictionary<int, BetterList<Army>> SkillBaseTargets = new Dictionary<int, BetterList<Army>>();

        /// <summary>
        /// Key=buffID，value=等待技能buff的目标列表
        /// </summary>
        public Dictionary<int, BetterList<Army>> SkillBuffTargets = new Dictionary<int, BetterList<Army>>();

        public List<long> FirstShowEffectArmyIds = new List<long>(); //本次技能影响action的目标，按照目标在战场上尤其顺序   
        public SkillData()
        {
        }
    }
}
