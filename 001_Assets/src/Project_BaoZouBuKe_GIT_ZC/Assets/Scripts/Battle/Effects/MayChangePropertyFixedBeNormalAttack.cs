/*
 * Variant of the capped, time-limited fixed change that runs Process just before a normal skill is
 * performed on the releaser army. It also logs both armies in each such event.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedBeNormalAttack : MayChangePropertyFixedAtAction {
        public MayChangePropertyFixedBeNormalAttack(List<float> args) : base(args) {
        }

        public static MayChangePropertyFixedBeNormalAttack CreateObject(List<float> args) {
            return new MayChangePropertyFixedBeNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Unlike the plain variant, Detach here does not check ReleaserArmy for null before
            // unsubscribing.
            ReleaserArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args) {
            // Reads Id and Cfg.Name from both args.Releaser and args.Target before Process runs,
            // so both must be set on every event raised here.
            SkillLog.LogError("--->MayChangePropertyBeNormalAttack.OnEventBePerformSkillBefore.  ,releaserId: " +
                          args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name
                          + " ,targetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name);
            Process(sender, args);
        }

        public override void Detach(Army target) {
            ReleaserArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            base.Detach(target);
        }
    }
}
