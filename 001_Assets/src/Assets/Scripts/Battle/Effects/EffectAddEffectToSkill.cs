/*
 * Attaches an extra skill-base id, taken from the first argument, to the target army's active
 * skill, and removes it on detach if the target still has an active skill.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 主动技能加效果
    /// </summary>
    public sealed class AddEffectToSkill : IEffect
    {
        private readonly int _arg0;

        public AddEffectToSkill(List<float> args)
        {
            // The float is truncated, so 2003.0 gives id 2003.
            _arg0 = (int)args[0];
        }

        public static AddEffectToSkill CreateObject(List<float> args)
        {
            return new AddEffectToSkill(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddEffectToSkill.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                       + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            if (target == null || target.GetActiveSkill() == null)
                return;
            target.GetActiveSkill().AddSkillBaseToActiveSkill(_arg0);
        }

        public override void Detach(Army target)
        {
            // base.Detach below runs even when the target or its active skill is missing, so the
            // base cleanup is never skipped.
            if (target != null && target.GetActiveSkill() != null)
                target.GetActiveSkill().RemoveSkillBaseFromActiveSkill(_arg0);

            base.Detach(target);
        }
    }
}
