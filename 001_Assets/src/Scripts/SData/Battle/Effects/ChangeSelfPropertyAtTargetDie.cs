/*
 * Gives the releasing army a property change each time one of its skills or normal attacks
 * finishes with its target dead. Attach subscribes to the releaser's two after events, both of
 * which call Execution, and Detach removes them. Execution keeps the changed army in
 * _executionArmy, which Rollback uses to subtract one change.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using GameServer.Proto.Commom;

    /// <summary>
    /// 当击杀敌人时，改变自身的属性
    /// </summary>
    public sealed class ChangeSelfPropertyAtTargetDie : IEffect
    {
        /// <summary>
        /// 属性名
        /// </summary>
        private ArmyPropertyType _mArmyPropertyType;

        /// <summary>
        /// 属性改变值
        /// </summary>
        private float _mChangeValue;

        /// <summary>
        /// 执行效果的兵种
        /// </summary>
        private Army _executionArmy;

        /// <summary>
        /// <see cref="ChangeSelfPropertyAtTargetDie"/>
        /// </summary>
        /// <param name="args">
        /// 类型:属性,改变值
        /// </param>
        public ChangeSelfPropertyAtTargetDie(List<float> args)
        {
            // args must hold at least two entries; the property index is cast through int.
            _mArmyPropertyType = (ArmyPropertyType)(int)args[0];
            _mChangeValue = args[1];
        }

        public static ChangeSelfPropertyAtTargetDie CreateObject(List<float> args)
        {
            return new ChangeSelfPropertyAtTargetDie(args);
        }
        
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
            ReleaserArmy.EventPerformNormalSkillAfter += OnEventPerformNormalSkillAfter;
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public void OnEventPerformNormalSkillAfter(object sender, Army.SkillEventArgs args)
        {
            Execution(sender, args);
        }

        public override void Detach(Army target)
        {
            // Removes the two handlers added in Attach; with no releaser it only logs, and
            // base.Detach runs either way.
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
                ReleaserArmy.EventPerformNormalSkillAfter -= OnEventPerformNormalSkillAfter;
            }
            else
            {
                SkillLog.LogError("ChangeSelfPropertyAtTargetDie detach find releaser is null. ");
            }
            base.Detach(target);
        }

        public void Execution(object sender, Army.SkillEventArgs args)
        {
            // Death is checked after the action, so a kill made by that action counts; a null
            // target never does.
            if ((args.Target != null) && (args.Target.IsDead()))
            {
                _executionArmy = ReleaserArmy;
                // Each qualifying event adds _mChangeValue again, so two kills with a value of 5
                // add 10 in total.
                _executionArmy.ChangeProperty(_mArmyPropertyType, _mChangeValue);
            }
        }

        public void Rollback(object sender, Army.SkillEventArgs args)
        {
            // Subtracts a single _mChangeValue from the last recorded army and clears the record,
            // however many times Execution ran.
            if (_executionArmy != null)
            {
                _executionArmy.ChangeProperty(_mArmyPropertyType, -_mChangeValue);
                _executionArmy = null;
            }
        }
    }
}
