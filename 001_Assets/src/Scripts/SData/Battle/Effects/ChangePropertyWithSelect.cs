/*
 * Applies one property change to every army picked by a range query around a reference army, and
 * reverts it on detach. The constructor decodes nine config values and packs the three range
 * values into a SkillRangeContext that each Attach reuses. Attach lets the base record releaser,
 * target and skill, chooses the reference army, refills _mTargetArmies through GetTargetsEx and
 * changes each listed army. Detach walks the same list to subtract the change, so the list is the
 * only link between the two calls.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using cfg;
    using GameServer.Proto.Commom;
    using UnityEngine;

    /// <summary>
    /// 增加排数里当前队伍的某项属性。
    /// </summary>
    public class ChangePropertyWithSelect : IEffect
    {
    /// <summary>
        /// 攻击类型
        /// </summary>
        private readonly EffectTargetType _arg0;

        /// <summary>
        /// 改变的属性类型
        /// </summary>
        private readonly ArmyPropertyType _arg1;

        /// <summary>
        /// 改变的数值大小
        /// </summary>
        private readonly float _arg2;

        /// <summary>
        /// 范围类型
        /// </summary>
        private readonly cfg.SkillRangeType _mRangeType;

        /// <summary>
        /// 范围参数1
        /// </summary>
        private readonly float _mRangeArg1;

        /// <summary>
        /// 范围参数2
        /// </summary>
        private readonly float _mRangeArg2;

        /// <summary>
        /// 目标兵种类型
        /// </summary>
        private readonly SkillTargetArmyType _mTargetArmyType;

        /// <summary>
        /// 目标数量
        /// </summary>
        private readonly int _mSize;

        /// <summary>
        /// 参考兵种类型
        /// </summary>
        private readonly ReferenceArmyType _mReferenceArmyType;

        /// <summary>
        /// 范围上下文
        /// </summary>
        private SkillRangeContext _mRangeContext;

        /// <summary>
        /// 受到效果的目标兵种
        /// </summary>
        private List<Army> _mTargetArmies;

        /// <summary>
        /// <see cref="ChangePropertyWithSelect"/>
        /// </summary>
        /// <param name="args">
        /// 类型:攻击类型,生效属性(冷却时间),属性改变幅度,范围类型,范围参数1（列数）,范围参数2（上下左右）,兵种类型,兵种数量,参考对象
        /// </param>
        public ChangePropertyWithSelect(List<float> args)
        {
            // args must hold at least nine entries; enum and count values are cast through int, so
            // fractional config values are truncated, for example 3.9 becomes 3.
            _arg0 = (EffectTargetType)(int)(args[0]);
            _arg1 = (ArmyPropertyType)(int)(args[1]);
            _arg2 = args[2];
            _mRangeType = (SkillRangeType)(int)args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[6];
            // _mSize is passed to GetTargetsEx as the number of armies to select.
            _mSize = (int)args[7];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[8];

            // 包装成范围上下文
            _mRangeContext = new cfg.SkillRangeContext();
            // The context is built once here and shared by every Attach of this instance.
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            // 受到效果兵种
            _mTargetArmies = new List<Army>();
        }

        public static ChangePropertyWithSelect CreateObject(List<float> args)
        {
            return new ChangePropertyWithSelect(args);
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
                "--->ChangePropertyWithSelect.attach. " +
                ", releaserId: " + releaser.Id +
                " ,Name: " + releaser.Cfg.Name +
                " ,Property: " + _arg1 +
                " ,PropertyValue: " + releaser.getValue(_arg1) +
                " ,targetId: " + target.Id +
                " ,Name: " + target.Cfg.Name +
                " ,Property: " + _arg1 +
                " ,PropertyValue: " + target.getValue(_arg1) +
                " ,percent: " + _arg2);
            
            base.Attach(releaser, target, skill);
            // The reference army is chosen from _mReferenceArmyType and then passed as
            // ReferenceArmy into the target query below.
            SetReferenceArmy(ReleaserArmy, new Army.SkillEventArgs(ReleaserArmy, TargetArmy, CurrentSkill), _mReferenceArmyType);
            // The list is rebuilt on every Attach and GetTargetsEx fills it by reference, so
            // clearing first keeps earlier picks out and Detach reverts only the armies chosen by
            // the latest Attach.
            _mTargetArmies.Clear();
            GetTargetsEx(ReferenceArmy, new Army.SkillEventArgs(ReleaserArmy, TargetArmy, CurrentSkill), _arg0, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (Army army in _mTargetArmies)
            {
                // Each selected army gets the full _arg2, not a share of it; with three armies and
                // _arg2 of 10, each changes by 10.
                army.ChangeProperty(_arg1, _arg2);

                SkillLog.LogError("PropertyType: " + _arg1 +
                                    ", Value: " + target.getValue(_arg1) +
                                    ",AttachTime: " + Time.time);
            }
        }

        /// <summary>
        /// 效果脱离时
        /// </summary>
        /// <param name="target"></param>
        public override void Detach(Army target)
        {
            foreach (Army army in _mTargetArmies)
            {
                // Armies that died after Attach are not reverted.
                if (army.IsDead())
                {
                    continue;
                }

                // The same _arg2 is subtracted, so each surviving army returns to its value before
                // Attach, apart from other changes made meanwhile.
                army.ChangeProperty(_arg1, -_arg2);
                SkillLog.LogError("PropertyType: " + _arg1 +
                                    ", Value: " + target.getValue(_arg1) +
                                    ",DetachTime: " + Time.time);
            }

            // base.Detach runs only after every listed army has been handled.
            base.Detach(target);
        }
    }
}
