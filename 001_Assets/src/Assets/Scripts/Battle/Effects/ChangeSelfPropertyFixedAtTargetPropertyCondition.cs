/*
 * Applies a fixed property change while the releaser performs a normal or active skill, but only
 * when that skill's target passes a property test whose threshold is scaled from the releaser's
 * own stats. Start events for both skill kinds run Execution and end events run Rollback.
 * Execution picks the army to change, either the releaser or the target, and stores it in
 * _executionArmy, so Rollback reverses the change on that same army even if the end event names a
 * different target.
 */
using System;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSelfPropertyFixedAtTargetPropertyCondition : ChangePropertyAtPropertyCondition
    {
        /// <summary>
        /// Army the pending change was applied to; null when the last start event applied nothing.
        /// </summary>
        private BattleLogic.Army _executionArmy;

        public ChangeSelfPropertyFixedAtTargetPropertyCondition(System.Collections.Generic.List<float> args)
            : base(args)
        {

        }

        public new static ChangeSelfPropertyFixedAtTargetPropertyCondition CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSelfPropertyFixedAtTargetPropertyCondition(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventNormalSkillStart += OnEventNormalSkillStart;
            ReleaserArmy.EventNormalSkillEnd += OnEventNormalSkillEnd;
            ReleaserArmy.EventActiveSkillStart += OnEventActiveSkillStart;
            ReleaserArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }

        public void OnEventNormalSkillStart(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventNormalSkillEnd(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }


        public void OnEventActiveSkillStart(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventActiveSkillEnd(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public override void Detach(BattleLogic.Army target)
        {
            if (null != ReleaserArmy)
            {
                ReleaserArmy.EventNormalSkillStart -= OnEventNormalSkillStart;
                ReleaserArmy.EventNormalSkillEnd -= OnEventNormalSkillEnd;
                ReleaserArmy.EventActiveSkillStart -= OnEventActiveSkillStart;
                ReleaserArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyFixedAtTargetPropertyCondition detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public override void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // The threshold is the releaser's _arg2 value times _arg3, truncated to int. For
            // example, 999 × 0.5 = 499.5 becomes 499.
            int value = (int) (ReleaserArmy.getValue(_arg2)*_arg3);
            // With no target, the test is skipped and nothing is applied. Otherwise the target's
            // property, tested with _arg5, _arg6 and _arg4, is compared against that threshold.
            if (null != args.Target
                && JudgePropertyValueCondition(args.Target, _arg5, _arg6, _arg4, value))
            {
                // The releaser is the default; only the ArmyPropertyTypeRelease case redirects the
                // change.
                _executionArmy = ReleaserArmy;
                //如果改的是目标单位的属性值，那么_executionArmy要指向具体要改的目标
                if (_arg1==(GameServer.Proto.Commom.ArmyPropertyType.ArmyPropertyTypeRelease))
                {
                    _executionArmy = args.Target;
                }
                // _arg0 is added to property _arg1 of the chosen army, and the log line that
                // follows reads back the new value.
                _executionArmy.ChangeProperty(_arg1, _arg0);
                SkillLog.LogError("--->ChangeSelfPropertyFixedAtTargetPropertyCondition.Execution.  ,releaserId: " + args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name + " ,targetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name + ",Type: " + _arg1 + ",ChangeProperty: " + _arg0+",Value: "+ _executionArmy.getValue(_arg1));
            }
        }

        public override void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            if(null!=_executionArmy)
            {
                // Subtracts the same _arg0 from the army stored by Execution, then clears the
                // field so the change is undone only once.
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                SkillLog.LogError("--->ChangeSelfPropertyFixedAtTargetPropertyCondition.Rollback.  ,releaserId: " + args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name + " ,targetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name + ",Type: " + _arg1 + ",ChangeProperty: " + _arg0 + ",Value: " + _executionArmy.getValue(_arg1));
                _executionArmy = null;
            }
        }
    }

}
