/*
 * When the releaser army finishes a normal skill, takes that attack's hp change and applies a
 * derived heal or damage to every army found by range-based target selection around a reference
 * army. The constructor reads ten config arguments: target kind, range shape and two range values,
 * a scale, a heal-or-damage flag, an army filter, an averaging flag, a maximum count and the
 * reference army kind. The target list is reused between events and dropped in Detach.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 根据普通攻击的伤害改变AOE中其他人的Hp.
    ///  抵消治疗/伤害量，而不是直接抵消Hp
    /// </summary>
    public sealed class ChangeHpByNormalDamage : IEffect
    {
        private readonly EffectTargetType _arg0;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly float _arg2;
        private readonly bool _mIsAdd;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly bool _mIsAverage;
        private SkillRangeContext _mRangeContext;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private List<Army> _targets;
        public ChangeHpByNormalDamage(List<float> args)
        {
            _arg0 = (EffectTargetType) (int) args[0];

            _mRangeType = (SkillRangeType) (int) args[1];
            _mRangeArg1 = args[2];
            _mRangeArg2 = args[3];
            _arg2 = args[4];
            // Config flags are floats, and only a value that is exactly 1 after truncation counts
            // as true.
            _mIsAdd = ((int) args[5] == 1);
            _mTargetArmyType = (SkillTargetArmyType)(int)args[6];
            _mIsAverage = (int) args[7] == 1;
            _mSize = (int) args[8];
            _mReferenceArmyType = (ReferenceArmyType) (int) args[9];
            _mRangeContext = new cfg.SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        public static ChangeHpByNormalDamage CreateObject(List<float> args)
        {
            return new ChangeHpByNormalDamage(args);
        }

        public void OnNormalSkillEnd(object sender,Army.SkillEndEventArgs args)
        {
            SetReferenceArmy(sender, args, _mReferenceArmyType);
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg0, ref _targets,_mRangeContext, _mTargetArmyType, _mSize);
            // With no targets there is nothing to change, and this also avoids averaging over zero
            // targets.
            if (_targets.Count <= 0)
            {
                return;
            }
            foreach (Army target in _targets)
            {
                int value = 0;
                if (_mIsAdd)
                {
                    // The attack's HpChange and the scale _arg2 feed the heal calculation; the
                    // damage branch below uses the same inputs with a different formula.
                    value = DamageCalcUtils.CalcZhiLiaoWithValue(ReleaserArmy, target, args.HpChange, _arg2);
                    if (_mIsAverage)
                    {
                        // Averaging divides by the target count using integer division, so 100
                        // over 3 targets gives 33 each.
                        value = value / _targets.Count;
                    }
                }
                else
                {
                    value = DamageCalcUtils.CalcContinualDamageWithValue(ReleaserArmy, target, args.HpChange, _arg2);
                    if (_mIsAverage)
                    {
                        value = value / _targets.Count;
                    }
                }
                target.ChangeHpAndShowHp(ReleaserArmy,args.Skill, true, value);

                if (_targets == null || _targets.Count == 0)
                    break;
            }
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventNormalSkillEnd += OnNormalSkillEnd;
        }

        public override void Detach(Army target)
        {
            if (_targets != null)
            {
                _targets.Clear();
                // Attach does not create a new list, so after Detach this instance no longer has a
                // target list.
                _targets = null;
            }
            ReleaserArmy.EventNormalSkillEnd -= OnNormalSkillEnd;
            base.Detach(target);
        }
    }
}
