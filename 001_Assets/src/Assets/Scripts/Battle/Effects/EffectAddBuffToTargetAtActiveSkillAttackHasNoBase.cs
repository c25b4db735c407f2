/*
 * When the target army ends an active skill, rolls a percentage chance and, on success, applies
 * one configured buff to every army picked by range-based target selection. The constructor reads
 * nine config arguments: chance, target kind, buff id, range shape and its two values, army
 * filter, maximum count and reference army kind. It packs the range values into a reusable
 * SkillRangeContext. Each firing first resolves the reference army from the event and then refills
 * a shared target list from it, so the list is only meaningful inside one handler run.
 */
using System;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 主动技能攻击时，添加Buff给目标
    /// </summary>
    public sealed class AddBuffToTargetAtActiveSkillAttackHasNoBase : IEffect
    {
        private readonly int _arg0;
        private readonly EffectTargetType _arg1;
        private readonly int _arg2;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        private List<Army> _mTargetArmies;
        public AddBuffToTargetAtActiveSkillAttackHasNoBase(List<float> args)
        {
            // A config value of 0.5 becomes a 50 percent chance.
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)(int)args[1];
            _arg2 = (int)args[2];
            _mRangeType = (SkillRangeType) (int) args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];
            _mTargetArmyType = (SkillTargetArmyType) (int) args[6];
            _mSize = (int) args[7];
            _mReferenceArmyType = (ReferenceArmyType) (int) args[8];
            _mRangeContext = new cfg.SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _mTargetArmies = new List<Army>();
        }

        public static AddBuffToTargetAtActiveSkillAttackHasNoBase CreateObject(List<float> args)
        {
            return new AddBuffToTargetAtActiveSkillAttackHasNoBase(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // The handler is tied to the target army's event, not the releaser's, so the buff
            // lands after the target's own active skill finishes.
            TargetArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            base.Detach(target);
        }

        /// <summary>
        /// 主动技结束时被调用。
        /// </summary>
        private void OnEventActiveSkillEnd(object sender, Army.SkillEventArgs args)
        {
            int rnd = Assets.Scripts.Public.Utils.Random(0, 100);
            // With _arg0 = 50, any roll of 50 or more returns without applying a buff.
            if (_arg0 <= rnd)
            {
                return;
            }
            if (ReleaserArmy == null)
            {
                return;
            }
            SetReferenceArmy(sender,args,_mReferenceArmyType);
            // Clearing the list before GetTargetsEx keeps armies from the previous firing out of
            // this one, because the same list is reused across events.
            _mTargetArmies.Clear();

            GetTargetsEx(ReferenceArmy, args, _arg1, ref _mTargetArmies, _mRangeContext, _mTargetArmyType,_mSize);
            foreach (Army _mTargetArmy in _mTargetArmies)
            {
                var cfg = SkillBuffCfg.Get(_arg2);
                if (cfg == null)
                {
                    GameDebug.LogError("--->AddBuffToTargetAtActiveSkillAttackHasNoBase.OnEventActiveSkillEnd.ERROR! cfg == null,cfgId: " + _arg2);
                }
                _mTargetArmy.AddStatus(ReleaserArmy, cfg);
            }
        }
    }
}
