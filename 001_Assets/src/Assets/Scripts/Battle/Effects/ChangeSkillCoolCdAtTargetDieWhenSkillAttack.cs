/*
 * Changes the active-skill cooldowns of armies picked around a reference army whenever the target
 * of one of the releaser's skills dies. Attach hooks the releaser's before, middle and after skill
 * events. The middle event records the skill's target and subscribes to its death event, and the
 * after event unsubscribes if that target is still alive. A death runs OnEventDie, which gathers
 * targets with the range settings built in the constructor and adds _mChangeValue to each target's
 * active-skill cooldown.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSkillCoolCdAtTargetDieWhenSkillAttack : IEffect
    {
        private readonly EffectTargetType _mTargetType;
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        public readonly int _mSize;
        private readonly int _mChangeValue;
        private readonly ReferenceArmyType _mReferenceArmyType;

        public System.Collections.Generic.List<BattleLogic.Army> _targets;
        public SkillRangeContext _mRangeContext;


        private BattleLogic.Army _releaser;
        private BattleLogic.Army _target;

        /// <summary>
        /// Reads eight arguments in order: target type, range type, two range args, target army
        /// type, size, reference army type and change value. args needs at least eight entries, or
        /// the indexer throws.
        /// </summary>
        public ChangeSkillCoolCdAtTargetDieWhenSkillAttack(System.Collections.Generic.List<float> args)
        {
            _mTargetType = (EffectTargetType) ((int) args[0]);
            _mRangeType = (SkillRangeType) ((int) args[1]);
            _mRangeArg1 = args[2];
            _mRangeArg2 = args[3];
            _mTargetArmyType = (SkillTargetArmyType)((int)args[4]);
            _mSize = (int)args[5];
            _mReferenceArmyType = (ReferenceArmyType)((int)args[6]);
            _mChangeValue = (int)args[7];
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _targets = new System.Collections.Generic.List<BattleLogic.Army>();
            ResetState();
        }

        public static ChangeSkillCoolCdAtTargetDieWhenSkillAttack CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSkillCoolCdAtTargetDieWhenSkillAttack(args);
        }

        private void ResetState()
        {
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            _releaser = releaser;
            _releaser.EventPerformSkillBefore += OnEventPerformSkillBefore;
            _releaser.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
            _releaser.EventPerformSkillAfter += OnEventPerformSkillAfter;
        }

        public void OnEventPerformSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            ResetState();
        }

        public void OnEventPerformSkillMiddle(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // _target is overwritten on each middle event, so the after-event check only sees the
            // latest target.
            _target = args.Target;
            _target.EventArmyDie += OnEventDie;
        }

        public void OnEventPerformSkillAfter(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // 释放技能时，技能目标没有死亡
            if (null != _target && !_target.IsDead())
            {
                _target.EventArmyDie -= OnEventDie;
            }
        }

        public void OnEventDie(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            // ReferenceArmy is set from the death event's sender and args according to
            // _mReferenceArmyType; GetTargetsEx then searches from that army.
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // The list is reused across deaths, so it is cleared first to drop the armies found
            // last time.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _mTargetType, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);


            foreach (var target in _targets)
            {
                // Null entries and armies without an active skill are skipped; every other target
                // gets _mChangeValue added to its current cooldown.
                if (null == target || null ==target.GetActiveSkill())
                {
                    continue;
                }
                target.GetActiveSkill().ChangeCurrentCoolCd(_mChangeValue);
            }
        }

        public override void Detach(BattleLogic.Army target)
        {
            // Relies on _releaser having been set by Attach.
            _releaser.EventPerformSkillBefore -= OnEventPerformSkillBefore;
            _releaser.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            _releaser.EventPerformSkillAfter -= OnEventPerformSkillAfter;
            base.Detach(target);
        }
    }

}
