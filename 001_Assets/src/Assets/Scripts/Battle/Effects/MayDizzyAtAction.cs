/*
 * Chance-based stun effects that keep one timed stun window per effect instance. The base class
 * holds the config. Its Process finds targets around the reference army, stuns each with
 * Dizzy(ReleaserArmy) and records them in _targets. RollBack calls Dizzy(null) on the living
 * recorded armies, empties the list and restores the base duration. Each subclass rolls the chance
 * in its event handler, then either opens a window by registering OnTick with the Battle singleton
 * and stamping _mStartTime, or lengthens _mLastDuration if a window is already open. OnTick closes
 * the window once tick time passes _mStartTime + _mLastDuration, and Detach also rolls back.
 */
using System.Collections.Generic;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// StepN:攻击时,眩晕.[检测次数:无限>> 回滚前]
    /// </summary>
    public class MayDizzyAtAction : IEffect
    {
        /// <summary>
        /// =Percent.
        /// </summary>
        public int _Percent;

        /// <summary>
        /// =TargetType.
        /// </summary>
        public EffectTargetType _TargetType;

        /// <summary>
        /// 眩晕持续时间.
        /// </summary>
        public float _mLastDuration;

        private SkillRangeType _mRangeType;
        private float _mRangeArg1;
        private float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        private int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        /// <summary>
        /// Each army stunned in the current window, without duplicates, so RollBack reaches each
        /// one once.
        /// </summary>
        private List<Army> _targets;
        /// <summary>
        /// Combat time at which the current stun window opened; 0 means no window is open.
        /// </summary>
        protected float _mStartTime;
        /// <summary>
        /// Configured stun length; _mLastDuration is reset to it after each rollback.
        /// </summary>
        protected float _mBaseDuration;

        protected MayDizzyAtAction(
            float arg0, EffectTargetType arg1, float duration
            , SkillRangeType rangeType, float rangeArg1, float rangeArg2
            , SkillTargetArmyType targetArmyType, int size
            , ReferenceArmyType referenceArmyType)
        {
            Init(arg0, arg1, duration, rangeType, rangeArg1, rangeArg2, targetArmyType, size, referenceArmyType);
        }

        /// <summary>
        /// Config list layout: [0] chance as a fraction, [1] target type, [2] stun duration, [3]
        /// range type, [4] and [5] range arguments, [6] target army type, [7] size, [8] reference
        /// army type. At least nine entries are required.
        /// </summary>
        protected MayDizzyAtAction(List<float> args)
            : this(args[0], (EffectTargetType)args[1], args[2]
            , (SkillRangeType)args[3], args[4], args[5]
            , (SkillTargetArmyType)args[6], (int)args[7], (ReferenceArmyType)args[8])
        {
        }

        protected void Init(
            float arg0, EffectTargetType arg1, float duration
            , SkillRangeType rangeType, float rangeArg1, float rangeArg2
            , SkillTargetArmyType targetArmyType, int size
            , ReferenceArmyType referenceArmyType)
        {
            // Stored as a whole percent: 0.25 becomes 25.
            _Percent = (int)(arg0 * 100);
            _TargetType = arg1;
            _mLastDuration = duration;
            _mBaseDuration = duration;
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
            _targets = new List<Army>();
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        /// <summary>
        /// No chance roll happens here; the subclasses roll before calling it.
        /// </summary>
        protected void Process(object sender, Army.SkillEventArgs args)
        {
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // A fresh list per call, so the armies found now are merged into _targets instead of
            // replacing armies stunned earlier in the same window.
            List<Army> found = new List<Army>();
            GetTargetsEx(ReferenceArmy, args, _TargetType, ref found, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (Army target in found)
            {
                // Already-recorded armies are not added again, but Dizzy is still called on every
                // army found.
                if (!_targets.Contains(target))
                    _targets.Add(target);
                target.Dizzy(ReleaserArmy);

                SkillLog.Log("MayDizzyAtAction--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name + ",眩晕，" + Time.time);
            }
        }

        /// <summary>
        /// 清除缓冲生成的记录操作.
        /// </summary>
        protected void RollBack()
        {
            if (_targets != null)
            {
                foreach (Army target in _targets)
                {
                    if (target.IsDead())
                        continue;
                    // Dizzy(null) is the counterpart of the Dizzy(ReleaserArmy) call in Process;
                    // dead armies are left alone.
                    target.Dizzy(null);
                    SkillLog.Log("MayDizzyAtAction--->--->Id: " + target.Id + ",Name: " + target.Cfg.Name + ",眩晕,detachTime: " + Time.time);
                }
                _targets.Clear();
            }
            // The next window starts again at the configured length.
            _mLastDuration = _mBaseDuration;
        }

        public override void Detach(Army target)
        {
            // Rolling back first means no army stays recorded by this effect when the base
            // detaches.
            RollBack();
            base.Detach(target);
        }
    }

    public sealed class MayDizzyAtNormalAttack : MayDizzyAtAction
    {
        public MayDizzyAtNormalAttack(List<float> args)
            : base(args)
        {

        }

        public static MayDizzyAtNormalAttack CreateObject(List<float> args)
        {
            return new MayDizzyAtNormalAttack(args);
        }

        /// <summary>
        /// Hooks the target army's normal attack. Resetting _mStartTime to 0 makes a reattached
        /// effect start with no open window.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
            _mStartTime = 0;
        }

        public void OnEventPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            int ret = Utils.Random(0, 100);
            if (_Percent <= ret)
                return;

            // The first successful roll opens a window and starts the ticker.
            if (_mStartTime <= 0)
            {
                Singleton<Battle>.Instance.AddTicker(OnTick);
                _mStartTime = Battle.DurationTimeOfCombat;
            }
            else
            {
                // Extends the window so it ends one base duration after this hit, measured from
                // the unchanged start. With base 2, start 10 and a hit at 11.5, _mLastDuration
                // becomes 3.5 and the window ends at 13.5.
                _mLastDuration = Battle.DurationTimeOfCombat - _mStartTime + _mBaseDuration;
            }

            Process(sender, args);
        }

        private void OnTick(float time)
        {
            // Closes the window: the ticker is removed, the stunned armies are rolled back, and
            // _mStartTime returns to 0 so the next hit opens a new window.
            if (time > _mStartTime + _mLastDuration)
            {
                Singleton<Battle>.Instance.RemoveTicker(OnTick);
                RollBack();
                _mStartTime = 0;
            }
        }

        /// <summary>
        /// Removes the event handler and the ticker; the base Detach then runs RollBack.
        /// </summary>
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            Singleton<Battle>.Instance.RemoveTicker(OnTick);
            base.Detach(target);
        }
    }

    public sealed class MayDizzyBeNormalAttack : MayDizzyAtAction
    {
        public MayDizzyBeNormalAttack(List<float> args)
            : base(args)
        {

        }

        public static MayDizzyBeNormalAttack CreateObject(List<float> args)
        {
            return new MayDizzyBeNormalAttack(args);
        }

        /// <summary>
        /// Hooks the target army's "being normal-attacked" event, and resetting _mStartTime clears
        /// any open-window state.
        /// </summary>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventBePerformNormalSkillBefore += OnEventBePerformNormalSkillBefore;
            _mStartTime = 0;
        }

        public void OnEventBePerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            int ret = Utils.Random(0, 100);
            if (_Percent <= ret)
                return;

            if (_mStartTime <= 0)
            {
                Singleton<Battle>.Instance.AddTicker(OnTick);
                _mStartTime = Battle.DurationTimeOfCombat;
            }
            else
            {
                // The remaining time of the open window, floored at 0, with the base duration
                // added. With start 10, _mLastDuration 2 and a hit at 10.5, the remaining 1.5
                // gives 3.5, so the window ends at 13.5. A hit after the end time but before the
                // next tick gives diff 0, so _mLastDuration equals the base.
                float diff = _mLastDuration - (Battle.DurationTimeOfCombat - _mStartTime);
                if (diff <= 0)
                    diff = 0;

                _mLastDuration = diff + _mBaseDuration;
            }

            Process(sender, args);
        }

        /// <summary>
        /// Same closing rule as the attacking variant: remove the ticker, roll back, and clear
        /// _mStartTime.
        /// </summary>
        private void OnTick(float time)
        {
            if (time > _mStartTime + _mLastDuration)
            {
                Singleton<Battle>.Instance.RemoveTicker(OnTick);
                RollBack();
                _mStartTime = 0;
            }
        }

        /// <summary>
        /// Removes the handler and the ticker before the base Detach rolls back the stunned armies.
        /// </summary>
        public override void Detach(Army target)
        {
            TargetArmy.EventBePerformNormalSkillBefore -= OnEventBePerformNormalSkillBefore;
            Singleton<Battle>.Instance.RemoveTicker(OnTick);
            base.Detach(target);
        }
    }
}
