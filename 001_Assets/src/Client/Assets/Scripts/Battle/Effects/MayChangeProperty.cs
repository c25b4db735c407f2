/*
 * Base class for effects that, on a chance and within a time window, add a fixed amount to one
 * army property on chosen targets and undo it later. Subclasses subscribe to an event and call
 * Process. Process checks the window, the roll and a running cap, then applies _arg2 to each
 * target and records it. RollBack, run by Detach, subtracts the same amount once for every
 * recorded application on living targets.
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
    public class MayChangePropertyAtAction : IEffect
    {
        #region Public member

        public int _arg0;// 触发概率*100
        public EffectTargetType _arg1;
        public float _arg2; 
        public ArmyPropertyType _arg3;
        public float _arg4;
        public float _arg5;        
        private SkillRangeType _mRangeType;
        private float _mRangeArg1;
        private float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        private int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        /// <summary>
        /// _createTime holds the end of the trigger window: Init sets it to _arg5 seconds after
        /// construction.
        /// </summary>
        public float _createTime;
        private List<Army> _targets;

        /// <summary>
        /// _currentValue sums _arg2 over all triggers and is compared with the cap _arg4.
        /// </summary>
        private float _currentValue;
        #endregion

        #region Ctor

        protected MayChangePropertyAtAction(float arg0, EffectTargetType arg1, float arg2, ArmyPropertyType arg3, float arg4, float arg5, SkillRangeType rangeType, float rangeArg1, float rangeArg2,SkillTargetArmyType targetArmyType, int size, ReferenceArmyType referenceArmyType)
        {
            Init(arg0, arg1, arg2, arg3, arg4, arg5, rangeType, rangeArg1, rangeArg2, targetArmyType, size, referenceArmyType);
        }
        /// <summary>
        /// Maps indices 0 to 11 of the argument list onto Init in order; a list with fewer entries
        /// throws.
        /// </summary>
        protected MayChangePropertyAtAction(List<float> args):
            this((float)args[0], (EffectTargetType)(int)args[1], (float)args[2], (ArmyPropertyType)(int)args[3], (float)args[4], (float)args[5],
                (SkillRangeType)(int)args[6], (float)args[7], (float)args[8],(SkillTargetArmyType)(int)args[9], (int)args[10], (ReferenceArmyType)(int)args[11])
        {
        }

        protected void Init(float arg0, EffectTargetType arg1, float arg2, ArmyPropertyType arg3, float arg4, float arg5, SkillRangeType rangeType, float rangeArg1, float rangeArg2, SkillTargetArmyType targetArmyType, int size, ReferenceArmyType referenceArmyType)
        {            
            // The chance is stored as an integer percentage, so 0.2 becomes 20.
            _arg0 = (int)(arg0 * 100);
            _arg1 = arg1;
            _arg2 = arg2;
            _arg3 = arg3;
            _arg4 = arg4;
            _arg5 = arg5;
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
            _createTime = _arg5 + Time.time;
            _currentValue = 0.0f;
            _targets = new List<Army>();
        }

        #endregion

        #region Public methods
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        /// <summary>
        /// Attach does not call this; a subclass handler passes its event here.
        /// </summary>
        protected void Process(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args)
        {
            if (_createTime < Time.time)
            {                
                return;
            }
            
            int rand = Utils.Random(0, 100);
            if (_arg0 <= rand)
            {
                return;
            }

            // The cap follows the sign of the sum. With _arg2 = 5 and _arg4 = 15, triggers are
            // allowed at 0, 5 and 10 and blocked at 15; negative values mirror this. At 0 neither
            // check applies, so the first trigger always passes.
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

            List<Army> targets = new List<Army>();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref targets, _mRangeContext, _mTargetArmyType, _mSize);
            // The sum grows once per trigger even if no targets were found, while each found
            // target gets the full _arg2.
            _currentValue += _arg2;
            foreach (Army target in targets)
            {
                target.ChangeProperty(_arg3, _arg2);
                // An army hit by several triggers is recorded once per hit, which lets RollBack
                // reverse each application separately.
                _targets.Add(target);
                SkillLog.Log("addPropertyPercent--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name + " ,Type: " + _arg3
                                  + ",add: " + _arg2 + ",value: " + target.getValue(_arg3) + ",attachTime: "+Time.time);
            }
        }

        public void RollBack()
        {   
            if (_targets != null)
            {
                foreach (Army target in _targets)
                {
                    // Dead armies are skipped, and their entries are dropped by the Clear below.
                    if (target.IsDead())
                    {
                        continue;
                    }
                    target.ChangeProperty(_arg3, -_arg2);
                    SkillLog.Log("addPropertyPercent--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name + " ,Type: " + _arg3
                                      + ",add: " + _arg2 + ",value: " + target.getValue(_arg3) + ",detachTime: " + Time.time);
                }
                _targets.Clear();
            }
        }
        public override void Detach(Army target)
        {
            RollBack();
            base.Detach(target);
        }

        #endregion
    }
}
