/*
 * Applies the same steal-on-normal-attack rule as the other steal effects, but on top of
 * MayChangePropertyFixedAtAction. While attached, each normal skill the releaser starts may pass
 * _arg2 of property _arg3 from the target to the releaser, as long as Time.time is not past _arg5,
 * a 0–100 roll is below _arg0 and the running total has not reached _arg4. Detach gives every
 * target back its recorded sum, empties the record, removes the releaser's gain and unhooks the
 * event.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayStealPropertyFixedAtNormalAttack : MayChangePropertyFixedAtAction
    {
        private float _mCurrentValue;
        /// <summary>
        /// Running sum taken from each army, so the refund matches what each army actually lost.
        /// </summary>
        private readonly Dictionary<Army, float> _mStolenByTarget = new Dictionary<Army, float>();

        public MayStealPropertyFixedAtNormalAttack(List<float> args)
            : base(args)
        {
            _mCurrentValue = 0;
        }

        public static MayStealPropertyFixedAtNormalAttack CreateObject(List<float> args)
        {
            return new MayStealPropertyFixedAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Hooked on the releaser's normal-skill event, so only its own normal attacks steal.
            releaser.EventPerformNormalSkillBefore += OnPerformNormalSkillBefore;
        }

        public override void Detach(Army target)
        {
            foreach (var pair in _mStolenByTarget)
                pair.Key.ChangeProperty(_arg3, pair.Value);
            // Emptied after the refund, so the same amounts are not returned twice if this
            // instance's Detach runs again.
            _mStolenByTarget.Clear();
            ReleaserArmy.ChangeProperty(_arg3, -_mCurrentValue);
            ReleaserArmy.EventPerformNormalSkillBefore -= OnPerformNormalSkillBefore;
            base.Detach(target);
        }

        private void OnPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            if (_arg5 < Time.time) return;
            var rand = Assets.Scripts.Public.Utils.Random(0, 100);
            // A roll below _arg0 passes. For example, _arg0 = 100 passes on any roll under 100.
            if (_arg0 <= rand) return;

            // _mCurrentValue is checked before it grows. With _arg2 = 3 and _arg4 = 10 the steals
            // happen at 0, 3, 6 and 9, leaving a total of 12.
            if (_mCurrentValue > 0 && _mCurrentValue >= _arg4)
                return;
            if (_mCurrentValue < 0 && _mCurrentValue <= _arg4)
                return;

            _mCurrentValue += _arg2;
            args.Target.ChangeProperty(_arg3, -_arg2);
            float stolen;
            _mStolenByTarget.TryGetValue(args.Target, out stolen);
            // The target's entry starts at 0 on first sight, because TryGetValue leaves stolen at
            // its default.
            _mStolenByTarget[args.Target] = stolen + _arg2;
            args.Releaser.ChangeProperty(_arg3, _arg2);
            SkillLog.LogError("MayStealPropertyAtAttack--->--->" + "releaserId: " + args.Releaser.Id +
                              ",releaserName: " + args.Releaser.Cfg.Name + " ,Type: " + _arg3 + ",add: " + _arg2 +
                              ",value: " + args.Releaser.getValue(_arg3) + "targetId: " + args.Target.Id +
                              ",targetName: " + args.Target.Cfg.Name + " ,Type: " + _arg3 + ",sub: " + _arg2 +
                              ",value: " + args.Target.getValue(_arg3));
        }
    }
}
