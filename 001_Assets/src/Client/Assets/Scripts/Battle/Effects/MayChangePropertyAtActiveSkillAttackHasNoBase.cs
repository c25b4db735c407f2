/*
 * Raises or lowers one army property on chosen targets when the attached army ends an active
 * skill. This happens on a chance, within a time window and up to a running cap. Attach hooks the
 * end-of-active-skill event. Each trigger picks targets from the reference army, adds _arg2 to the
 * property and records the target. Detach unsubscribes and subtracts _arg2 once for each recorded
 * entry. The trigger logic matches MayChangePropertyAtAction, but this class reads its arguments
 * directly and works with skill-end event arguments.
 */
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using cfg;
    using GameServer.Proto.Commom;
    using UnityEngine;

    // 属性值改变效果
    //只有在主动技能上用才有效 使用主动技能 已改变某属性为0
    public sealed class MayChangePropertyAtActiveSkillAttackHasNoBase : IEffect
    {
        #region Public member

        public int _arg0;// 触发概率*100
        public EffectTargetType _arg1;
        public float _arg2; 
        public ArmyPropertyType _arg3;
        public float _arg4;
        public float _arg5;        
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        public float _createTime;
        private List<Army> _targets;

        private float _currentValue;
        #endregion

        #region Ctor

        /// <summary>
        /// Indices 0 to 11 are read in the same order as MayChangePropertyAtAction's list
        /// constructor. The window end is fixed at construction as _arg5 seconds from now.
        /// </summary>
        public MayChangePropertyAtActiveSkillAttackHasNoBase(List<float> args)
        {            
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)(int)args[1];
            _arg2 = (float)args[2];
            _arg3 = (ArmyPropertyType)(int)args[3];
            _arg4 = (float)args[4];
            _arg5 = (float)args[5];
            _mRangeType = (SkillRangeType)(int)args[6];
            _mRangeArg1 = (float)args[7];
            _mRangeArg2 = (float)args[8];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[9];
            _mSize = (int)args[10];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[11];
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _createTime = _arg5 + Time.time;
            _currentValue = 0.0f;
            _targets = new List<Army>();
        }

        #endregion

        #region Public methods
        public static MayChangePropertyAtActiveSkillAttackHasNoBase CreateObject(List<float> args)
        {
            return new MayChangePropertyAtActiveSkillAttackHasNoBase(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;  
            // Each recorded entry is reversed with -_arg2, including dead armies, unlike RollBack
            // in MayChangePropertyAtAction.
            if (_targets != null)
            {
                foreach (Army obj in _targets)
                {
                    obj.ChangeProperty(_arg3, -_arg2);
                }
            }
            base.Detach(target);
        }

        public  void OnEventActiveSkillEnd(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEndEventArgs args)
        {
            // Outside the window set at construction, the event is ignored.
            if (_createTime < Time.time)
            {                
                return;
            }
            
            int rand = Utils.Random(0, 100);
            if (_arg0 <= rand)
            {
                return;
            }

            // Sign-aware cap: with _arg2 = -10 and _arg4 = -30, triggers run at 0, -10 and -20 and
            // stop once the sum reaches -30.
            if(_currentValue > 0 && _currentValue >= _arg4)
            {
                return;
            }
            if(_currentValue < 0 && _currentValue <= _arg4)
            {
                return;
            }
            // 设置有效目标
            SetReferenceArmy(sender, args, _mReferenceArmyType);         

            // A fresh list per trigger keeps this trigger's targets apart from the recorded
            // _targets, which are only ever appended to.
            List<Army> targets = new List<Army>();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref targets, _mRangeContext, _mTargetArmyType, _mSize);
            // Counted once per trigger, regardless of the number of targets.
            _currentValue += _arg2;
            foreach (Army obj in targets)
            {
                obj.ChangeProperty(_arg3, _arg2);
                _targets.Add(obj);
                SkillLog.Log("addPropertyPercentSkillNoBase--->--->Id: " + obj.Id + ",Name: " + obj.Cfg.Name + " ,Type: " + _arg3
                                  + ",add: " + _arg2 + ",value: " + obj.getValue(_arg3));
            }
        }
        #endregion
    }
}
