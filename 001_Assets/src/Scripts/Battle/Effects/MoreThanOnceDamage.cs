/*
 * Makes the damage of a skill land as several equal hits. Attach hooks the attached army's
 * skill-before and skill-after events. Before a skill, the handler subscribes SkillLastChangeHp on
 * that skill's target. When the target's final hp change arrives, SkillLastChangeHp rescales it
 * and splits it into _arg0 parts, then unhooks itself. The after handler removes the hook too,
 * which matters when no hp change came.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MoreThanOnceDamage : IEffect
    {
        private readonly int _arg0;
        private readonly float _arg1;

        public MoreThanOnceDamage(List<float> args)
        {
            _arg0 = (int)args[0];
            _arg1 = args[1];
        }

        public static MoreThanOnceDamage CreateObject(List<float> args)
        {
            return new MoreThanOnceDamage(args);
        }

        public void SkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            // Example: HpChange = -101, _arg1 = 0.5, _arg0 = 3 gives lastHp = -50.5 and HpChange =
            // (int)-151.5 = -151. SplitResult gets -50 three times, which sums to -150 because
            // each part is truncated on its own.
            var lastHp = _arg1 * args.HpChange;
            args.HpChange = (int)(_arg0 * lastHp);
            for (int i = 0; i < _arg0; i++)
            {
                args.SplitResult.Add((int)lastHp);
            }

            // Unhooked at once, so one skill is rescaled only once.
            args.Target.SkillEventLastChangeHp -= SkillLastChangeHp;
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            target.EventPerformSkillBefore += PerformSkillBefore;
            target.EventPerformSkillAfter += PerformSkillAfter;
        }

        private void PerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // Hooked on the skill's target for just this skill.
            args.Target.SkillEventLastChangeHp += SkillLastChangeHp;
        }

        private void PerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            // Removing a handler that is not subscribed does nothing, so this is harmless after
            // SkillLastChangeHp has already unhooked itself.
            args.Target.SkillEventLastChangeHp -= SkillLastChangeHp;
        }

        public override void Detach(Army target)
        {
            target.EventPerformSkillBefore -= PerformSkillBefore;
            target.EventPerformSkillAfter -= PerformSkillAfter;
            base.Detach(target);
        }
    }
}
