/*
 * Adds a buff id from the config arguments to the target army's active skill while attached and
 * removes it on detach; armies without an active skill are skipped in both directions.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 主动技加Buff Id
    /// </summary>
    public sealed class AddBuffToSkill : IEffect
    {
        private readonly int _arg0;

        public AddBuffToSkill(List<float> args)
        {
            _arg0 = (int)args[0];
        }

        public static AddBuffToSkill CreateObject(List<float> args)
        {
            return new AddBuffToSkill(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->AddBuffToSkill.attach.  , releaserId: " + releaser.Id + " , releaserName: " + releaser.Cfg.Name
                        + " , targetId: " + target.Id + " , targetName: " + target.Cfg.Name);
            // This return comes before base.Attach, so for a target with no active skill nothing
            // is recorded by the base class and no buff is added.
            if (target == null || target.GetActiveSkill() == null)
                return;
            base.Attach(releaser, target, skill);

            target.GetActiveSkill().AddBuffToActiveSkill(_arg0);
        }

        public override void Detach(Army target)
        {
            if (target == null || target.GetActiveSkill() == null)
                return;
            target.GetActiveSkill().RemoveBuffFromActiveSkill(_arg0);
            base.Detach(target);
        }
    }
}
