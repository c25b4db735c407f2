/*
 * Base for the chance-driven HP effects. It parses eleven positional floats into a percent chance,
 * target kind, ratio, property, heal-or-damage flag and range and target-selection settings, and
 * builds one shared range context and target list. It subscribes to nothing itself: each subclass
 * hooks its own event in Attach and, in its handler, rolls the chance, selects targets and changes
 * their HP.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using GameServer.Proto.Commom;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public class MayChangeHpAtAction : IEffect
    {
        /// <summary>
        /// Holds a whole-number percent even though typed float, since the constructor truncates
        /// args[0] * 100.
        /// </summary>
        public float _arg0; //概率
        public EffectTargetType _arg1;
        public float _arg2; //损失百分比
        public ArmyPropertyType _arg3;  //损失属性 (当攻击力时，完全按照原在对战中实现的方式攻击力)
        /// <summary>
        /// True only when (int)args[4] is 1: 1.0 or 1.7 give true, 0 or 2 give false.
        /// </summary>
        public bool _IsAdd; //是否加血

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        public readonly int _mSize;
        public readonly ReferenceArmyType _mReferenceArmyType;
        public List<Army> _targets;
        public SkillRangeContext _mRangeContext;
        /// <summary>
        /// Needs at least eleven entries; index 4 is the heal flag and the range settings start at
        /// index 5.
        /// </summary>
        public MayChangeHpAtAction(List<float> args)
        {
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)(int)args[1];
            _arg2 = args[2];
            _arg3 = (ArmyPropertyType)(int)args[3];
            _IsAdd = (int)args[4] == 1;
            _mRangeType = (SkillRangeType)(int)args[5];
            _mRangeArg1 = args[6];
            _mRangeArg2 = args[7];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[8];
            _mSize = (int)args[9];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[10];


            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        /// <summary>
        /// Only passes through to the base; subclasses add their own subscriptions on top.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }
        public override void Detach(Army target)
        {
            base.Detach(target);

        }
    }
}
