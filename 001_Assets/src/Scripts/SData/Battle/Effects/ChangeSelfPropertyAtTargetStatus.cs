/*
 * Gives the releasing army a property change while it performs a skill or normal attack on a
 * target that has a given status, and removes the change after the action. Attach subscribes
 * Execution to the releaser's before events and Rollback to its after events, and Detach removes
 * all four handlers. The status, property and amount come from the ChangePropertyAtTargetStatus
 * base, and _executionArmy records the changed army between the two calls.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;

    /// <summary>
    /// 当目标有特殊状态，己方有对应属性。
    /// </summary>
    public class ChangeSelfPropertyAtTargetStatus : ChangePropertyAtTargetStatus
    {
        /// <summary>
        /// Set by a successful Execution and cleared by Rollback.
        /// </summary>
        private Army _executionArmy;

        /// <summary>
        /// <see cref="ChangeSelfPropertyAtTargetStatus"/>
        /// </summary>
        /// <param name="args">
        /// 类型:变化的属性,变化量,状态
        /// </param>
        public ChangeSelfPropertyAtTargetStatus(List<float> args)
            : base(args)
        {

        }

        public static ChangeSelfPropertyAtTargetStatus CreateObject(List<float> args)
        {
            return new ChangeSelfPropertyAtTargetStatus(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            ReleaserArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            ReleaserArmy.EventPerformNormalSkillAfter += OnEventPerformNormalSkillAfter;
        }

        public override void Detach(Army target)
        {
            // Removes the handlers added in Attach, or only logs when ReleaserArmy is null;
            // base.Detach runs last in both cases.
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                ReleaserArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
                ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
                ReleaserArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyAtTargetStatus detach find releaser is null. ");
            }
            base.Detach(target);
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

        public override void Execution(object sender, Army.SkillEventArgs args)
        {
            // The status check uses the target carried in the event args, with _arg2 as the value
            // handed to the check.
            if (JudgeStatusCondition(args.Target, _arg2))
            {
                _executionArmy = ReleaserArmy;
                // There is no redirect here: in this class the change always goes to the releaser.
                _executionArmy.ChangeProperty(_arg1, _arg0);
            }
        }

        public override void Rollback(object sender, Army.SkillEventArgs args)
        {
            // Only a change recorded by Execution is undone, and the record is cleared so a second
            // after event does nothing.
            if (_executionArmy != null)
            {
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                _executionArmy = null;
            }
        }
    }
}
