/*
 * While attached, makes every enemy of the target that is alive at attach time focus on the target
 * through Sneer, and on detach releases exactly those armies with Sneer(null).
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class ConcentratedFire : IEffect
    {

        private List<Army> _mTargets;

        public ConcentratedFire()
        {

        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 集中火力攻击目标, " + target.Name + " ,time: " + UnityEngine.Time.time);

            // A fresh list is built on each Attach. Armies already dead are dropped, so they are
            // neither sneered nor released later.
            _mTargets = new List<Army>();
            var targets = Battle.Instance.GetAllEnemy(target);
            _mTargets.AddRange(targets);
            _mTargets.RemoveAll(s => { return s.IsDead(); });

            foreach (var armyBase in _mTargets)
            {
                armyBase.Sneer(target);
            }
        }

        public static ConcentratedFire CreateObject(List<float> args)
        {
            return new ConcentratedFire();
        }

        public override void Detach(Army target)
        {
            // The list is nulled after release, so a second Detach only logs.
            if (_mTargets != null)
            {
                foreach (var armyBase in _mTargets)
                {
                    armyBase.Sneer(null);
                }
                _mTargets.Clear();
                _mTargets = null;
            }
            

            SkillLog.LogError(", detach, 集中火力攻击目标, " + target.Name + " ,time: " + UnityEngine.Time.time);
        }


    }
}
