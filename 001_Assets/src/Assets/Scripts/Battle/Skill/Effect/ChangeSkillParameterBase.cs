/*
 * Base for effects that change range and target-selection settings of the target army's active
 * skill. The constructor reads a skill id and then (index, parameter type, value) triples. Attach,
 * when the target has an active skill, hands that skill to the virtual ChangeSkillParameters.
 * ChangeParameter maps a parameter type to the range-context or select-condition field it writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public class ChangeSkillParameterBase : IEffect
    {
        protected readonly int _arg0;  //技能编号(不管技能的等级什么的)   
        protected List<SkillParameter> _parameters;  //需要修改的技能参数   

        public ChangeSkillParameterBase(List<float> args)
        {
            _parameters = new List<SkillParameter>();

            // 技能认证Id
            _arg0 = (int)args[0];
            // A triple is read only while all three elements remain: 7 args give the id plus two
            // triples, while 6 args give one triple and leave two elements unused.
            var index = 1;
            while (index + 2 < args.Count)
            {
                _parameters.Add(new SkillParameter
                {
                    Index = (int)args[index++],
                    Type = (SkillParameterType)(int)args[index++],
                    Value = args[index++]
                });
            }
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            if (target != null && target.GetActiveSkill() != null)
            {
                base.Attach(releaser, target, skill);
                ChangeSkillParameters(target.GetActiveSkill());
            }
        }

        /// <summary>
        /// Empty here, so unless a derived class overrides it, Attach changes nothing beyond
        /// base.Attach.
        /// </summary>
        public virtual void ChangeSkillParameters(Skill skill)
        {

        }

        protected void ChangeParameter(SkillParameterType parameterType, float value, cfg.SkillSelectCondition condition,
            cfg.SkillRangeContext rangeContext)
        {
            // Types not listed leave both objects untouched.
            switch (parameterType)
            {
                    //--------------------------------RangeContext--------------------------------
                case SkillParameterType.RangeType:
                    // The float is truncated to int before the enum cast, so 2.9 selects value 2.
                    rangeContext.RangeType = (cfg.SkillRangeType)(int)value;
                    break;
                case SkillParameterType.RangeArg1:
                    rangeContext.Arg1 = value;
                    break;
                case SkillParameterType.RangeArg2:
                    rangeContext.Arg2 = value;
                    break;
                    //--------------------------------SelectCondition--------------------------------
                case SkillParameterType.EffectTargetType:
                    // Only this case writes the select condition, and the range context is not
                    // touched.
                    condition.TargetType = (cfg.SkillTargetType)(int)value;
                    break;
            }
        }

        protected struct SkillParameter
        {
            public int Index; // 技能效果参数索引
            public SkillParameterType Type; // 参数类型
            public float Value;    // 值
        }
    }
}
