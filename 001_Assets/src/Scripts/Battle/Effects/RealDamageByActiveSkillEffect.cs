/*
 * While attached, after each active skill of the target army ends, deals true damage derived from
 * that skill's hp change to armies chosen by shape and filters. Eight numbers set the damage
 * scale, target filters and range. Attach hooks TargetArmy.EventActiveSkillEnd. Each event sets
 * the reference army, refills one reused target list and damages each army in it. Detach unhooks
 * only when TargetArmy is set.
 */
using System.Collections.Generic;
using cfg;
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.BattleLogic;


namespace Assets.Scripts.Battle.Effects
{
    public class RealDamageByActiveSkillEffect : IEffect
    {
        private readonly float _skillDamageScale;
        private readonly EffectTargetType _mEffectTargetType;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;

        private SkillRangeContext _mRangeContext;
        private List<Army> _mTargetArmies;

        /// <summary>
        /// Argument layout: 0 damage scale, 1 effect target type, 2 range type, 3 and 4 range
        /// values, 5 target army type, 6 size, 7 reference army type.
        /// </summary>
        public RealDamageByActiveSkillEffect(List<float> args)
        {
            _skillDamageScale = args[0];
            _mEffectTargetType = (EffectTargetType)((int)args[1]);
            _mRangeType = (SkillRangeType)((int)args[2]);
            _mRangeArg1 = args[3];
            _mRangeArg2 = args[4];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[5];
            _mSize = (int)args[6];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[7];
            
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            // Created once and refilled on every event.
            _mTargetArmies = new List<Army>();
        }

        public static RealDamageByActiveSkillEffect CreateObject(List<float> args)
        {
            return new RealDamageByActiveSkillEffect(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }

        private void OnEventActiveSkillEnd(object sender, Army.SkillEndEventArgs args)
        {
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // Emptied first so the list holds only this event's targets.
            _mTargetArmies.Clear();
            GetTargetsEx(ReferenceArmy, args, _mEffectTargetType, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (var armyTmp in _mTargetArmies)
            {
                // The ended skill's args.HpChange is the base value, scaled by _skillDamageScale.
                var hpChange = DamageCalcUtils.CalcRealDamageWithValue(ReleaserArmy, armyTmp, args.HpChange, _skillDamageScale);
                armyTmp.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);

                if (_mTargetArmies == null || _mTargetArmies.Count == 0)
                {
                    break;
                }
            }
        }

        public override void Detach(Army target)
        {
            // Skips unhooking when TargetArmy is null.
            if (TargetArmy != null)
            {
                TargetArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            }
            base.Detach(target);
        }
    }
}
