/*
 * Makes the releaser take over part of the damage dealt to a chosen set of armies. On Attach,
 * targets are gathered around a reference army from the range and selection args. The attached
 * target itself is removed, and two handlers are subscribed to each remaining army's last
 * HP-change events for normal and skill hits. On every damaging change, a fraction _arg1 goes to
 * the releaser directly and the hit army's change is scaled by 1 - _arg1. Detach unsubscribes and
 * empties the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class DamagePartaker : IEffect
    {
        private readonly EffectTargetType _arg0;
        private readonly float _arg1;
        private readonly cfg.SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private cfg.SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;


        private cfg.SkillRangeContext _mRangeContext;

        private Army _partaker;
        private List<Army> _targets;

        /// <summary>
        /// Args layout: 0 target type, 1 share fraction, 2 range type, 3 and 4 range args, 5 target
        /// army type, 6 size, 7 reference army type, so eight elements are required.
        /// </summary>
        public DamagePartaker(List<float> args)
        {
            _arg0 = (EffectTargetType)args[0];
            _arg1 = args[1];
            _mRangeType = (cfg.SkillRangeType)(int)args[2];
            _mRangeArg1 = args[3];
            _mRangeArg2 = args[4];
            _mTargetArmyType = (cfg.SkillTargetArmyType)(int)args[5];
            _mSize = (int)args[6];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[7];


            _mRangeContext = new cfg.SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        public static DamagePartaker CreateObject(List<float> args)
        {
            return new DamagePartaker(args);
        }

        public void NormalLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            // Only negative changes, meaning damage, are split; heals pass through unchanged.
            if (args.HpChange < 0)
            {
                // With HpChange -100 and _arg1 0.5, partakerChange is -50 and becomes 50 for the
                // releaser, and HpChange becomes -50. Casts truncate toward zero, so with -7 each
                // side gets 3 and the total falls to 6.
                var partakerChange = (int)(args.HpChange * _arg1);
                partakerChange = -partakerChange;
                _partaker.DamageOrRecoverDirect(_partaker, partakerChange, args.Target, args.Skill);

                args.HpChange = (int)(args.HpChange * (1 - _arg1));
            }
        }

        /// <summary>
        /// Same split as NormalLastChangeHp, applied to skill hits.
        /// </summary>
        public void SkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            if (args.HpChange < 0)
            {
                var partakerChange = (int)(args.HpChange * _arg1);
                partakerChange = -partakerChange;
                _partaker.DamageOrRecoverDirect(_partaker, partakerChange, args.Target, args.Skill);

                args.HpChange = (int)(args.HpChange * (1 - _arg1));
            }
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            _partaker = releaser;
            // The reference army is derived from ReleaserArmy, and targets are then gathered
            // around it.
            SetReferenceArmy(ReleaserArmy, new Army.SkillEventArgs(releaser, target, skill), _mReferenceArmyType);
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, new Army.SkillEventArgs(releaser, target, skill),
                 _arg0, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);
            // The attached target is excluded by Id, so its own damage is not shared by this
            // effect.
            _targets.RemoveAll(s => s.Id == target.Id);

            foreach (var armyBase in _targets)
            {                
                armyBase.NormalSkillEventLastChangeHp += NormalLastChangeHp;
                armyBase.SkillEventLastChangeHp += SkillLastChangeHp;
            }
        }

        public override void Detach(Army target)
        {
            // Unsubscribes only the armies collected at attach time.
            foreach (var armyBase in _targets)
            {
                armyBase.NormalSkillEventLastChangeHp -= NormalLastChangeHp;
                armyBase.SkillEventLastChangeHp -= SkillLastChangeHp;
            }
            _targets.Clear();
        }
    }
}
