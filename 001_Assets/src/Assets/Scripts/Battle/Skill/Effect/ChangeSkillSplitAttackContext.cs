/*
 * While attached, replaces the split-attack context of the target army's normal skill. The
 * constructor builds, once, a select condition and a range context from seven args and adjusts the
 * condition through PublicFunExt.AdjustSelectCondition. It stores both in a single
 * SplitAttackContext. Attach hands that same object to the target's normal skill, and Detach hands
 * it null. Both steps are logged with the split size.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSkillSplitAttackContext : IEffect
    {
        /// <summary>
        /// Built once in the constructor and shared by every Attach of this instance.
        /// </summary>
        private SplitAttackContext _mContext;

        private SkillTargetType _mTargetType;
        private SkillTargetSelect _mTargetSelect;

        private SkillRangeType _mRangeType;
        private float _mRangeArg1;
        private float _mRangeArg2;
        private SkillTargetArmyType _mTargetArmyType;
        private int _mSize;

        /// <summary>
        /// Args layout: 0 target type, 1 target select, 2 range type, 3 and 4 range args, 5 target
        /// army type, 6 size. The last is logged as SplitAttackNum, so at least seven elements are
        /// required.
        /// </summary>
        public ChangeSkillSplitAttackContext(List<float> args)
        {
            _mTargetType = (cfg.SkillTargetType)(int)args[0];
            _mTargetSelect = (cfg.SkillTargetSelect)(int)args[1];
            _mRangeType = (cfg.SkillRangeType)(int)args[2];
            _mRangeArg1 = args[3];
            _mRangeArg2 = args[4];
            _mTargetArmyType = (cfg.SkillTargetArmyType)(int)args[5];
            _mSize = (int)args[6];

            SkillSelectCondition condition = new SkillSelectCondition();
            condition.TargetSelect = _mTargetSelect;
            condition.TargetType = _mTargetType;
            condition.TargetSize = _mSize;
            condition.TargetArmyType = _mTargetArmyType;
            SkillRangeContext rangeContext = new SkillRangeContext();
            rangeContext.RangeType = _mRangeType;
            rangeContext.Arg1 = _mRangeArg1;
            rangeContext.Arg2 = _mRangeArg2;

            _mContext = new SplitAttackContext();
            _mContext.SelectCondition = condition;
            _mContext.RangeContext = rangeContext;
            // Runs after every condition field has been set, so the adjustment sees the complete
            // condition.
            PublicFunExt.AdjustSelectCondition(_mContext.SelectCondition);
        }

        public static ChangeSkillSplitAttackContext CreateObject(List<float> args)
        {
            return new ChangeSkillSplitAttackContext(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            // TargetArmy and ReleaserArmy are read only after base.Attach has run.
            base.Attach(releaser, target, skill);
            TargetArmy.GetNormalSkill().ChangeSplitAttackContext(_mContext);


            SkillLog.LogError("ChangeSkillSplitAttackContext Attach ReleaserId: " + ReleaserArmy.Id + ",ReleaserName: " + ReleaserArmy.Name + ", TargetId: " + TargetArmy.Id +
                ",TargetName: " + TargetArmy.Name + ",SplitAttackNum: " + _mSize+",AttachTime: "+Time.time);
        }

        public override void Detach(Army target)
        {
                    
            // When TargetArmy is null, the normal skill is left as it is and only an error is
            // logged; base.Detach runs in both branches.
            if(TargetArmy!=null){
            TargetArmy.GetNormalSkill().ChangeSplitAttackContext(null);

            SkillLog.LogError("ChangeSkillSplitAttackContext Detach ReleaserId: " + ReleaserArmy.Id + ",ReleaserName: " + ReleaserArmy.Name + ", TargetId: " + TargetArmy.Id +
                ",TargetName: " + TargetArmy.Name + ",SplitAttackNum: " + _mSize+ ",DetachTime: " + Time.time);
            }
            else
            {
                SkillLog.LogError("ChangeSkillSplitAttackContext detach find releaer is null. " + DumpInfo());
            }
            base.Detach(target);
        }
    }
}
