/*
 * Variant of the capped, time-limited fixed change that runs Process just before the releaser army
 * performs a normal skill, through EventPerformNormalSkillBefore.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedAtNormalAttack : MayChangePropertyFixedAtAction {
        public MayChangePropertyFixedAtNormalAttack(List<float> args) : base(args) {
        }

        public static MayChangePropertyFixedAtNormalAttack CreateObject(List<float> args) {
            return new MayChangePropertyFixedAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Only normal skills trigger this effect; other skills reach the sibling variant
            // through EventPerformSkillBefore instead.
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args) {
            Process(sender, args);
        }

        public override void Detach(Army target) {
            ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
            base.Detach(target);
        }
    }
}
