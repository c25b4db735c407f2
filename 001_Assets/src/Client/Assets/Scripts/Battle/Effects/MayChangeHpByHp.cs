/*
 * On a roll, turns a share of the releaser's maximum HP into damage or healing on chosen targets,
 * and can also charge the releaser that HP. Attach hooks the attached army's mid-skill event and
 * Detach removes the handler. Each event rolls against the trigger chance and computes one base
 * value from the releaser's max HP. It then picks targets from the reference army, optionally
 * takes the base value from the releaser's own HP, and applies damage or healing to each target.
 */
using System;
using Assets.Scripts.Public;
using CampaignMode = Assets.Scripts.Battle;

namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using cfg;
    using GameServer.Proto.Commom;

    // 治疗，伤害会受到治疗和伤害提升，普通攻击治疗/伤害或刺激攻击治疗/伤害时
    // X% 机率触发 伤害/治疗 效果。 伤害/治疗数值根据释放者最大生命值*XX%来算
    // Target 类型0自身，1被攻击玩家，2敌方一个，3敌方全体，4我方一个，5我方全体
    // rangeType 选取范围类型，取值为0时，targetArmyType才生效，其它值时取cfg_skillrangetype表中的配置来决定范围
    // targetArmyType 选取范围， 取值0为前排，1为后排，2为全体，3为死亡
    public sealed class MayChangeHpByHp : IEffect
    {
        #region Private member

        public float _arg0;
        public EffectTargetType _arg1;
        public float _arg2;
        public float _arg3;
        public bool _arg4;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        /// <summary>
        /// _mIsDamage picks real damage when true and healing when false. _arg4 separately decides
        /// whether the releaser pays the HP cost.
        /// </summary>
        public bool _mIsDamage;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        public List<Army> _targets;

        #endregion
       
        #region Ctor

       
        public MayChangeHpByHp(List<float> args)
        {            
            // Twelve entries are read, indices 0 to 11, so a shorter list throws. The chance is
            // scaled and truncated, so 0.255 becomes 25.
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)(int)args[1];
            _arg2 = args[2];
            _arg3 = args[3];
            _arg4 = (int)args[4] == 1;
            _mRangeType = (SkillRangeType)(int)args[5];
            _mRangeArg1 = (float)args[6];
            _mRangeArg2 = (float)args[7];
            _mTargetArmyType = (SkillTargetArmyType)((int)args[8]);
            _mIsDamage = ((int)args[9]) == 1;               
            _mSize = (int)args[10];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[11];

            // The range context is built once here and reused by every GetTargetsEx call.
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();

        }

        #endregion

        #region Public methods
        public static MayChangeHpByHp CreateObject(List<float> args)
        {
            return new MayChangeHpByHp(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            base.Detach(target);
        }

        public void OnEventPerformSkillMiddle(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args)
        {
            int rand = Utils.Random(0, 100);
            if (_arg0 <= rand)
            {
                return;
            }
            // Computed before target selection, from the event's releaser. With hpMax 2000 and
            // _arg2 = 0.15 this is 300, truncated toward zero.
            int baseValue = (int)(args.Releaser.getValue(ArmyPropertyType._1101_hpMax) * _arg2);

            // 设置有效目标
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);                      
            //计算自身伤害
            if(_arg4 == true)
            {
                // The self cost is the negated base value, so the example above takes 300 HP from
                // the releaser however many targets are hit.
                int sub = -1 * baseValue;
                args.Releaser.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, sub);//自身掉血
            }
            //主目标处理
            foreach (var target in _targets)             
            {
                int damageValue = 0;
                if(_mIsDamage == true)//伤害
                {
                    // Both calculations start from the same base value and take _arg3 as their
                    // extra factor, so per-target amounts can differ only through what these
                    // helpers do with each target.
                    damageValue = CampaignMode.DamageCalcUtils.CalcRealDamageWithValue(ReleaserArmy, target, baseValue, _arg3);
                }
                else
                {
                    damageValue = CampaignMode.DamageCalcUtils.CalcZhiLiaoWithValue(ReleaserArmy, target, baseValue, _arg3);
                }

                target.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, damageValue);//主目标伤害或治疗
            
                if(_targets==null || _targets.Count==0)
                {
                    break;
                }
            }
        }
        #endregion
              
    }
}
