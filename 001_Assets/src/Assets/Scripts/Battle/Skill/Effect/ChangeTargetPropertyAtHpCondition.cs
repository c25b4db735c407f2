/*
 * Two effects that change a property of the attacked army when an HP condition holds, and undo
 * that change on Rollback. They differ only in whose HP is judged: the releaser's in the first
 * class, the event target's in the second. Each remembers the army it changed, so that Rollback
 * applies the negated amount to that same army and then forgets it.
 */
using UnityEngine;
using System.Runtime.Remoting;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeTargetPropertyAtSelfHpCondition : ChangePropertyAtHpCondition
    {
        /// <summary>
        /// The army changed by the last Execution; null means there is nothing to roll back.
        /// </summary>
        private Army _executionArmy;

        public ChangeTargetPropertyAtSelfHpCondition(List<float> args)
            : base(args)
        {

        }

        public static ChangeTargetPropertyAtSelfHpCondition CreateObject(List<float> args)
        {
            return new ChangeTargetPropertyAtSelfHpCondition(args);
        }

        public override void Execution(object sender, Army.SkillEventArgs args)
        {
            // HP is judged on ReleaserArmy with _arg2 to _arg4, while the property change lands on
            // the event target.
            if (args.Target != null && JudgeHpCondition(ReleaserArmy, _arg2, _arg3, _arg4))
            {
                // A second Execution before Rollback replaces this reference, so Rollback reverses
                // only the latest army.
                _executionArmy = args.Target;
                _executionArmy.ChangeProperty(_arg1, _arg0);
            }
        }

        public override void Rollback(object sender, Army.SkillEventArgs args)
        {
            if (_executionArmy != null)
            {
                // Negating _arg0 restores the property by the same amount: a change of +10 is
                // followed by -10.
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                _executionArmy = null;
            }
        }
    }

    public sealed class ChangeTargetPropertyAtTargetHpCondition : ChangePropertyAtHpCondition
    {
        private Army _executionArmy;

        public ChangeTargetPropertyAtTargetHpCondition(List<float> args)
            : base(args)
        {

        }

        public static ChangeTargetPropertyAtTargetHpCondition CreateObject(List<float> args)
        {
            return new ChangeTargetPropertyAtTargetHpCondition(args);
        }

        public override void Execution(object sender, Army.SkillEventArgs args)
        {
            // Same as the self variant, except that the target's own HP is tested.
            if (args.Target != null && JudgeHpCondition(args.Target, _arg2, _arg3, _arg4))
            {
                _executionArmy = args.Target;
                _executionArmy.ChangeProperty(_arg1, _arg0);
            }
        }

        public override void Rollback(object sender, Army.SkillEventArgs args)
        {
            if (_executionArmy != null)
            {
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                _executionArmy = null;
            }
        }
    }
}
