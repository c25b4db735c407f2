/*
 * Adds a skill-base id from the first argument to the target army's normal skill on attach, and
 * removes the same id on detach.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 添加ID给所有的NormalSkill的Effect中
    /// </summary>
    public sealed class AddSkillBaseToNormalSkill : IEffect
    {
        private readonly int _arg0;

        public AddSkillBaseToNormalSkill(List<float> args)
        {
            // The float argument is truncated to an int id.
            _arg0 = (int)args[0];
        }

        public static AddSkillBaseToNormalSkill CreateObject(List<float> args)
        {
            return new AddSkillBaseToNormalSkill(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddSkillBaseToNormalSkill.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                       + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);

            // The target and its normal skill must be non-null here, because no check guards this
            // call.
            target.GetNormalSkill().AddSkillBaseToNormalSkill(_arg0);
        }

        public override void Detach(Army target)
        {
            target.GetNormalSkill().RemoveSkillBaseFromNormalSkill(_arg0);
        }
    }
}
