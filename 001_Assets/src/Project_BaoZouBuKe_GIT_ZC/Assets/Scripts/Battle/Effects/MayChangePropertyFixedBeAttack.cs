/*
 * Variant of the capped, time-limited fixed change that runs Process just before a skill is
 * performed on the releaser army, through EventBePerformSkillBefore.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedBeAttack : MayChangePropertyFixedAtAction {
        public MayChangePropertyFixedBeAttack(List<float> args) : base(args) {
        }

        public static MayChangePropertyFixedBeAttack CreateObject(List<float> args) {
            return new MayChangePropertyFixedBeAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Subscribes on the releaser parameter. Detach unsubscribes through ReleaserArmy and
            // skips that step when ReleaserArmy is null.
            releaser.EventBePerformSkillBefore += OnEventBePerformSkillBefore;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args) {
            Process(sender, args);
        }

        public override void Detach(Army target) {
            if (ReleaserArmy != null)
                ReleaserArmy.EventBePerformSkillBefore -= OnEventBePerformSkillBefore;
            base.Detach(target);
        }
    }
}
