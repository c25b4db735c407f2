/*
 * Raises one property of the releasing army by a fixed amount for the length of each skill or
 * normal skill it performs, when the releaser's HP condition holds as that skill begins. Each
 * before event runs Execution and each after event runs Rollback. _executionArmy links the two:
 * Execution sets it only when it applies the change, and Rollback undoes the change and clears it,
 * so a skill that began with the condition false is not rolled back.
 */
namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSelfPropertyFixedAtSelfHpCondition : ChangePropertyFixedAtHpCondition
    {
        /// <summary>
        /// Army that last received the change; null means nothing is waiting to be undone.
        /// </summary>
        private BattleLogic.Army _executionArmy;

        public ChangeSelfPropertyFixedAtSelfHpCondition(System.Collections.Generic.List<float> args)
            : base(args)
        {

        }

        public new static ChangeSelfPropertyFixedAtSelfHpCondition CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSelfPropertyFixedAtSelfHpCondition(args);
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
            // Unhooking needs ReleaserArmy; when it is null the error is logged and base.Detach
            // still runs.
            if (null != ReleaserArmy)
            {
                ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                ReleaserArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
                ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
                ReleaserArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyFixedAtSelfHpCondition detach find releaser is null. ");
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
            // _arg2, _arg3 and _arg4 are the HP test parameters. On a pass, _arg0 is added to
            // property _arg1: with _arg0 = 50, a value of 200 becomes 250 until the matching after
            // event.
            if (JudgeHpCondition(ReleaserArmy, _arg2, _arg3, _arg4))
            {
                _executionArmy = ReleaserArmy;
                _executionArmy.ChangeProperty(_arg1, _arg0);
            }
        }

        public override void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // Applies the negative of the same amount to the same army, taking 250 back to 200 in
            // the example, then clears the field so a second after event changes nothing.
            if (null != _executionArmy)
            {
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                _executionArmy = null;
            }
        }
    }
}
