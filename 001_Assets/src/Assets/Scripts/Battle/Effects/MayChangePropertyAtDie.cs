/*
 * Gives a chance, each time the target army dies, to change one property on armies picked around a
 * reference army. The constructor reads ten config floats in fixed positions and builds one
 * SkillRangeContext from the range type and its two arguments, which every death event reuses.
 * Attach hooks OnEventArmyDie to TargetArmy's death event after base.Attach runs, and Detach
 * unhooks it before base.Detach. The handler rolls for the chance, picks the reference army,
 * refills the shared target list and applies the change to each entry.
 */
using System;
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Assets.Scripts.Battle;
using Assets.Scripts.Public;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyAtDie : IEffect
    {
        public float _arg0;
        public IEffect.EffectTargetType _arg1;
        public float _arg2;
        public ArmyPropertyType _arg3;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public cfg.SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        public IEffect.ReferenceArmyType _mReferenceArmyType;
        SkillRangeContext _mRangeContext = null;
        public List<Army> _targets;

        public MayChangePropertyAtDie(List<float> args)
        {
            // Scaled to a percent but kept as a float with no truncation, so 0.5 becomes 50 and
            // any fractional part survives.
            _arg0 = args[0] * 100;
            _arg1 = (IEffect.EffectTargetType)args[1];
            _arg2 = args[2];
            _arg3 = (ArmyPropertyType)args[3];
            _mRangeType = (SkillRangeType)args[4];
            _mRangeArg1 = args[5];
            _mRangeArg2 = args[6];
            _mTargetArmyType = (SkillTargetArmyType)args[7];
            _mSize = (int)args[8];
            _mReferenceArmyType = (IEffect.ReferenceArmyType)args[9];

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _targets = new List<Army>();
        }

        public static MayChangePropertyAtDie CreateObject(List<float> args)
        {
            return new MayChangePropertyAtDie(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventArmyDie += new Army.PerformSkillDelegate(OnEventArmyDie);
        }

        public override void Detach(Army target)
        {
            // Removing a newly built delegate works because delegate equality compares target
            // object and method, so it matches the one added in Attach.
            TargetArmy.EventArmyDie -= new Army.PerformSkillDelegate(OnEventArmyDie);
            base.Detach(target);
        }

        void OnEventArmyDie(object sender, Army.SkillEventArgs args)
        {
            int iRandom = Utils.Random(0, 100);
            // The change fires only when the roll is below _arg0: with _arg0 at 30, a roll of 29
            // applies it and 30 or more returns.
            if (_arg0 <= iRandom)
            {
                return;
            }
            this.SetReferenceArmy(sender,args, _mReferenceArmyType);
            // The list is reused across events, so clearing it stops armies from an earlier death
            // being changed again.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (Army army in _targets)
            {
                army.ChangeProperty(_arg3, _arg2);
                SkillLog.LogError("--->Id: " + army.Id + ", Name: " + army.Cfg.Name + ", Type: " + this._arg3 + ", percent: " + this._arg2);
            }
        }
    }
}
