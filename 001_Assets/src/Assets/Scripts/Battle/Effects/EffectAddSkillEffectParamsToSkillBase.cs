/*
 * Builds one SkillEffectParams record from the config arguments. On attach it hands that record to
 * the target army's active skill as an extra skill-base effect, and on detach it withdraws the
 * same record.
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
    public sealed class AddSkillEffectParamsToSkillBase : IEffect
    {
        private SkillEffectParams _skillEffectParams;

        public AddSkillEffectParamsToSkillBase(List<float> args)
        {
            // The first argument becomes the id and every later argument is copied in order into
            // Args; for [5001, 0.2, 3], that gives Id 5001 and Args [0.2, 3].
            _skillEffectParams = new SkillEffectParams();
            _skillEffectParams.Id = (int) args[0];
            for (int i = 1; i < args.Count; i++)
            {
                _skillEffectParams.Args.Add(args[i]);
            }

        }

        public static AddSkillEffectParamsToSkillBase CreateObject(List<float> args)
        {
            return new AddSkillEffectParamsToSkillBase(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddSkillBaseToSkillBase.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                      + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            if (target == null || target.GetActiveSkill() == null)
                return;
            base.Attach(releaser, target, skill);
            target.GetActiveSkill().AddSkillBaseEffectParams(_skillEffectParams);
        }

        public override void Detach(Army target)
        {
            if (target == null || target.GetActiveSkill() == null)
                return;
            // The stored record instance is reused, so Attach and Detach pass the very same
            // object.
            target.GetActiveSkill().RemoveSkillBaseEffectParams(_skillEffectParams);
           base.Detach(target);
        }
    }
}
