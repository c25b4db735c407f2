/*
 * Puts a stacking damage-over-time or heal-over-time in place when a normal attack is about to hit
 * the attached army. After the chance roll, each event adds _arg2 to a strength capped at
 * _mMaxValue. The first accepted event starts a repeating TimeUtil callback and stores the event's
 * releaser, target and skill; later ones push the end time back. OnTickTimer picks targets again
 * on every call and applies the current strength until an army dies or the lifetime ends.
 * CancelTimer then resets everything, and Detach also unsubscribes and cancels.
 */
using Assets.Scripts.Public;
using CampaignMode = Assets.Scripts.Battle;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using UnityEngine;
    // 当被普通攻击时 玩家出血 每一秒进行一次扣血操作forHalfSecond(0.5秒一次的FPS 会产生别人不叠加，自己叠加), 共lastduration秒，一共duavalue%伤害
    public sealed class MayChangeHpPeriodBeNormalAttack : MayChangeHpAtAction
    {
        public MayChangeHpPeriodBeNormalAttack(List<float> args):
            base(args)
        {
            // args[11] to args[13] supply the period (truncated to int), the strength cap and the
            // lifetime. The lifetime is stored both as the fixed base and as the value that later
            // events extend.
            _period = (int)args[11];
            _mMaxValue = args[12];
            _mLastDuration = args[13];
            _mBaseDuration = args[13];
            _tickTimerId = -1;
        }

        public static MayChangeHpPeriodBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangeHpPeriodBeNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;
        }

        public void OnEventBePerformSkillBefore(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args)
        {
            // This log runs before the roll, so every incoming normal attack produces an entry.
            SkillLog.LogError("--->MayChangeHpPeriodBeNormalAttack.OnEventBePerformSkillBefore.  "+
                ",releaserId: "
                +args.Releaser.Id
                +" ,releaserName: "
                +args.Releaser.Cfg.Name
                +" ,targetId: "
                +args.Target.Id
                +" ,targetName: "
                +args.Target.Cfg.Name
                );
            int rand = Utils.Random(0, 100);
            if (_arg0 <= rand)
            {
                return;
            }
          

            if(ReleaserArmy == null)
            {
                return;
            }

            // Example: with _arg2 = 2 and _mMaxValue = 5, the third event would reach 6, so it is
            // undone back to 4 and returns without extending the lifetime.
            _mCurrentValue += _arg2;            
            if(_mCurrentValue > _mMaxValue)
            {
                _mCurrentValue -= _arg2;
                return;
            }

            if(_tickTimerId == -1)
            {           
                _tickTimerId = TimeUtil.RepeatCall(0.0f, _period, OnTickTimer);                
                _startTime = Time.time;
                // These captured armies drive every tick; the releaser and target of later events
                // are ignored until CancelTimer clears them.
                _mReleaserArmy = args.Releaser;
                _mTargetArmy = args.Target;
                _mSkill = args.Skill;
            }
            else
            {                
                // New lifetime = elapsed time + base, so ticking ends _mBaseDuration after this
                // event. Started at 20 with base 3, an event at 22 gives 5 and an end at 25.
                _mLastDuration = (Time.time - _startTime) + _mBaseDuration;
            }
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            CancelTimer();            
            base.Detach(target);
        }

        void OnTickTimer(params object[] args)
        {
            if (ReleaserArmy == null || ReleaserArmy.IsDead())
            {
                CancelTimer();
                return;
            }
            if (_mReleaserArmy == null || _mReleaserArmy.IsDead())
            {
                CancelTimer();
                return;
            }
            if (_mTargetArmy == null || _mTargetArmy.IsDead())
            {
                CancelTimer();
                return;
            }
            // Compared against the possibly extended _mLastDuration, not the base.
            if (Time.time - _startTime > _mLastDuration)
            {
                CancelTimer();
                return;
            }

            SetReferenceArmy(_mReleaserArmy, new Army.SkillEventArgs(_mReleaserArmy, _mTargetArmy, _mSkill), _mReferenceArmyType);
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, new Army.SkillEventArgs(_mReleaserArmy, _mTargetArmy, _mSkill), _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);
            
            foreach (var target in _targets)
            {
                int baseValue = 0;
                if (_IsAdd)
                {
                    baseValue = CampaignMode.DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, target, _arg3, _mCurrentValue);
                }
                else
                {
                    // Damage uses the continual-damage calculation, and both branches pass the
                    // stacked _mCurrentValue, so each tick grows with the stack.
                    baseValue = CampaignMode.DamageCalcUtils.CalcContinualDamageWithProperty(ReleaserArmy, target, _arg3, _mCurrentValue);
                }
                target.ChangeHpAndShowHp(ReleaserArmy, _mSkill, true, baseValue);//应该是发生伤害或治疗以后触发生命值变化

                if (_targets == null || _targets.Count == 0)
                {
                    break;
                }
            }
        }

        void CancelTimer()
        {
            if (_tickTimerId > 0)
            {
                TimeUtil.CancelCall(_tickTimerId);
            }
            _startTime = 0.0f;
            _mReleaserArmy = null;
            _mTargetArmy = null;
            _mSkill = null;
            _mCurrentValue = 0.0f;
            // Restoring the base lifetime and the -1 id means the next accepted event starts a new
            // timer and a new stack from zero.
            _mLastDuration = _mBaseDuration;
            _tickTimerId = -1;
        }


        #region Private member
        private readonly int _period;
        private readonly float _mMaxValue;
         
        private float _mLastDuration;
        private readonly float _mBaseDuration;

        private float _startTime;
        private Army _mReleaserArmy;
        private Army _mTargetArmy;
        private Skill _mSkill;
        private float _mCurrentValue;
        private int _tickTimerId;
        #endregion
    }
}
