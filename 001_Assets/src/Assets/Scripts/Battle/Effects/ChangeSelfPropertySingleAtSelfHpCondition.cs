/*
 * Keeps a change to one property of TargetArmy, the army the effect is attached to, for as long as
 * that army's HP condition holds. The condition is rechecked at attach time and before each skill
 * and normal skill TargetArmy performs. Execution adds _arg0 to property _arg1 when the condition
 * becomes true and takes it back when it becomes false, with _mIsChanged preventing a double add
 * or double removal. Detach removes any change still applied, unhooks both handlers and then calls
 * base.Detach.
 */
namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSelfPropertySingleAtSelfHpCondition : ChangePropertyAtHpCondition
    {
        /// <summary>
        /// True while _arg0 is currently added to TargetArmy's property _arg1.
        /// </summary>
        private bool _mIsChanged;

        public ChangeSelfPropertySingleAtSelfHpCondition(System.Collections.Generic.List<float> args)
            : base(args)
        {
            _mIsChanged = false;
        }

        public new static ChangeSelfPropertySingleAtSelfHpCondition CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSelfPropertySingleAtSelfHpCondition(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // The events come from TargetArmy, so only that army's own skills trigger a recheck.
            TargetArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            if (JudgeHpCondition(TargetArmy, _arg2, _arg3, _arg4))
            {
                if (_mIsChanged)
                {
                    return;
                }
                TargetArmy.ChangeProperty(_arg1, _arg0);
                _mIsChanged = true;
            }
        }

        public override void Detach(BattleLogic.Army target)
        {
            // Reverse a change still in place before the flag is cleared; with the flag false
            // there is nothing to undo.
            if (_mIsChanged && null != TargetArmy)
            {
                TargetArmy.ChangeProperty(_arg1, -_arg0);
            }
            _mIsChanged = false;
            if (null != TargetArmy)
            {
                TargetArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
                TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertySingleAtSelfHpCondition detach find releaser is null. ");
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
            // Four cases: condition true with no change applied adds; true with the change applied
            // does nothing; false with the change applied subtracts; false with no change applied
            // does nothing.
            if (JudgeHpCondition(TargetArmy, _arg2, _arg3, _arg4))
            {
                if (_mIsChanged)
                {
                    return;
                }
                TargetArmy.ChangeProperty(_arg1, _arg0);
                _mIsChanged = true;
            }
            else
            {
                if (!_mIsChanged)
                {
                    return;
                }
                TargetArmy.ChangeProperty(_arg1, -_arg0);
                _mIsChanged = false;
            }
        }

        /// <summary>
        /// The change is removed in Execution and Detach, and no after event is hooked, so nothing
        /// happens here.
        /// </summary>
        public override void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
        }
    }
}
