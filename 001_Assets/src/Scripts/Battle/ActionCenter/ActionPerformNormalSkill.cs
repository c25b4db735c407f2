/*
 * Plays a normal attack as a single timed stage. Init fixes the stage length from the skill
 * cooldown plus a configured delay. Play starts the attack animation. When Update sees that time
 * has elapsed, it ends the action and applies HP changes with the normal-skill flag. No effects
 * are shown on the caster or the targets.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using Assets.Scripts.Setting;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionPerformNormalSkill : ActionPerformSkillBase
    {
        private float _tmp;

        public ActionPerformNormalSkill() : base()
        {
        }

        protected override void InitTimeInfo()
        {   
            _tmp = Time.time;

            if (_army == null)
            {
                // A missing or dead army finishes the action before any timing is set.
                CurrentActionState = ActionState.FinishedAction;
                return;
            }

            if(_army.IsDead())
            {
                CurrentActionState = ActionState.FinishedAction;
                return;

            }

            if(_army.GetNormalSkill() != null)
            {
                // Example: a cooldown of 1.2 and a delay of 0.3 give a 1.5-second stage. Without a
                // normal skill, 1 second is used instead of the cooldown.
                _firstStageTime = _army.GetNormalSkill().Cd + _army.CfgModel.DelayPiaoXue;
            }
            else
            {
                _firstStageTime = 1f + _army.CfgModel.DelayPiaoXue;
            }            
        }

        /// <summary>
        /// Does not call the base method. Ending the first stage here stops its effect and goes
        /// straight to finishing the second stage, which clears the army's action flags.
        /// </summary>
        public override void PlayFirstStageFinish()
        {
            if (_firstStageEffect != null)
            {
                _firstStageEffect.Stop();
            }

            PlaySecondStageFinish();
        }

        /// <summary>
        /// If the battle has not started, the action finishes without being played.
        /// </summary>
        public override void Play()
        {
            if (!Battle.Instance.IsStarted)
            {
                CurrentActionState = ActionState.FinishedAction;
                return;
            }
            base.Play();
        }

        protected override void PlayFirstStageEffect()
        {
            //Do nothing
        }

        protected override void PlayFirstStageAction()
        {
            if (!_army.IsDead())
            {
                _army.PlayNormalAttack();
            }
        }

        protected override void GetFirstStageEffectInfo(out string effectRes, out float effectScale)
        {
            effectRes = null;
            effectScale = 1f;
        }

        protected override void GetSecondStageEffectInfo(Army currentArmy, out string targetEffect, out float targetEffectScale)
        {
            targetEffect = string.Empty;
            targetEffectScale = 1f;
        }

        public override void Update()
        {
            if (!Battle.Instance.IsStarted)
            {
                CurrentActionState = ActionState.FinishedAction;
                return; 
            }

            if (!IsPlaying())
            {
                return;
            }

            base.Update();
            if (!_firstEffectFinish)
            {
                // After the stage time elapses, HP changes are applied. Finishing the second stage
                // makes the check below end the action in the same Update.
                if ((Battle.DurationTimeOfCombat - _startTime) > _firstStageTime)
                {
                    PlayFirstStageFinish();
                    DoLastOperation(true);
                }
            }

            //第二阶段结束 动作结束
            if (!IsFinished() && _SecondEffectFinish)
            {
                CurrentActionState = ActionState.FinishedAction;
            }
        }
    }
}
