/*
 * Attaches a buff id, read from the first config argument, to the target army's normal skill while
 * the effect is attached, and takes the same id off again on detach. Attach and Detach must
 * therefore be paired on the same target.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;
using System.Collections.Generic;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 添加Buff给普通攻击
    /// </summary>
    public sealed class AddBuffToNormalSkill : IEffect
    {
        private readonly int _arg0;

        public AddBuffToNormalSkill(List<float> args)
        {
            // The float argument is truncated to an int, so a config value of 1001.0 gives buff id
            // 1001.
            _arg0 = (int)args[0];
        }

        public static AddBuffToNormalSkill CreateObject(List<float> args)
        {
            return new AddBuffToNormalSkill(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddBuffToNormalSkill.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                       + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            base.Attach(releaser, target, skill);

            target.GetNormalSkill().AddBuffToNormalSkill(_arg0);
        }

        public override void Detach(Army target)
        {
            target.GetNormalSkill().RemoveBuffFromNormalSkill(_arg0);
            base.Detach(target);
        }
    }
}
