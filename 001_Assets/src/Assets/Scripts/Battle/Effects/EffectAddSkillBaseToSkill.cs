/*
 * Adds a skill-base id to the target army's active skill while attached and removes it on detach.
 * Both steps do nothing if the target or its active skill is missing.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 添加ID给所有的ActiveSkill的Effect中
    /// </summary>
    public sealed class AddSkillBaseToSkill : IEffect
    {
        private readonly int _arg0;

        public AddSkillBaseToSkill(List<float> args)
        {
            _arg0 = (int)args[0];
        }

        public static AddSkillBaseToSkill CreateObject(List<float> args)
        {
            return new AddSkillBaseToSkill(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddSkillBaseToSkill.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                      + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            // The early return comes before base.Attach, so a target without an active skill
            // leaves the base class state unset.
            if (target == null || target.GetActiveSkill() == null)
                return;
            base.Attach(releaser, target, skill);
            target.GetActiveSkill().AddSkillBaseToActiveSkill(_arg0);
        }

        public override void Detach(Army target)
        {
            // Under the same condition, Detach returns before base.Detach, mirroring Attach.
            if (target == null || target.GetActiveSkill() == null)
                return;
            target.GetActiveSkill().RemoveSkillBaseFromActiveSkill(_arg0);
            base.Detach(target);
        }
    }
}
