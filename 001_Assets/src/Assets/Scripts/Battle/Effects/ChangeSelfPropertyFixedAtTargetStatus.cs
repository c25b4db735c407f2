/*
 * Gives the releasing army a fixed property change for the length of each skill or normal skill it
 * performs, provided the skill's target passes the status test on _arg2 when the skill begins.
 * Before events run Execution and after events run Rollback. _executionArmy is set only when the
 * change was applied and is cleared once the change is undone, so each apply is reversed exactly
 * once.
 */
namespace Assets.Scripts.Battle.Effects
{
    public class ChangeSelfPropertyFixedAtTargetStatus : ChangePropertyFixedAtTargetStatus
    {
        /// <summary>
        /// Army holding the pending change; null when no change is waiting to be undone.
        /// </summary>
        private BattleLogic.Army _executionArmy;

        public ChangeSelfPropertyFixedAtTargetStatus(System.Collections.Generic.List<float> args)
            : base(args)
        {

        }
        public new static ChangeSelfPropertyFixedAtTargetStatus CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSelfPropertyFixedAtTargetStatus(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            ReleaserArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            ReleaserArmy.EventPerformNormalSkillAfter += OnEventPerformNormalSkillAfter;
        }

        public override void Detach(BattleLogic.Army target)
        {
            // When ReleaserArmy is null the handlers cannot be unhooked; the error is logged and
            // base.Detach still runs.
            if (null != ReleaserArmy)
            {
                ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                ReleaserArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
                ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
                ReleaserArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyFixedAtTargetStatus detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public void OnEventPerformSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformSkillAfter(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public void OnEventPerformNormalSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformNormalSkillAfter(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public override void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // The status test reads args.Target for each skill, not the army the effect was
            // attached to, so the result can differ from one skill to the next.
            if (JudgeStatusCondition(args.Target, _arg2))
            {
                // The change always lands on the releaser, whatever the target. For example, _arg0
                // = 20 lifts property _arg1 from 100 to 120, and the log records 120.
                _executionArmy = ReleaserArmy;
                _executionArmy.ChangeProperty(_arg1, _arg0);
                SkillLog.LogError("--->ChangeSelfPropertyFixedAtTargetStatus.Execution.armyId: " + _executionArmy.Id + ", armyName: "+ _executionArmy.Cfg.Name + ",Property: " + _arg1 + ",addValue: " + _arg0 + ",PropertyValue: " + _executionArmy.getValue(_arg1));
            }
        }

        public override void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            if (null != _executionArmy)
            {
                // Takes the same 20 back off (120 to 100), then clears the field so a later after
                // event with no matching apply does nothing.
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                SkillLog.LogError("--->ChangeSelfPropertyFixedAtTargetStatus.Rollback.armyId: " + _executionArmy.Id + ", armyName: " + _executionArmy.Cfg.Name + ",Property: " + _arg1 + ",addValue: " + _arg0 + ",PropertyValue: " + _executionArmy.getValue(_arg1));
                _executionArmy = null;
            }
        }
    }

}
