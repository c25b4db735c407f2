/*
 * Reflects part of the damage the target takes back onto the army that dealt it. Attach subscribes
 * to the target's last HP-change events for skill hits and normal hits, and both handlers run the
 * same steps. On a negative change, a fraction _arg1 is passed to the hit's releaser through
 * ChangeHpAndShowHp and, with its sign flipped, through DamageOrRecoverDirect. HpChange is then
 * refreshed from the target's GetHpChange.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class DamageRebound : IEffect
    {
        /// <summary>
        /// Rebound fraction, taken from args[0].
        /// </summary>
        private readonly float _arg1;

        public DamageRebound(List<float> args)
        {
            _arg1 = args[0];
        }

        public static DamageRebound CreateObject(List<float> args)
        {
            return new DamageRebound(args);
        }

        public void OnSkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            if (args.HpChange < 0)
            {
                // With HpChange -100 and _arg1 0.2, reboundChange is -20 for ChangeHpAndShowHp,
                // and 20 goes to DamageOrRecoverDirect.
                var reboundChange = (int)(args.HpChange * _arg1);
                args.Releaser.ChangeHpAndShowHp(args.Target, args.Skill, false, reboundChange);
                reboundChange = -reboundChange;
                args.Target.DamageOrRecoverDirect(args.Releaser, reboundChange, args.Target, args.Skill);

                // HpChange becomes whatever the target reports after the rebound calls, not the
                // original amount.
                args.HpChange = args.Target.GetHpChange();
            }
        }

        public void OnNormalLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            if (args.HpChange < 0)
            {
                var reboundChange = (int)(args.HpChange * _arg1);
                args.Releaser.ChangeHpAndShowHp(args.Target, args.Skill, false, reboundChange);
                reboundChange = -reboundChange;
                args.Target.DamageOrRecoverDirect(args.Releaser, reboundChange, args.Target, args.Skill);
                
                args.HpChange = args.Target.GetHpChange();
            }
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            TargetArmy.SkillEventLastChangeHp += OnSkillLastChangeHp;
            TargetArmy.NormalSkillEventLastChangeHp += OnNormalLastChangeHp;
        }

        public override void Detach(Army target)
        {
            // When TargetArmy is null, only an error is logged; base.Detach still runs.
            if (TargetArmy != null)
            {
                TargetArmy.SkillEventLastChangeHp -= OnSkillLastChangeHp; 
                TargetArmy.NormalSkillEventLastChangeHp -= OnNormalLastChangeHp;
            }
            else
            {
                SkillLog.LogError("DamageRebound detach error.");
            }
            base.Detach(target);
        }
    }
}
