/*
 * Changes a property while the attached army performs a skill or normal attack against a target
 * whose hp meets the configured condition, and reverts it when that action ends. Attach subscribes
 * four handlers to the attached army's before and after events. Before events call Execution,
 * which tests the event's target, and after events call Rollback. Values come from the
 * ChangePropertyAtHpCondition base, and _executionArmy remembers which army was changed so
 * Rollback reverts that same one.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;

    /// <summary>
    /// 当对方生命在特定条件下修改己方一项属性。
    /// </summary>
    public sealed class ChangeSelfPropertyAtTargetHpCondition : ChangePropertyAtHpCondition
    {
        /// <summary>
        /// Null unless an Execution has applied a change that is not yet rolled back.
        /// </summary>
        private Army _executionArmy;

        /// <summary>
        /// <see cref="ChangeSelfPropertyAtTargetHpCondition" />
        /// </summary>
        /// <param name="args">
        /// 类型:循环次数,生效属性,触发点,目标生命比例/兵力大小,判断条件(1大于\2小于)
        /// </param>
        public ChangeSelfPropertyAtTargetHpCondition(List<float> args)
            : base(args)
        {

        }

        public static ChangeSelfPropertyAtTargetHpCondition CreateObject(List<float> args)
        {
            return new ChangeSelfPropertyAtTargetHpCondition(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            TargetArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            TargetArmy.EventPerformNormalSkillAfter += OnEventPerformNormalSkillAfter;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public void OnEventPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformNormalSkillAfter(object sender, Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public override void Detach(Army target)
        {
            // Unsubscribes the four handlers added in Attach, or only logs when TargetArmy is
            // null; base.Detach runs in both cases.
            if (TargetArmy != null)
            {
                TargetArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                TargetArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
                TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
                TargetArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyAtSelfHpCondition detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public override void Execution(object sender, Army.SkillEventArgs args)
        {
            // Unlike the self-hp variant, the condition is tested on args.Target, the army being
            // acted on; a null target skips the change.
            if ((args.Target != null) && JudgeHpCondition(args.Target, _arg2, _arg3, _arg4))
            {
                _executionArmy = ReleaserArmy;

                // Property value 22 redirects the change to the event's target instead of the
                // releaser; every other property changes the releaser.
                if (_arg1 == (GameServer.Proto.Commom.ArmyPropertyType)22)
                {
                    _executionArmy = args.Target;
                }

                _executionArmy.ChangeProperty(_arg1, _arg0);
            }
        }

        public override void Rollback(object sender, Army.SkillEventArgs args)
        {
            if (_executionArmy != null)
            {
                // Reverts on the stored army, so the redirected case above is undone on that same
                // target; Rollback's own args are not read.
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                _executionArmy = null;
            }
        }
    }
}
