/*
 * While attached, each normal skill the releaser is about to perform may move _arg2 of property
 * _arg3 from the skill's target to the releaser, and Detach undoes all of it. The gate is the same
 * as for the general skill version: Time.time must not be past _arg5, the roll must succeed, and
 * the running total must be under the cap. Every success updates both the releaser's total and the
 * target's entry, so the two bookkeeping sums stay equal.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayStealPropertyAtNormalAttack : MayChangePropertyAtAction
    {
        private float _mCurrentValue;
        /// <summary>
        /// Per-target sum of what was taken. Detach returns it entry by entry.
        /// </summary>
        private readonly Dictionary<Army, float> _mStolenValues = new Dictionary<Army, float>();

        public MayStealPropertyAtNormalAttack(List<float> args)
            : base(args)
        {
            this._mCurrentValue = 0;
        }
        
        public static MayStealPropertyAtNormalAttack CreateObject(List<float> args)
        {
            return new MayStealPropertyAtNormalAttack(args);
        }
        
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Only normal skills trigger a steal here, through EventPerformNormalSkillBefore.
            releaser.EventPerformNormalSkillBefore += OnPerformNormalSkillBefore;
        }

        public override void Detach(Army target)
        {
            foreach (var pair in this._mStolenValues)
                pair.Key.ChangeProperty(_arg3, pair.Value);
            // The releaser loses exactly what it gained: with three steals of 4 it gets -12.
            ReleaserArmy.ChangeProperty(_arg3, -this._mCurrentValue);
            ReleaserArmy.EventPerformNormalSkillBefore -= OnPerformNormalSkillBefore;
            base.Detach(target);
        }

        private void OnPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // _arg5 is compared with Time.time, so it acts as an end time for stealing.
            if (_arg5 < Time.time) return;
            var rand = Assets.Scripts.Public.Utils.Random(0, 100);
            if (_arg0 <= rand) return;

            // Stops once the total has reached _arg4 on its own side of zero. A negative _arg2
            // with a negative _arg4 is capped by the second check.
            if (this._mCurrentValue > 0 && this._mCurrentValue >= _arg4)
                return;
            if (this._mCurrentValue < 0&&this._mCurrentValue<=_arg4)
                return;

            this._mCurrentValue += _arg2;
            args.Target.ChangeProperty(_arg3, -_arg2);
            float stolen;
            this._mStolenValues.TryGetValue(args.Target, out stolen);
            this._mStolenValues[args.Target] = stolen + _arg2;
            // Runs after the target's loss, so the log shows both values after the move.
            args.Releaser.ChangeProperty(_arg3, _arg2);
            SkillLog.LogError("MayStealPropertyAtAttack--->--->" + "releaserId: " + args.Releaser.Id+
                ",releaserName: "+ args.Releaser.Cfg.Name+ " ,Type: " + _arg3 + ",add: " + _arg2 +
                ",value: " + args.Releaser.getValue(_arg3) + "targetId: " + args.Target.Id +
                ",targetName: " + args.Target.Cfg.Name + " ,Type: " + _arg3 + ",sub: " + _arg2 +
                ",value: " + args.Target.getValue(_arg3));
        }
    }
}
