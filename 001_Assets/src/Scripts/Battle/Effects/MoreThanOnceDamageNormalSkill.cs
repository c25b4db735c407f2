/*
 * Splits the final hp change of a normal skill into _arg0 equal hits, each _arg1 times the
 * original. Attach hooks the attached army's normal-skill before and after events. The before
 * handler adds NormalSkillLastChangeHp to the skill target's NormalSkillEventLastChangeHp. That
 * handler rewrites HpChange, fills SplitResult and unhooks itself. The after handler unhooks as
 * well, for a skill where no hp change was raised.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MoreThanOnceDamageNormalSkill : IEffect
    {
        private readonly int _arg0;
        private readonly float _arg1;

        public MoreThanOnceDamageNormalSkill(List<float> args)
        {
            // _arg0 is the number of hits and _arg1 the scale for each hit.
            _arg0 = (int)args[0];
            _arg1 = args[1];
        }

        public static MoreThanOnceDamageNormalSkill CreateObject(List<float> args)
        {
            return new MoreThanOnceDamageNormalSkill(args);
        }

        public void NormalSkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            // Example: HpChange = -80, _arg1 = 0.25, _arg0 = 4 gives lastHp = -20, so HpChange
            // becomes -80 and SplitResult holds -20 four times.
            var lastHp = _arg1 * args.HpChange;
            args.HpChange = (int)(_arg0 * lastHp);
            for (int i = 0; i < _arg0; i++)
            {
                args.SplitResult.Add((int) lastHp);
            }

            // Self-removal keeps a single normal skill from being rescaled twice.
            args.Target.NormalSkillEventLastChangeHp -= NormalSkillLastChangeHp;
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            target.EventPerformNormalSkillBefore += PerformNormalSkillBefore;
            target.EventPerformNormalSkillAfter += PerformNormalSkillAfter;
        }

        private void PerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // Subscribed per skill, on the army the skill is aimed at.
            args.Target.NormalSkillEventLastChangeHp += NormalSkillLastChangeHp;
        }

        private void PerformNormalSkillAfter(object sender, Army.SkillEventArgs args)
        {
            // Cleanup for the case where NormalSkillLastChangeHp never ran, and a no-op if it did.
            args.Target.NormalSkillEventLastChangeHp -= NormalSkillLastChangeHp;
        }

        public override void Detach(Army target)
        {
            target.EventPerformNormalSkillBefore -= PerformNormalSkillBefore;
            target.EventPerformNormalSkillAfter -= PerformNormalSkillAfter;
            base.Detach(target);
        }
    }
}
