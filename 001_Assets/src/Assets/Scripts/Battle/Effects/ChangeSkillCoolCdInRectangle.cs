/*
 * Once, at attach time, changes the active-skill cooldown of non-soldier armies found in a
 * rectangle around a reference army. The constructor reads eight arguments and builds a
 * rectangular range context. Attach sets the reference army, collects armies with GetTargetsEx and
 * adds _arg0 to each one's current cooldown. Detach only calls base.Detach, so the cooldown
 * changes remain.
 */
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public class ChangeSkillCoolCdInRectangle : IEffect
    {
        public int _arg0;
        private readonly float _mWidth;
        private readonly float _mLength;
        private readonly EffectTargetType _mTargetType;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly SkillTargetSelect _mTargetSelect;
        private readonly int _mCount;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mSkillRangeContext;

        /// <summary>
        /// The args order is amount, width, length, target type, target army type, target select,
        /// count and reference army type.
        /// </summary>
        public ChangeSkillCoolCdInRectangle(System.Collections.Generic.List<float> args)
        {
            _arg0 = (int) args[0];
            _mWidth = args[1];
            _mLength = args[2];
            _mTargetType = (EffectTargetType) (int) args[3];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[4];
            _mTargetSelect = (SkillTargetSelect)(int)args[5];
            _mCount = (int)args[6];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[7];
            _mSkillRangeContext = new SkillRangeContext();
            // Length goes to Arg1 and width to Arg2, the reverse of their order in args.
            _mSkillRangeContext.RangeType = SkillRangeType.RectangleArea;
            _mSkillRangeContext.Arg1 = _mLength;
            _mSkillRangeContext.Arg2 = _mWidth;
        }

        public static ChangeSkillCoolCdInRectangle CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSkillCoolCdInRectangle(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            // Attach has no event args of its own, so one is built from releaser, target and skill
            // for this call and the next.
            SetReferenceArmy(ReleaserArmy, new BattleLogic.Army.SkillEventArgs(releaser, target, skill), _mReferenceArmyType);

            System.Collections.Generic.List<BattleLogic.Army> armys = new System.Collections.Generic.List<BattleLogic.Army>();
            // GetTargetsEx fills armys through ref, starting from ReferenceArmy and using the
            // rectangle context, _mTargetType, _mTargetArmyType and _mCount.
            GetTargetsEx(ReferenceArmy, new BattleLogic.Army.SkillEventArgs(releaser, target, skill), _mTargetType, ref armys, _mSkillRangeContext, _mTargetArmyType, _mCount);
            foreach (BattleLogic.Army army in armys)
            {
                //士兵不计算在内
                if (0 == army.SoliderId)
                {
                    // Armies without an active skill are skipped. With _arg0 = -2, for example,
                    // each remaining army's current cooldown is changed by -2.
                    if (null != army.GetActiveSkill())
                    {
                        army.GetActiveSkill().ChangeCurrentCoolCd(_arg0);
                    }
                }
            }
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }
    }
}
