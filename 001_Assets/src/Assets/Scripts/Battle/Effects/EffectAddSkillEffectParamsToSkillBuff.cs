/*
 * Builds one SkillEffectParams record from the config arguments. It attaches the record to the
 * target army's active skill as extra buff effect parameters and removes it again on detach.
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
    public sealed class AddSkillEffectParamsToSkillBuff : IEffect
    {
        private SkillEffectParams _skillEffectParams;

        public AddSkillEffectParamsToSkillBuff(List<float> args)
        {
            // args[0] is truncated to the id and the rest are appended in order, so with a single
            // argument nothing is appended to Args.
            _skillEffectParams = new SkillEffectParams();
            _skillEffectParams.Id = (int)args[0];
            for (int i = 1; i < args.Count; i++ )
            {
                _skillEffectParams.Args.Add(args[i]);
            }

        }

        public static AddSkillEffectParamsToSkillBuff CreateObject(List<float> args)
        {
            return new AddSkillEffectParamsToSkillBuff(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddSkillBaseToSkillBuff.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                      + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            // If the target or its active skill is missing, both Attach and Detach return before
            // touching the base class.
            if (target == null || target.GetActiveSkill() == null)
                return;
            base.Attach(releaser, target, skill);
            // The buff-parameter list receives the same record instance that Detach later passes
            // to RemoveSkillBuffEffectParams.
            target.GetActiveSkill().AddSkillBuffEffectParams(_skillEffectParams);
        }

        public override void Detach(Army target)
        {
            if (target == null || target.GetActiveSkill() == null)
                return;
            target.GetActiveSkill().RemoveSkillBuffEffectParams(_skillEffectParams);
            base.Detach(target);
        }
    }
}
