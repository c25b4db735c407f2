/*
 * While attached, listens to the releaser army's mid-skill event and, on each firing, rolls a
 * chance and applies a configured buff to the effect's target army. The chance is kept as a
 * whole-number percentage, and the buff config is looked up again at every event.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 主动技能攻击时，添加Buff给目标
    /// </summary>
    public sealed class AddBuffToTargetAtActiveSkillAttack : IEffect
    {
        public AddBuffToTargetAtActiveSkillAttack(List<float> args)
        {
            // The chance arrives as a fraction and is scaled to a percentage, so 0.35 becomes 35.
            _arg0 = (int)(args[0] * 100);
            _arg1 = (int)args[1];
        }

        public static AddBuffToTargetAtActiveSkillAttack CreateObject(List<float> args)
        {
            return new AddBuffToTargetAtActiveSkillAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribing after base.Attach relies on ReleaserArmy having been set by the base
            // class; Detach removes the handler before calling base.Detach for the same reason.
            ReleaserArmy.EventPerformSkillMiddle += new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventPerformSkillMiddle -= new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
            base.Detach(target);
        }

        /// <summary>
        /// 技能释放中途被调用。
        /// </summary>
        private void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // With _arg0 = 35, the buff is applied only when the roll is below 35.
            if (_arg0 <= Battle.Rand100() || TargetArmy == null)
            {
                return;
            }
            else
            {
                var cfg = SkillBuffCfg.Get(_arg1);
                if (cfg == null)
                {
                    GameDebug.LogError("--->AddBuffToTargetAtActiveSkillAttack.OnEventPerformSkillMiddle.ERROR! cfg == null,cfgId: " + _arg1);
                }
                TargetArmy.AddStatus(ReleaserArmy, cfg);
            }
        }

        private readonly int _arg0;

        private readonly int _arg1;
    }
}
