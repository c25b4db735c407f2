/*
 * Reacts to the attached army's SkillEventLastChangeHp. When the reported HP change is a loss and
 * the chance roll passes, it heals or damages selected armies by an amount derived from the size
 * of that loss. Unlike the MayChangeHpAtAction family, it derives from IEffect directly and has
 * its own argument layout: ten positional floats, with the heal flag at index 7. The target list
 * and range context are built once and reused by every event.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangeHpAtSkillAttack : IEffect
    {
        private float _arg0; //概率
        private EffectTargetType _arg1;
        /// <summary>
        /// Ratio applied to the lost HP, not to an army property.
        /// </summary>
        private float _arg2; //回血百分比

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private SkillTargetArmyType _mTargetArmyType;
        private bool _mIsAdd;  //是否加血
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        private List<Army> _targets;
        /// <summary>
        /// Requires at least ten entries; index 7 is the heal flag and is true only when its
        /// truncated value is 1.
        /// </summary>
        public MayChangeHpAtSkillAttack(List<float> args)
        {
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)(int)args[1];
            _arg2 = args[2];
            _mRangeType = (SkillRangeType)(int)args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[6];
            _mIsAdd = (int)args[7] == 1;
            _mSize = (int)args[8];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[9];
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        public static MayChangeHpAtSkillAttack CreateObject(List<float> args)
        {
            return new MayChangeHpAtSkillAttack(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.SkillEventLastChangeHp += SkillLastChangeHp;
        }
        public override void Detach(Army target)
        {
            TargetArmy.SkillEventLastChangeHp -= SkillLastChangeHp;
            base.Detach(target);
        }

        public void SkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            // Rolled before the sign check, so a roll is spent even for HP gains.
            int randValue = Utils.Random(0, 100);
            if (_arg0 <= randValue)
            {
                return;
            }

            // A zero or positive change does nothing.
            if (args.HpChange < 0)  //只有减血的时候有效
            {
                SetReferenceArmy(sender, args, _mReferenceArmyType);
                // Shared list, cleared before each selection.
                _targets.Clear();
                GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

                foreach (var t in _targets)
                {
                    int hpChange = 0;
                    if (_mIsAdd)
                    {
                        // The loss is negated into a positive amount: HpChange = -200 passes 200
                        // together with _arg2 to the calculation.
                        hpChange = DamageCalcUtils.CalcZhiLiaoWithValue(ReleaserArmy, t, -args.HpChange, _arg2);
                    }
                    else
                    {
                        hpChange = DamageCalcUtils.CalcRealDamageWithValue(ReleaserArmy, t, -args.HpChange, _arg2);
                    }

                    t.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);
                    // Stops if the shared list was emptied during the HP change.
                    if (_targets == null || _targets.Count == 0)
                    {
                        break;
                    }
                }
            }
        }
    }
}
