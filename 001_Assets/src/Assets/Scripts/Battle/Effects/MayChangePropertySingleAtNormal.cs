/*
 * Two normal-attack effects that hook a before event and an after event on the releaser army. The
 * before handler runs the inherited Process. The after handler pushes the negated _arg2 onto
 * property _arg3 of each living army still in the inherited _targets list.
 * MayChangePropertySingleAtNormalAttackByTargetStatus reacts when the releaser makes a normal
 * attack, and MayChangePropertySingleBeNormalAttack reacts when the releaser is the one receiving
 * it. Detach takes the same handlers off ReleaserArmy before the base detaches.
 */
using System.Collections.Generic;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertySingleAtNormalAttackByTargetStatus : MayChangePropertySingleAtActionByTargetStatus
    {
        public MayChangePropertySingleAtNormalAttackByTargetStatus(List<float> args)
            : base(args)
        {
        }

        public static MayChangePropertySingleAtNormalAttackByTargetStatus CreateObject(List<float> args)
        {
            return new MayChangePropertySingleAtNormalAttackByTargetStatus(args);
        }

        /// <summary>
        /// base.Attach is called first; both handlers are then added to whatever ReleaserArmy holds
        /// after it returns.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            ReleaserArmy.EventPerformNormalSkillAfter += OnEventPerformNormalSkillAfter;
        }

        public void OnEventPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                "--->MayChangePropertySingleAtNormalAttackByTargetStatus.OnEventPerformSkillBefore.  "
                + ",releaserId: " + args.Releaser.Id
                + " ,releaserName: " + args.Releaser.Cfg.Name
                + " ,targetId: " + args.Target.Id
                + " ,targetName: " + args.Target.Cfg.Name);

            // The inherited Process does the work at the start of the attack; the after handler
            // below applies the negated value once the attack is done.
            Process(sender, args);
        }

        /// <summary>
        /// Runs after the releaser's normal attack. Dead armies are skipped, and a null _targets
        /// list changes nothing. With _arg2 = 5, each living target gets ChangeProperty(_arg3, -5).
        /// </summary>
        public void OnEventPerformNormalSkillAfter(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                "--->MayChangePropertySingleAtNormalAttackByTargetStatus.OnEventPerformSkillAfter.  "
                + ",releaserId: " + args.Releaser.Id
                + " ,releaserName: " + args.Releaser.Cfg.Name
                + " ,targetId: " + args.Target.Id
                + " ,targetName: " + args.Target.Cfg.Name);

            if (_targets != null)
            {
                foreach (Army target in _targets)
                {
                    if (target.IsDead())
                        continue;

                    target.ChangeProperty(_arg3, -_arg2);
                }
            }
        }

        /// <summary>
        /// ReleaserArmy must still be the army used in Attach, or these removals miss the
        /// subscribed handlers; they run before base.Detach.
        /// </summary>
        public override void Detach(Army target)
        {
            ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            ReleaserArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            base.Detach(target);
        }
    }

    public sealed class MayChangePropertySingleBeNormalAttack : MayChangePropertySingleAtAction
    {
        public MayChangePropertySingleBeNormalAttack(List<float> args)
            : base(args)
        {
        }

        public static MayChangePropertySingleBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertySingleBeNormalAttack(args);
        }

        /// <summary>
        /// Subscribes to the releaser's "being normal-attacked" events, so here the releaser army
        /// is the side being attacked, unlike the class above.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;
            ReleaserArmy.EventBePerformNormalSkillAfter += OnEventBePerformSkillAfter;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                "--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBePerformSkillBefore.  "
                + ",releaserId: " + args.Releaser.Id
                + " ,releaserName: " + args.Releaser.Cfg.Name
                + " ,targetId: " + args.Target.Id
                + " ,targetName: " + args.Target.Cfg.Name);

            // Same inherited Process as the attacking variant, triggered instead when the releaser
            // is about to be hit.
            Process(sender, args);
        }

        /// <summary>
        /// Same cleanup as the attacking variant: each living army in _targets gets property _arg3
        /// changed by -_arg2, and dead ones are skipped.
        /// </summary>
        public void OnEventBePerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                "--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBePerformSkillAfter.  "
                + ",releaserId: " + args.Releaser.Id
                + " ,releaserName: " + args.Releaser.Cfg.Name
                + " ,targetId: " + args.Target.Id
                + " ,targetName: " + args.Target.Cfg.Name);

            if (_targets != null)
            {
                foreach (Army target in _targets)
                {
                    if (target.IsDead())
                        continue;

                    target.ChangeProperty(_arg3, -_arg2);
                }
            }
        }
        /// <summary>
        /// Mirrors Attach: both handlers come off ReleaserArmy before the base detaches.
        /// </summary>
        public override void Detach(Army target)
        {
            ReleaserArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            ReleaserArmy.EventBePerformNormalSkillAfter -= OnEventBePerformSkillAfter;
            base.Detach(target);
        }
    }
}
