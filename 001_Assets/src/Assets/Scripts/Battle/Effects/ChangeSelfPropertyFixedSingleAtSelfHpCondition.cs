/*
 * Keeps a fixed change to one of the releaser's properties in place for as long as the releaser's
 * HP condition holds, rather than per skill. The condition is checked when the effect attaches and
 * again before each skill and normal skill the releaser performs. Each check adds the change if
 * the condition has become true and removes it if it has become false. _mIsChanged records whether
 * the change is applied, so it is added at most once, and Detach removes it if it is still
 * present.
 */
namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSelfPropertyFixedSingleAtSelfHpCondition : ChangePropertyFixedAtHpCondition
    {
        /// <summary>
        /// True while _arg0 is currently added to the releaser's property _arg1.
        /// </summary>
        private bool _mIsChanged;

        public ChangeSelfPropertyFixedSingleAtSelfHpCondition(System.Collections.Generic.List<float> args)
            : base(args)
        {
            _mIsChanged = false;
        }

        public new static ChangeSelfPropertyFixedSingleAtSelfHpCondition CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSelfPropertyFixedSingleAtSelfHpCondition(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            // The first check runs at attach time, so the change can apply before any skill is
            // performed.
            if (JudgeHpCondition(ReleaserArmy, _arg2, _arg3, _arg4))
            {
                if (_mIsChanged)
                {
                    return;
                }
                ReleaserArmy.ChangeProperty(_arg1, _arg0);
                _mIsChanged = true;
            }
        }

        public override void Detach(BattleLogic.Army target)
        {
            // Undo a change still in place before unhooking, so the army's property returns to its
            // value before the apply.
            if (_mIsChanged && null != ReleaserArmy)
            {
                ReleaserArmy.ChangeProperty(_arg1, -_arg0);
            }
            _mIsChanged = false;
            if (null != ReleaserArmy)
            {
                ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyFixedSingleAtSelfHpCondition detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public void OnEventPerformSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformNormalSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public override void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // Worked case with _arg0 = 10: condition true and flag false adds 10 and sets the
            // flag; true again with the flag set changes nothing; later false removes the 10 and
            // clears the flag.
            if (JudgeHpCondition(ReleaserArmy, _arg2, _arg3, _arg4))
            {
                if (_mIsChanged)
                {
                    return;
                }
                ReleaserArmy.ChangeProperty(_arg1, _arg0);
                _mIsChanged = true;
            }
            else
            {
                if (!_mIsChanged)
                {
                    return;
                }
                ReleaserArmy.ChangeProperty(_arg1, -_arg0);
                _mIsChanged = false;
            }
        }

        /// <summary>
        /// Removal is handled by Execution and Detach, and no after event is hooked, so this
        /// override does nothing.
        /// </summary>
        public override void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
        }
    }
}
