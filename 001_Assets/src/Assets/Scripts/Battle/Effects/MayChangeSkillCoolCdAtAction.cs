/*
 * Effects that, on a chance roll, shift the current cooldown of the active skill on armies picked
 * by range and target rules. The base class stores nine config values and builds one
 * SkillRangeContext. Its Process rolls the chance, sets the reference army, refills the shared
 * _targets list through GetTargetsEx and calls ChangeCurrentCoolCd with _arg2 on each target that
 * has an active skill. MayChangeSkillCoolCdAtNormalAttack runs Process before the target army's
 * normal attack, and MayChangeSkillCoolCdBeNormalAttack runs it before the releaser army receives
 * one. Only a before hook exists, and Detach does not revert the cooldown change.
 */
using System.Collections.Generic;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// Step4:攻击时,法术冷却加速.[receiver most 1]
    /// </summary>
    public class MayChangeSkillCoolCdAtAction : IEffect
    {
        /// <summary>
        /// =Percent.
        /// </summary>
        public int _arg0;

        /// <summary>
        /// =TargetType.
        /// </summary>
        public IEffect.EffectTargetType _arg1;

        /// <summary>
        /// add value.
        /// </summary>
        public int _arg2;

        /// <summary>
        /// Range and targeting settings copied from config; the range type and its two arguments
        /// are also packed into _mRangeContext.
        /// </summary>
        public SkillRangeType _mRangeType;
        public float _mRangeArg1;
        public float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        public int _mSize;
        public IEffect.ReferenceArmyType _mReferenceArmyType;
        /// <summary>
        /// Built once in Init and reused for every target search.
        /// </summary>
        private SkillRangeContext _mRangeContext;
        /// <summary>
        /// Reused across triggers: cleared at the start of each Process and refilled by
        /// GetTargetsEx.
        /// </summary>
        private List<Army> _targets;

        protected MayChangeSkillCoolCdAtAction(
            float arg0, EffectTargetType arg1, SkillRangeType arg3, float arg4, float arg5
            , SkillTargetArmyType arg6, int arg7, ReferenceArmyType referenceArmyType, int arg2)
        {
            Init(arg0, arg1, arg3, arg4, arg5, arg6, arg7, referenceArmyType, arg2);
        }

        /// <summary>
        /// Config list layout: [0] chance as a fraction, [1] target type, [2] range type, [3] and
        /// [4] range arguments, [5] target army type, [6] size, [7] reference army type, [8] the
        /// cooldown change stored in _arg2. The list needs at least nine entries, and the int casts
        /// truncate toward zero.
        /// </summary>
        protected MayChangeSkillCoolCdAtAction(List<float> args)
            : this(args[0], (EffectTargetType)args[1], (SkillRangeType)args[2], args[3], args[4]
            , (SkillTargetArmyType)args[5], (int)args[6], (ReferenceArmyType)args[7], (int)args[8])
        {
        }

        protected void Init(
            float arg0, EffectTargetType arg1, SkillRangeType arg3, float arg4, float arg5
            , SkillTargetArmyType arg6, int arg7, ReferenceArmyType referenceArmyType, int arg2)
        {
            // The fraction becomes a whole percent: 0.5 gives 50 and 0.25 gives 25.
            _arg0 = (int)(arg0 * 100);
            _arg1 = arg1;
            _mRangeType = arg3;
            _mRangeArg1 = arg4;
            _mRangeArg2 = arg5;
            _mTargetArmyType = arg6;
            _mSize = arg7;
            _mReferenceArmyType = referenceArmyType;
            _arg2 = arg2;

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        protected void Process(object sender, Army.SkillEventArgs args)
        {
            // Proceeds only when the roll is below _arg0. With _arg0 = 30, a roll of 29 continues
            // and a roll of 30 returns.
            int ret = Utils.Random(0, 100);
            if (_arg0 <= ret)
                return;

            // Must run before GetTargetsEx, which searches relative to ReferenceArmy.
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // Clearing first keeps armies found by an earlier trigger out of this one.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (Army target in _targets)
            {
                // Null entries and armies without an active skill are skipped; each remaining army
                // has _arg2 passed to ChangeCurrentCoolCd on its active skill.
                if (target != null && target.GetActiveSkill() != null)
                {
                    target.GetActiveSkill().ChangeCurrentCoolCd(_arg2);
                    SkillLog.LogError("MayChangeSkillCoolCdAtAction--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name + " ,AddShiQiValue: " + _arg2);
                }
            }
        }

        public override void Detach(Army target)
        {
            base.Detach(target);
        }
    }

    public sealed class MayChangeSkillCoolCdAtNormalAttack : MayChangeSkillCoolCdAtAction
    {
        public MayChangeSkillCoolCdAtNormalAttack(List<float> args)
            : base(args)
        {
        }

        public static MayChangeSkillCoolCdAtNormalAttack CreateObject(List<float> args)
        {
            return new MayChangeSkillCoolCdAtNormalAttack(args);
        }

        /// <summary>
        /// Hooks TargetArmy, so the roll happens each time the target army is about to make a
        /// normal attack.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                "--->MayChangeSkillCoolCdAtNormalAttack.OnEventPerformSkillBefore.  "
                + ",releaserId: " + args.Releaser.Id
                + " ,releaserName: " + args.Releaser.Cfg.Name
                + " ,targetId: " + args.Target.Id
                + " ,targetName: " + args.Target.Cfg.Name);

            Process(sender, args);
        }

        /// <summary>
        /// Unhooks from TargetArmy before the base detaches; TargetArmy must be the same army as at
        /// Attach.
        /// </summary>
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
            base.Detach(target);
        }
    }

    public sealed class MayChangeSkillCoolCdBeNormalAttack : MayChangeSkillCoolCdAtAction
    {
        public MayChangeSkillCoolCdBeNormalAttack(List<float> args)
            : base(args)
        {
        }

        public static MayChangeSkillCoolCdBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangeSkillCoolCdBeNormalAttack(args);
        }

        /// <summary>
        /// Hooks ReleaserArmy's "being normal-attacked" event rather than TargetArmy, so the roll
        /// happens when the releaser is about to be hit.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
            "--->MayChangeSkillCoolCdBeNormalAttack.OnEventBePerformSkillBefore.  "
            + ",releaserId: " + args.Releaser.Id
            + " ,releaserName: " + args.Releaser.Cfg.Name
            + " ,targetId: " + args.Target.Id
            + " ,targetName: " + args.Target.Cfg.Name);

            Process(sender, args);
        }

        public override void Detach(Army target)
        {
            // Removes the handler from the same ReleaserArmy it was added to before the base
            // detaches.
            ReleaserArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            base.Detach(target);
        }
    }
}
