/*
 * Variant of the capped, time-limited fixed change that runs Process just before the releaser army
 * performs a skill, through EventPerformSkillBefore.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedAtAttack : MayChangePropertyFixedAtAction {
        public MayChangePropertyFixedAtAttack(List<float> args) : base(args) {
        }

        public static MayChangePropertyFixedAtAttack CreateObject(List<float> args) {
            return new MayChangePropertyFixedAtAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Subscribes after base.Attach so that ReleaserArmy is used once the base has run;
            // Detach removes the same handler before the base reverts the changes.
            ReleaserArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args) {
            Process(sender, args);
        }

        public override void Detach(Army target) {
            ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
            base.Detach(target);
        }
    }
}
