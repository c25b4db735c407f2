/*
 * Chance-based fixed-value property change that subclasses trigger from their own events by
 * calling Process. Each trigger rolls against the scaled chance, then stops if the effect has
 * expired or the running total has reached its cap. Otherwise it picks targets around the
 * reference army, adds _arg2 to property _arg3 on each one, and records every army it changed.
 * Detach subtracts _arg2 once for each recorded change, so a subclass must unsubscribe its event
 * before calling this Detach.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public class MayChangePropertyFixedAtAction : IEffect {
        /// <summary>
        /// Trigger chance scaled by 100 and truncated, so 0.25 becomes 25 and 0.333 becomes 33;
        /// Process goes on only when the roll is below this value.
        /// </summary>
        public int _arg0;
        public EffectTargetType _arg1;
        public float _arg2;
        public ArmyPropertyType _arg3;
        /// <summary>
        /// Cap on the running total _currentValue; its sign should match _arg2 for the cap checks
        /// in Process to take effect.
        /// </summary>
        public float _arg4;
        /// <summary>
        /// Absolute expiry time in Time.time seconds, because Init adds the creation time to the
        /// configured duration.
        /// </summary>
        public float _arg5;

        public SkillRangeType _mRangeType;
        public float _mRangeArg1;
        public float _mRangeArg2;

        public SkillTargetArmyType _mTargetArmyType;
        public int _mSize;

        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;

        private float _createTime;

        private List<Army> _targets;

        /// <summary>
        /// Gets one entry per application, so an army changed three times is listed three times and
        /// is reverted three times in Detach.
        /// </summary>
        private List<Army> _appliedTargets;

        /// <summary>
        /// Sum of _arg2 over every trigger that got past the checks, counted once per trigger
        /// whatever the number of targets.
        /// </summary>
        private float _currentValue;
        
        protected MayChangePropertyFixedAtAction(float arg0, EffectTargetType arg1, float arg2, ArmyPropertyType arg3,
            float arg4, float arg5,
            SkillRangeType rangeType, float rangeArg1, float rangeArg2,
            SkillTargetArmyType targetArmyType, int size, ReferenceArmyType referenceArmyType) {
            Init(arg0, arg1, arg2, arg3, arg4, arg5, rangeType, rangeArg1, rangeArg2, targetArmyType, size,
                referenceArmyType);
        }

        /// <summary>
        /// Reads a fixed layout of twelve values (indexes 0 to 11), with enums and the size cast
        /// from floats; a shorter list throws from the List indexer.
        /// </summary>
        protected MayChangePropertyFixedAtAction(List<float> args) : this(args[0], (EffectTargetType) args[1], args[2],
            (ArmyPropertyType) args[3], args[4], args[5],
            (SkillRangeType) args[6], args[7], args[8], (SkillTargetArmyType) args[9], (int) args[10],
            (ReferenceArmyType) args[11]) {
        }

        protected void Init(float arg0, EffectTargetType arg1, float arg2, ArmyPropertyType arg3, float arg4, float arg5,
            SkillRangeType rangeType, float rangeArg1, float rangeArg2,
            SkillTargetArmyType targetArmyType, int size, ReferenceArmyType referenceArmyType) {
            _arg0 = (int) (arg0 * 100);
            _arg1 = arg1;
            _arg2 = arg2;
            _arg3 = arg3;
            _arg4 = arg4;
            _createTime = Time.time;
            // Example: a duration of 10 created at Time.time 42 gives an expiry of 52.
            _arg5 = arg5 + _createTime;

            _mRangeType = rangeType;
            _mRangeArg1 = rangeArg1;
            _mRangeArg2 = rangeArg2;

            _mTargetArmyType = targetArmyType;
            _mSize = size;

            _mReferenceArmyType = referenceArmyType;

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _currentValue = 0;
            _targets = new List<Army>();
            _appliedTargets = new List<Army>();
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
        }

        protected void Process(object sender, Army.SkillEventArgs args) {
            if (_arg5 < Time.time) {
                return;
            }
            var rand = Utils.Random(0, 100);

            if (_arg0 <= rand) {
                return;
            }

            // The cap is checked before the add, so it can be overshot. With _arg2 5 and _arg4 12,
            // the total goes 0, 5, 10, 15 and then stops. While the total is still 0, neither
            // check blocks.
            if (_currentValue > 0 && _currentValue >= _arg4)
                return;
            if (_currentValue < 0 && _currentValue <= _arg4)
                return;

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            _targets.Clear();

            // The reference army must be set before target selection, because GetTargetsEx
            // searches around ReferenceArmy.
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            _currentValue += _arg2;

            foreach (var target in _targets) {
                target.ChangeProperty(_arg3, _arg2);
                _appliedTargets.Add(target);

                SkillLog.LogError("addPropertyFixed--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name +
                              " ,Type: " + _arg3 +
                              ",add: " + _arg2 + ",value: " + target.getValue(_arg3));
            }
        }

        public override void Detach(Army target) {
            if (_appliedTargets != null) {
                foreach (var t in _appliedTargets) {
                    // Reverses each recorded application by adding the negated amount.
                    t.ChangeProperty(_arg3, -_arg2);
                }
            }

            base.Detach(target);
        }
    }
}
