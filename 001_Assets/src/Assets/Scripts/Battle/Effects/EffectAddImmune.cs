/*
 * Grants the target army an immunity of the type given by the first argument for as long as the
 * effect is attached, and logs the attach and detach times for tracing.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using Assets.Scripts.Battle;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 添加免疫状态效果
    /// </summary>
    public sealed class AddImmune : IEffect
    {
        private readonly ImmuneType _mImmuneType;

        public AddImmune(List<float> args)
        {
            // The float argument is cast to int and then to the ImmuneType enum, so 2.0 selects
            // the enum member whose value is 2.
            _mImmuneType = (ImmuneType) (int) args[0];
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            target.AddImmuneState(_mImmuneType);
            SkillLog.LogError("--->AddImmune.Attach.ReleaserId: " + releaser.Id + ", ReleaseName: " +
                              releaser.Cfg.Name + "TargetId: " + target.Id + ", TargetName: " + target.Cfg.Name
                              + ",ImmuneType: " + _mImmuneType+",AttachTime:"+Time.time);
        }

        public static AddImmune CreateObject(List<float> args)
        {
            return new AddImmune(args);
        }

        public override void Detach(Army target)
        {
            SkillLog.LogError("--->AddImmune.Detach.ReleaserId: " + ReleaserArmy.Id + ", ReleaseName: " +
                              ReleaserArmy.Cfg.Name + "TargetId: " + target.Id + ", TargetName: " + target.Cfg.Name
                              + ",ImmuneType: " + _mImmuneType + ",DetachTime:" + Time.time);
            // Removal uses the same immunity type as Attach, so each attach must be matched by one
            // detach on the same target.
            target.DelImmuneState(_mImmuneType);
            base.Detach(target);
        }
    }
}
