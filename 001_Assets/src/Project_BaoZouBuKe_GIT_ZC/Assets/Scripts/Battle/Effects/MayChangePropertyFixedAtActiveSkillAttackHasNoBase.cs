/*
 * Chance-based fixed-value property change triggered each time the target army's active skill
 * ends. Each trigger rolls the chance, checks the expiry and the cap, then adds _arg2 to property
 * _arg3 on the selected targets. It keeps a running per-army total in a dictionary. On Detach it
 * unsubscribes first and then subtracts each army's total once.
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
    public sealed class MayChangePropertyFixedAtActiveSkillAttackHasNoBase : IEffect {
        public int _arg0;
        public EffectTargetType _arg1;
        public float _arg2;
        public ArmyPropertyType _arg3;
        public float _arg4;
        public float _arg5;

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;

        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;

        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;

        /// <summary>
        /// Despite its name, this holds the absolute expiry time: the configured duration plus
        /// Time.time at construction.
        /// </summary>
        public float _createTime;

        private List<Army> _targets;

        /// <summary>
        /// Total amount added per army. Repeated hits on the same army add to one entry instead of
        /// adding more entries.
        /// </summary>
        private Dictionary<Army, float> _applied;

        private float _currentValue;

        public MayChangePropertyFixedAtActiveSkillAttackHasNoBase(List<float> args) {
            _arg0 = (int) (args[0] * 100);
            _arg1 = (EffectTargetType) args[1];
            _arg2 = args[2];
            _arg3 = (ArmyPropertyType) args[3];
            _arg4 = args[4];
            _arg5 = args[5];
            _createTime = _arg5 + Time.time;

            _mRangeType = (SkillRangeType) args[6];
            _mRangeArg1 = args[7];
            _mRangeArg2 = args[8];

            _mTargetArmyType = (SkillTargetArmyType) args[9];
            _mSize = (int) args[10];

            _mReferenceArmyType = (ReferenceArmyType) args[11];

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _currentValue = 0;

            _targets = new List<Army>();
            _applied = new Dictionary<Army, float>();
        }

        public static MayChangePropertyFixedAtActiveSkillAttackHasNoBase CreateObject(List<float> args) {
            return new MayChangePropertyFixedAtActiveSkillAttackHasNoBase(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Listens on TargetArmy, not the releaser, so the triggering active skill belongs to
            // the army this effect is attached to.
            TargetArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }


        public override void Detach(Army target) {
            // Unsubscribing first stops a late event from adding amounts while they are being
            // reverted.
            TargetArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            if (_targets != null) {
                foreach (var pair in _applied) {
                    pair.Key.ChangeProperty(_arg3, -pair.Value);
                }
            }

            base.Detach(target);
        }

        public void OnEventActiveSkillEnd(object sender, Army.SkillEndEventArgs args) {
            // Once Time.time passes the expiry, every later event is ignored.
            if (_createTime < Time.time) {
                return;
            }
            var rand = Utils.Random(0, 100);

            if (_arg0 <= rand) {
                return;
            }

            // Same cap rule as the other capped effects: a positive total at or above _arg4 stops
            // further triggers, and so does a negative total at or below it. The check comes
            // before the add, so one step can overshoot.
            if (_currentValue > 0 && _currentValue >= _arg4)
                return;
            if (_currentValue < 0 && _currentValue <= _arg4)
                return;

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            _targets.Clear();

            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            _currentValue += _arg2;

            foreach (var target in _targets) {
                target.ChangeProperty(_arg3, _arg2);
                float applied;
                // When the army has no entry yet, TryGetValue leaves applied at 0. Example: two
                // hits of 5 on one army store 10, and Detach then subtracts 10.
                _applied.TryGetValue(target, out applied);
                _applied[target] = applied + _arg2;

                SkillLog.Log("addPropertyPercentSkillNoBase--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name +
                             " ,Type: " + _arg3 +
                             ",add: " + _arg2 + ",value: " + target.getValue(_arg3));
            }
        }
    }
}
