/*
 * Gives a chance, after each final HP change on the target army from a normal attack or a skill,
 * to change one property on armies picked around a reference army. The amount is proportional to
 * that HP change. The constructor unpacks twelve config floats by position and builds one reusable
 * SkillRangeContext. Both handlers share Process, which rolls, scales the change against the
 * releaser's maximum HP, then refills _targets and applies the amount to each.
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
    public sealed class MayChangePropertyByHpChanged : IEffect
    {
        public float _arg0;
        private float _arg1;
        public IEffect.EffectTargetType _arg2;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public cfg.SkillTargetArmyType _arg4;
        public ArmyPropertyType _arg5;
        public float _mScale;
        bool _mXiangGuanXing;
        private readonly int _mSize;
        public IEffect.ReferenceArmyType _mReferenceArmyType;
        readonly SkillRangeContext _mRangeContext = null;
        public List<Army> _targets;

        public MayChangePropertyByHpChanged(List<float> args)
        {
            // Truncated to an integer percent before being stored in a float, so 0.259 becomes 25.
            _arg0 = (int)(args[0] * 100);
            _arg1 = args[1];
            _arg2 = (IEffect.EffectTargetType)args[2];
            _mRangeType = (SkillRangeType)args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];
            _arg4 = (SkillTargetArmyType)args[6];
            _arg5 = (ArmyPropertyType)args[7];
            _mScale = args[8];
            // Any value whose integer part is 1, such as 1 or 1.7, sets _mXiangGuanXing; 0 or 2
            // leave it false.
            _mXiangGuanXing = (int)args[9] == 1 ? true : false;
            _mSize = (int)args[10];
            _mReferenceArmyType = (IEffect.ReferenceArmyType)args[11];

            _mRangeContext = new cfg.SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;            

            _targets = new List<Army>();
        }

        public static MayChangePropertyByHpChanged CreateObject(List<float> args)
        {
            return new MayChangePropertyByHpChanged(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.NormalSkillEventLastChangeHp += OnNormalLastChangeHp;
            TargetArmy.SkillEventLastChangeHp += OnSkillLastChangeHp;
        }

        public override void Detach(Army target)
        {
            TargetArmy.NormalSkillEventLastChangeHp -= OnNormalLastChangeHp;
            TargetArmy.SkillEventLastChangeHp -= OnSkillLastChangeHp;
            base.Detach(target);
        }

        public void OnNormalLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            this.Process(sender, args);
        }

        public void OnSkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            this.Process(sender, args);
        }

        void Process(object sender, Army.HpChangeLastEventArgs args)
        {
            // The roll must come out below _arg0 to continue; with _arg0 at 40, a roll of 40 or
            // more returns early.
            int iRandom = Utils.Random(0, 100);
            if (_arg0 <= iRandom)
            {
                return;
            }
            int fatherHpMax = this.ReleaserArmy.HpMax;
            // The cast forces float division, so a change of 200 against HpMax 1000 gives 0.2
            // rather than 0. A zero HpMax yields infinity or NaN instead of throwing.
            float hpMaxPercent = (float)args.HpChange / fatherHpMax;
            // For example, 0.2 with _mScale 0.5 gives 0.1 when _mXiangGuanXing is true and -0.1
            // when it is false.
            float arg1 = ((this._mXiangGuanXing == true ? 1 : -1) * (hpMaxPercent * this._mScale));

            this.SetReferenceArmy(sender,args,_mReferenceArmyType);
            // Cleared before GetTargetsEx fills it by ref, so armies from an earlier HP change are
            // not changed again.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg2, ref _targets, _mRangeContext, _arg4, _mSize);

            foreach (var army in _targets)
            {
                army.ChangeProperty(_arg5, arg1);
            }
        }
    }
}
