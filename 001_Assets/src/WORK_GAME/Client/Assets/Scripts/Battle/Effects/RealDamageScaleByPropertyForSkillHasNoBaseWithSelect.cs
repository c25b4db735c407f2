/*
 * Deals property-scaled real damage to a selected group of armies each time the army carrying this
 * effect ends an active skill. The constructor turns the config list into range, target-kind and
 * count settings and builds one SkillRangeContext. Attach hooks OnEventActiveSkillEnd onto
 * TargetArmy and Detach unhooks it. On each event the handler picks a reference army, refills a
 * reused list through GetTargetsEx, and damages every listed army with a value computed from
 * ReleaserArmy.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 对目标的属性伤害
    /// 攻击 = aaa * X,skill | bbb = 技能系数
    /// </summary>
    public class RealDamageScaleByPropertyForSkillHasNoBaseWithSelect : IEffect
    {
        private readonly ArmyPropertyType _mArmyProperty;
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
        /// Expects at least nine floats. Each enum setting takes its float truncated to int, so 3.0
        /// gives range type 3, while args[1] stays a raw float scale.
        /// </summary>
        public RealDamageScaleByPropertyForSkillHasNoBaseWithSelect(List<float> args)
        {
            _mArmyProperty = (ArmyPropertyType)(int)args[0];
            _skillDamageScale = args[1];
            _mEffectTargetType = (EffectTargetType)(int)args[2];
            _mRangeType = (SkillRangeType)(int)args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[6];
            _mSize = (int)args[7];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[8];
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _mTargetArmies = new List<Army>();
        }

        public static RealDamageScaleByPropertyForSkillHasNoBaseWithSelect CreateObject(List<float> args)
        {
            return new RealDamageScaleByPropertyForSkillHasNoBaseWithSelect(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventActiveSkillEnd +=
                new Army.PerformSkillEndDelegate(OnEventActiveSkillEnd);
        }

        void OnEventActiveSkillEnd(object sender, Army.SkillEventArgs args)
        {
            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // The list is a field kept between events, so it is emptied first; otherwise armies
            // chosen at the last skill end would be hit again.
            _mTargetArmies.Clear();
            GetTargetsEx(ReferenceArmy, args, _mEffectTargetType, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (Army targetArmy in _mTargetArmies)
            {
                var realDamage = DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy,
                    targetArmy, _mArmyProperty, _skillDamageScale);
                // The hit is attributed to ReleaserArmy, the caster of this effect, not to the
                // army whose skill just ended.
                targetArmy.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, realDamage);
                if (_mTargetArmies == null || _mTargetArmies.Count == 0)
                {
                    break;
                }
            }
        }
        public override void Detach(Army target)
        {
            // A freshly built delegate still removes the one added in Attach, because delegate
            // equality compares the target object and the method.
            TargetArmy.EventActiveSkillEnd -=new Army.PerformSkillEndDelegate(OnEventActiveSkillEnd);
            base.Detach(target);
        }
    }
}
