/*
 * Changes a property while the releasing army carries out a normal or active skill against a
 * target whose property passes a comparison, and reverts it when the skill ends. Attach hooks
 * Execution to the releaser's start events and Rollback to its end events, and Detach removes
 * them. The threshold is the releaser's own property times a ratio, so it follows the releaser's
 * current value at each start. The base ChangePropertyAtPropertyCondition supplies the _arg
 * values, and _executionArmy ties each Execution to the Rollback that undoes it.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;

    /// <summary>
    /// 当对方属性在特定条件下修改己方一项属性。
    /// </summary>
    public sealed class ChangeSelfPropertyAtTargetPropertyCondition : ChangePropertyAtPropertyCondition
    {
        /// <summary>
        /// Army changed by the pending Execution; null means Rollback has nothing to undo.
        /// </summary>
        private Army _executionArmy;

        /// <summary>
        /// <see cref="ChangeSelfPropertyAtTargetPropertyCondition"/>
        /// </summary>
        /// <param name="args">
        /// 类型:生效属性,攻击类型,触发点,触发属性,目标生命比例/兵力大小,判断条件
        /// </param>
        public ChangeSelfPropertyAtTargetPropertyCondition(List<float> args)
            : base(args)
        {

        }

        public static ChangeSelfPropertyAtTargetPropertyCondition CreateObject(List<float> args)
        {
            return new ChangeSelfPropertyAtTargetPropertyCondition(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Normal and active skills each get a start handler that applies the change and an end
            // handler that reverts it.
            ReleaserArmy.EventNormalSkillStart += OnEventNormalSkillStart;
            ReleaserArmy.EventNormalSkillEnd += OnEventNormalSkillEnd;
            ReleaserArmy.EventActiveSkillStart += OnEventActiveSkillStart;
            ReleaserArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }

        public void OnEventNormalSkillStart(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventNormalSkillEnd(object sender, Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public void OnEventActiveSkillStart(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventActiveSkillEnd(object sender, Army.SkillEventArgs args)
        {
            Rollback(sender, args);
        }

        public override void Detach(Army target)
        {
            // Removes the four handlers added in Attach, or only logs when ReleaserArmy is null;
            // base.Detach runs either way.
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventNormalSkillStart -= OnEventNormalSkillStart;
                ReleaserArmy.EventNormalSkillEnd -= OnEventNormalSkillEnd;
                ReleaserArmy.EventActiveSkillStart -= OnEventActiveSkillStart;
                ReleaserArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyAtTargetPropertyCondition detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public override void Execution(object sender, Army.SkillEventArgs args)
        {
            // The cast truncates toward zero: a releaser value of 250 with _arg3 of 0.3 gives 75,
            // and with 0.5 gives 125.
            int targetValue = (int)(ReleaserArmy.getValue(_arg2)* _arg3);
            // The comparison is made on args.Target against the computed threshold; a null target
            // skips the change.
            if ((args.Target != null) && JudgePropertyValueCondition(args.Target, _arg5, _arg6, _arg4, targetValue))
            {
                _executionArmy = ReleaserArmy;

                // As in the hp-based variant, property value 22 redirects the change to the
                // event's target, and all other properties change the releaser.
                if (_arg1 == (GameServer.Proto.Commom.ArmyPropertyType)22)
                {
                    _executionArmy = args.Target;
                }

                _executionArmy.ChangeProperty(_arg1, _arg0);
                // The log reads the changed army's value after the change has been applied.
                SkillLog.LogError(
                    "--->ChangeSelfPropertyAtTargetPropertyCondition.Execution. " +
                    " ," + "releaserId: " + args.Releaser.Id +
                    " ," + "releaserName: " + args.Releaser.Cfg.Name +
                    " ," + "targetId: " + args.Target.Id +
                    " ," + "targetName: " + args.Target.Cfg.Name +
                    ",Type: " + _arg1 +
                    ",ChangeProperty: " + _arg0 +
                    ",Value: " + _executionArmy.getValue(_arg1));
            }
        }

        public override void Rollback(object sender, Army.SkillEventArgs args)
        {
            if (_executionArmy != null)
            {
                // Reverts on the army stored at Execution, not on the army named in the end
                // event's args.
                _executionArmy.ChangeProperty(_arg1, -_arg0);
                SkillLog.LogError(
                    "--->ChangeSelfPropertyAtTargetPropertyCondition.Rollback. " +
                    " ," + "releaserId: " + args.Releaser.Id +
                    " ," + "releaserName: " + args.Releaser.Cfg.Name +
                    " ," + "targetId: " + args.Target.Id +
                    " ," + "targetName: " + args.Target.Cfg.Name +
                    ",Type: " + _arg1 +
                    ",ChangeProperty: " + _arg0 +
                    ",Value: " + _executionArmy.getValue(_arg1));
                // Clearing the record makes a second end event without a new start do nothing.
                _executionArmy = null;
            }
        }
    }
}
