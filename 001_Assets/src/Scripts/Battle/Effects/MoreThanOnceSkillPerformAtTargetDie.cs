/*
 * Lets the releaser's active skill run again, up to _arg0 times, when the army it hit dies during
 * the skill, and lowers ApDodge_Pierce on the new target more with each repeat. Attach hooks the
 * releaser's skill before, middle and after events. Before resets the counters. Middle remembers
 * the hit army and listens for its death. On death, OnEventDie picks a fresh first target, applies
 * the growing reduction and calls Run on the active skill. After takes the last applied amount
 * back off a surviving target and stops listening to it.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MoreThanOnceSkillPerformAtTargetDie : IEffect
    {
        private int _arg0;
        private float _arg1;

        /// <summary>
        /// Repeats done in the current skill; compared with _arg0.
        /// </summary>
        private int _currentTimes;
        /// <summary>
        /// Total reduction reached so far; it is 0 or below and becomes more negative by _arg1 each
        /// repeat.
        /// </summary>
        private float _currentScale;
        private Army _releaser;
        /// <summary>
        /// Army whose EventArmyDie is being listened to; set in the middle handler.
        /// </summary>
        private Army _target;

        public MoreThanOnceSkillPerformAtTargetDie(List<float> args)
        {
            _arg0 = (int)args[0];
            _arg1 = args[1];

            ResetState();
        }

        public static MoreThanOnceSkillPerformAtTargetDie CreateObject(List<float> args)
        {
            return new MoreThanOnceSkillPerformAtTargetDie(args);
        }

        /// <summary>
        /// Called from the constructor and at the start of each skill, so counts do not carry over
        /// between skills.
        /// </summary>
        private void ResetState()
        {
            _currentScale = 0;
            _currentTimes = 0;
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            this._releaser = releaser;
            
            this._releaser.EventPerformSkillBefore += OnEventPerformSkillBefore;
            this._releaser.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
            this._releaser.EventPerformSkillAfter += OnEventPerformSkillAfter;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            ResetState();
        }

        public void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Each middle event moves the listener to the latest hit army.
            this._target = args.Target;
            this._target.EventArmyDie += OnEventDie;
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            // Only a target still alive gets the reduction removed and the death hook taken off.
            if (this._target != null && !this._target.IsDead())
            {
                this._target.EventArmyDie -= OnEventDie;
                this._target.ChangeProperty(ArmyPropertyType.ApDodge_Pierce, -_currentScale);
            }
        }

        public void OnEventDie(object sender, Army.SkillEventArgs args)
        {
            // The repeat limit and the presence of an active skill are both checked before any
            // target is chosen.
            if (_currentTimes < _arg0 && _releaser != null && _releaser.GetActiveSkill()!=null)
            {
                // Target selection is redone so that GetFirstTarget can return a new army after
                // the death.
                _releaser.GetActiveSkill().SelectValidTargets(_releaser);
                var target = _releaser.GetActiveSkill().GetFirstTarget();
                if (target == null)
                    return;
                // The reduction grows with each repeat. With _arg1 = 0.1, the first repeat applies
                // -0.1 to its target and the second applies -0.2 to its target.
                _currentScale -= _arg1;
                _currentTimes++;
                target.ChangeProperty(ArmyPropertyType.ApDodge_Pierce, _currentScale);
                // Runs the active skill again on the targets selected above.
                _releaser.GetActiveSkill().Run(null);
            }
        }

        public override void Detach(Army target)
        {
            _releaser.EventPerformSkillBefore -= OnEventPerformSkillBefore;
            _releaser.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            _releaser.EventPerformSkillAfter -= OnEventPerformSkillAfter;
            base.Detach(target);
        }
    }
}
