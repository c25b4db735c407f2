/*
 * On Attach, rolls once against a configured chance and, on success, calls Sneer with the releaser
 * on every army chosen by range and filter settings. The chosen armies stay in a field list, so
 * Detach can call Sneer(null) on each living one before the base Detach. Targeting is driven by a
 * SkillEventArgs built from the Attach arguments, since no skill event is involved.
 */
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Public;
using System;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 嘲讽
    /// 作用于 目标身体，并无视目标的嘲讽免疫属性
    /// </summary>
    public sealed class SneerWithSelect : IEffect
    {
        /// <summary>
        /// These are the public chance percentage and effect target type, read from args[0] and
        /// args[1].
        /// </summary>
        public int _mArg0;
        public EffectTargetType _mArg1;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        private List<Army> _mTargetArmies;

        public SneerWithSelect(List<float> args)
        {
            // The chance is stored as a whole percentage: 0.35 becomes 35, and 0.355 also becomes
            // 35 after truncation.
            _mArg0 = (int)(args[0] * 100);
            _mArg1 = (EffectTargetType)(int)args[1];
            _mRangeType = (SkillRangeType)(int)args[2];
            _mRangeArg1 = args[3];
            _mRangeArg2 = args[4];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[5];
            _mSize = (int)args[6];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[7];
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _mTargetArmies = new List<Army>();
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            int tmpRandom = Utils.Random(0, 100);
            // Succeeds only when the stored percentage is greater than the roll. The roll is made
            // once per Attach, not once per skill.
            if (_mArg0 > tmpRandom)
            {
                if (ReleaserArmy == null)
                {
                    return;
                }
                //1.找到范围内的100%目标

                Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs tmpArgs = new Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs(releaser, target, skill);
                SetReferenceArmy(ReleaserArmy, tmpArgs, _mReferenceArmyType);
                //2.获取目标
                _mTargetArmies.Clear();
                // The list was cleared just before, so it holds only this roll's picks, which
                // Detach later un-taunts.
                GetTargetsEx(ReferenceArmy, new Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs(releaser, target, skill), _mArg1, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);
                //3.对随机出的部队进行嘲讽
                foreach (Army targetArmy in _mTargetArmies)
                {
                    targetArmy.Sneer(releaser);
                    SkillLog.LogError(releaser.Name + ", attach, 嘲讽部队, " + ",ArmyId: " + targetArmy.Id + targetArmy.Name + " ,time: " + Time.time);
                }
            }

        }
        public static SneerWithSelect CreateObject(List<float> args)
        {
            return new SneerWithSelect(args);
        }

        public override void Detach(Army target)
        {
            if (_mTargetArmies != null)
            {
                foreach (Army targetArmy in _mTargetArmies)
                {
                    // Dead armies are skipped, so Sneer(null) is never called on them.
                    if (targetArmy.IsDead())
                    {
                        continue;
                    }
                    targetArmy.Sneer(null);
                    SkillLog.LogError(", detach, 嘲讽部队, " + targetArmy.Name + " ,time: " + Time.time);
                }
            }

            base.Detach(target);
        }
    }
}
