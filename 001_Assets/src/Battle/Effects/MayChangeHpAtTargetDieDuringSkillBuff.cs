/*
 * Keeps a time-limited watch on the army the releaser last hit with a skill. If that army dies
 * while watched, the configured chance is rolled and selected armies are healed or damaged as in
 * the MayChangeHpAtAction handlers. Attach subscribes to the releaser's EventPerformSkillAfter,
 * not the target army's; each such event moves the die subscription to args.Target and starts a
 * delay timer if none is pending. OnTimeOut or Detach ends the watch by stopping the timer and
 * unsubscribing from the watched army, with _target and _mTimerId shared between these handlers.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using GameServer.Proto.Commom;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangeHpAtTargetDieDuringSkillBuff : IEffect
    {
        public float _arg0; //概率
        public EffectTargetType _arg1;
        public float _arg2; //损失百分比
        public ArmyPropertyType _arg3;  //损失属性 (当攻击力时，完全按照原在对战中实现的方式攻击力)
        public bool _IsAdd; //是否加血

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public SkillTargetArmyType _mTargetArmyType;
        /// <summary>
        /// Length of the watch window passed to TimeUtil.DelayCall, read from args[11].
        /// </summary>
        public float _mDuration;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        public List<Army> _targets;
        private Army _releaser;
        private Army _target;
        /// <summary>
        /// -1 means no timer is pending; any other value is the id returned by DelayCall.
        /// </summary>
        private int _mTimerId = -1;
        /// <summary>
        /// Same layout as MayChangeHpAtAction's eleven entries, plus the duration at index 11, so
        /// twelve are needed.
        /// </summary>
        public MayChangeHpAtTargetDieDuringSkillBuff(List<float> args)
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
            _mDuration = args[11];

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _targets = new List<Army>();
        }
        public static MayChangeHpAtTargetDieDuringSkillBuff CreateObject(List<float> args)
        {
            return new MayChangeHpAtTargetDieDuringSkillBuff(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Stored because Detach unsubscribes through this field rather than through its
            // parameter.
            _releaser = releaser;
            _releaser.EventPerformSkillAfter += OnEventPerformSkillAfter;
        }
        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            // Drops the previous army's die handler first, so at most one army is watched at a
            // time.
            if (_target != null)
            {
                _target.EventArmyDie -= OnEventDie;
            }
            _target = args.Target;
            _target.EventArmyDie += OnEventDie;
            // Does not restart a pending timer: if a skill at time 0 opens a 5-unit window and
            // another lands at 3, the watch on the new target still ends at 5.
            StartTimer();
        }
        public void OnEventDie(object sender, Army.SkillEventArgs args)
        {
            // Proceeds only when the roll is below _arg0.
            int randValue = Utils.Random(0, 100);
            if (_arg0 <= randValue)
            {
                return;
            }

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var t in _targets)
            {
                int hpChange = 0;
                if (_IsAdd)
                {
                    hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, t, _arg3, _arg2);
                }
                else
                {
                    hpChange = DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy, t, _arg3, _arg2);
                }
                t.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);
                // Breaks out if the shared list was emptied during the HP change.
                if (_targets == null || _targets.Count == 0)
                {
                    break;
                }
            }
        }
        public override void Detach(Army target)
        {
            // Stops the timer and removes the watched army's die handler, but only while that army
            // is not dead.
            _releaser.EventPerformSkillAfter -= OnEventPerformSkillAfter;
            StopTimer();
            if (_target != null)
            {
                if (!_target.IsDead())
                {
                    _target.EventArmyDie -= OnEventDie;
                }
            }
            base.Detach(target);
        }

        private void StartTimer()
        {
            // This guard means repeated skills within one window never stack timers.
            if (_mTimerId == -1)
            {
                _mTimerId = TimeUtil.DelayCall(_mDuration, OnTimeOut, new object[0]);
            }
        }
        private void StopTimer()
        {
            // Resetting to -1 lets the next skill start a new window.
            TimeUtil.CancelCall(_mTimerId);
            _mTimerId = -1;
        }
        /// <summary>
        /// Ends the watch window. _target stays set, so the next skill first unsubscribes from it
        /// again; a dead watched army is not unsubscribed here, as in Detach.
        /// </summary>
        private void OnTimeOut(object[] args)
        {
            StopTimer();
            if (_target != null)
            {
                if (!_target.IsDead())
                {
                    _target.EventArmyDie -= OnEventDie;
                }
            }
        }
    }
}
