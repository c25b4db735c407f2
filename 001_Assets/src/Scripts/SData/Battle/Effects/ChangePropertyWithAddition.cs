/*
 * Stacks a fixed change onto one property of the target army each time the same instance is
 * attached, until a running total reaches a cap, and removes the whole total on detach. The
 * constructor reads property, step and cap from the config list. Attach applies one step and
 * records it in _mCurrentValue, and Detach subtracts that total, so Attach and Detach must be
 * called on the same instance.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using GameServer.Proto.Commom;
    using UnityEngine;

    /// <summary>
    /// 属性叠加效果，可以是正面的增加，也可以是负面的减少。
    /// </summary>
    public class ChangePropertyWithAddition : IEffect
    {
        /// <summary>
        /// 改变的属性
        /// </summary>
        private readonly ArmyPropertyType _arg0;

        /// <summary>
        /// 改变的值，可以是正的，也可以是负的。
        /// </summary>
        private readonly float _arg1;

        /// <summary>
        /// 最大值/最小值
        /// </summary>
        private readonly float _arg2;

        /// <summary>
        /// 当前改变的属性值
        /// </summary>
        private float _mCurrentValue;

        /// <summary>
        /// <see cref="ChangePropertyWithAddition"/>
        /// </summary>
        /// <param name="args">
        /// 类型:attr_type,percent,size
        /// </param>
        public ChangePropertyWithAddition(List<float> args)
        {
            // args must hold at least three entries; index 0 is cast through int to the property
            // enum, so a fractional value is truncated.
            _arg0 = (ArmyPropertyType)(int)args[0];
            _arg1 = args[1];
            _arg2 = args[2];
            // The running total starts at zero, so neither cap check below matches and the first
            // Attach always applies a step, whatever the cap.
            _mCurrentValue = 0.0f;
        }

        public static ChangePropertyWithAddition CreateObject(List<float> args)
        {
            return new ChangePropertyWithAddition(args);
        }

        /// <summary>
        /// 效果附着时
        /// </summary>
        /// <param name="releaser"></param>
        /// <param name="target"></param>
        /// <param name="skill"></param>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(
                "--->ChangePropertyWithAddition.attach. " +
                ", releaserId: " + releaser.Id +
                " ,Name: " + releaser.Cfg.Name +
                " ,Property: " + _arg0 +
                " ,PropertyValue: " + releaser.getValue(_arg0) +
                " ,targetId: " + target.Id +
                " ,Name: " + target.Cfg.Name +
                " ,Property: " + _arg0 +
                " ,PropertyValue: " + target.getValue(_arg0) +
                " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);
            // The cap is checked before adding, so the total can pass it by up to one step.
            // Example: step 5, cap 12 gives 0, 5, 10, 15, and the fourth Attach stops at 15; step
            // -5, cap -12 mirrors this down to -15.
            if ((_mCurrentValue > 0) && (_mCurrentValue >= _arg2))
            {
                return;
            }
            else if ((_mCurrentValue < 0) && (_mCurrentValue <= _arg2))
            {
                return;
            }

            // Adding the step here keeps _mCurrentValue equal to the sum actually applied to the
            // target, which is what Detach subtracts.
            _mCurrentValue += _arg1;
            target.ChangeProperty(_arg0, _arg1);
            SkillLog.LogError("ChangePropertyWithAddition.PropertyType: " + _arg0 +
                                    ", Value: " + target.getValue(_arg0) +
                                    ",AttachTime: " + Time.time);
        }

        /// <summary>
        /// 效果脱离时
        /// </summary>
        /// <param name="target"></param>
        public override void Detach(Army target)
        {
            // Removes the accumulated total in one call from the army given to Detach, before the
            // base class runs its own detach.
            target.ChangeProperty(_arg0, -_mCurrentValue);
            base.Detach(target);
            SkillLog.LogError("ChangePropertyWithAddition.PropertyType: " + _arg0 +
                                    ", Value: " + target.getValue(_arg0) +
                                    ",DetachTime: " + Time.time);
        }
    }
}
