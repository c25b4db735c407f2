/*
 * Deals normal-attack damage to the target each time the releaser reaches the middle of a normal
 * skill, for as long as the effect is attached. No arguments are used. Attach and Detach hook and
 * unhook the releaser's EventPerformNormalSkillMiddle, and both skip this step when ReleaserArmy
 * is null.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class NormalAttack : IEffect
    {
        public NormalAttack()
        {
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            // With no releaser there is no event to hook, and the effect does nothing.
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventPerformNormalSkillMiddle += OnEventPerformNormalSkillMiddle;
            }
        }

        private void OnEventPerformNormalSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            if (args.Target != null)
            {
                // Damage is based on the event's releaser and target, not on the army passed to
                // Attach.
                var harm = DamageCalcUtils.CalcNormalAttackDamage(args.Releaser, args.Target);
                // Uses ChangeHp rather than ChangeHpAndShowHp.
                args.Target.ChangeHp(harm);
            }
            else
            {
                // With no target, no damage is dealt and only a log entry is written.
                GameDebug.LogError("--->NormalAttack.OnEventPerformNormalSkillMiddle ERROR! TargetArmy != null, releaserId: " + args.Releaser.Id
                + ",releaserName: " + args.Releaser.Name);
            }
            
        }

        public static NormalAttack CreateObject(List<float> args)
        {
            return new NormalAttack();
        }

        public override void Detach(Army target)
        {
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventPerformNormalSkillMiddle -= OnEventPerformNormalSkillMiddle;
            }
            base.Detach(target);
        }
    }
}
