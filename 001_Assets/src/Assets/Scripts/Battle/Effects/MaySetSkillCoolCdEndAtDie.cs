/*
 * Effect that, when the target of TargetArmy's skill dies during that skill, may end the
 * active-skill cooldown of armies picked by range rules and mark those skills not to reset their
 * cooldown. Before the skill, the victim is stored in _target and earlier hooks are cleared. At
 * the skill's middle event, OnEventArmyDie is hooked on _target. After the skill, ResetState
 * removes the die hook, unless _target is dead, and also removes the cooldown hooks. Detach
 * removes the three skill hooks and the cooldown hooks.
 */
using System.Collections.Generic;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// Step END:小兵被秒,冷却时间结束,不增加shiqi [receiver one]
    /// </summary>
    public sealed class MaySetSkillCoolCdEndAtDie : IEffect
    {
        /// <summary>
        /// =Percent.
        /// </summary>
        public float _arg0;

        /// <summary>
        /// =TargetType.
        /// </summary>
        public EffectTargetType _arg1;

        /// <summary>
        /// Range settings are fixed at construction and packed into _mRangeContext.
        /// </summary>
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;

        private SkillRangeContext _mRangeContext;
        /// <summary>
        /// Armies whose cooldown was ended on the last death, kept so ResetState and Detach can
        /// remove the hooks added to their skills.
        /// </summary>
        public List<Army> _targets;
        /// <summary>
        /// The target of the skill TargetArmy is performing, taken from the before event.
        /// </summary>
        private Army _target;

        /// <summary>
        /// Config list layout: [0] chance as a fraction, [1] target type, [2] range type, [3] and
        /// [4] range arguments, [5] target army type, [6] size, [7] reference army type. At least
        /// eight entries are needed.
        /// </summary>
        public MaySetSkillCoolCdEndAtDie(List<float> args)
        {
            // Truncated to a whole percent through int, then kept as a float: 0.5 gives 50.
            _arg0 = (int)(args[0] * 100);
            _arg1 = (EffectTargetType)args[1];
            _mRangeType = (SkillRangeType)args[2];
            _mRangeArg1 = args[3];
            _mRangeArg2 = args[4];
            _mTargetArmyType = (SkillTargetArmyType)args[5];
            _mSize = (int)args[6];
            _mReferenceArmyType = (ReferenceArmyType)args[7];

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        public static MaySetSkillCoolCdEndAtDie CreateObject(List<float> args)
        {
            return new MaySetSkillCoolCdEndAtDie(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            TargetArmy.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
            TargetArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
        }

        private void ResetState()
        {
            // A dead target's die handler is left in place.
            if (_target != null && !_target.IsDead())
            {
                _target.EventArmyDie -= OnEventArmyDie;
            }
            if (_targets != null)
            {
                foreach (Army target in _targets)
                {
                    if (target != null && target.GetActiveSkill() != null)
                    {
                        target.GetActiveSkill().IsContinueAttackNotResetCd -= AskIsContinueAttackNotResetCd;
                    }
                }
            }
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            _target = args.Target;
            ResetState();
        }

        /// <summary>
        /// Hooked only at the middle step, so a death of _target before this point does not reach
        /// OnEventArmyDie.
        /// </summary>
        public void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            _target.EventArmyDie += OnEventArmyDie;
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            ResetState();   
        }

        /// <summary>
        /// Unhooks the three skill events and the cooldown hooks from the armies still held in
        /// _targets.
        /// </summary>
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
            TargetArmy.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            TargetArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
            if (_targets != null)
            {
                foreach (Army targetA in _targets)
                {
                    if (targetA != null && targetA.GetActiveSkill() != null)
                    {
                        targetA.GetActiveSkill().IsContinueAttackNotResetCd -= AskIsContinueAttackNotResetCd;
                    }
                }
            }

            base.Detach(target);
        }

        private void OnEventArmyDie(object sender, Army.SkillEventArgs args)
        {
            // Continues only when the roll is below _arg0, for example below 50 for a 0.5 chance.
            int ret = Utils.Random(0, 100);
            if (_arg0 <= ret)
                return;

            SetReferenceArmy(sender, args, _mReferenceArmyType);

            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (Army target in _targets)
            {
                if (target != null && target.GetActiveSkill() != null)
                {
                    target.GetActiveSkill().SetCurrentSkillCoolCdEnd();

                    // The hook stays until the next ResetState, normally at the after event of the
                    // same skill.
                    target.GetActiveSkill().IsContinueAttackNotResetCd += AskIsContinueAttackNotResetCd;
                }
            }
        }

        /// <summary>
        /// Always answers yes, so each skill it is hooked to is told not to reset its cooldown.
        /// </summary>
        public bool AskIsContinueAttackNotResetCd()
        {
            return true;
        }
    }
}
