/*
 * Plays an active (ultimate) skill in timed stages measured from Play in combat time. The first
 * stage shows a charge-up effect above the caster and then the caster's skill effect. Once the
 * configured delay passes, the second stage spawns effects on the targets. When both that stage
 * and the prompt delay have passed, Update applies HP changes, vibration and the rest, then
 * finishes. A separate coroutine grows the hero model during a game pause, plays the skill
 * animation and then shrinks the model back.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.Setting;
using UnityEngine;
using Assets.Scripts.Public;

using System;
using Battle = Assets.Scripts.Battle.Battle;
using Skill = Assets.Scripts.Battle.Skill;
using System.Collections;
using System.Collections.Generic;
using cfg;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 大招
    /// </summary>
    public class ActionPerformActiveSkill : ActionPerformSkillBase
    {
        private const float changeBigScaleTime = 0.1f;
        private const float changeLittleScaleTime = 0.2f;
        private const float waitTime = 1.5f;

        protected bool _promptFlag = false;
        private GameObject _dazhao;
        /// <summary>
        /// Static, so it is shared by every instance. It is hidden after the skill animation if
        /// set.
        /// </summary>
        private static GameObject blackShadow;
        private float _cfgScale;
        protected bool _secondStagePlayFlag = false;
        private float _secondStageEffectPlayTime;
        private float PromptTime;
        private string _mDaZhaoResource = "skill/dazhaoxuli";
        float modelScale = 0.5f;
        private float _tmp;

        public ActionPerformActiveSkill()
        {
        }

        /// <summary>
        /// Runs from Init, so the skill config and army are already set. Example: a config prompt
        /// time of 0.2 gives a PromptTime of 0.5, and a second-stage time of 0.4 starts the target
        /// effects after 0.5 seconds.
        /// </summary>
        protected override void InitTimeInfo()
        {
            _firstStageTime = 0;
            PromptTime = 0.3f + _mActiveSkillCfg.PromptTime;

            _secondStagePlayFlag = false;

            _secondStageEffectPlayTime = changeBigScaleTime + _mActiveSkillCfg.SecondStageEffectPlayTime;

            _cfgScale = _army.CfgModel.HeroModelScale;

            //大招技能前的光效
            _tmp = Time.time;
            // The charge-up effect is taken from the pool first. On a miss it is loaded,
            // instantiated and registered with the pool, then kept hidden until
            // PlayFirstStageEffect shows it.
            _dazhao = EffectPool.Instance.Pop(_mDaZhaoResource);
            
            if (_dazhao == null)
            {
                _dazhao = Resources.Load(_mDaZhaoResource) as GameObject;
                _dazhao = GameObject.Instantiate(_dazhao) as GameObject;
                EffectPool.Instance.AddResource(_mDaZhaoResource, _dazhao);
            }

            if (_dazhao != null)
            {
                _dazhao.SetActive(false);
            }
        }

        protected override void PlayFirstStageAction()
        {
            //不播放默认动作 --放到了触发点播放
        }

        protected override void GetFirstStageEffectInfo(out string effectRes, out float effectScale)
        {
            effectRes = _army.CfgModel.ActiveSkillResource;
            effectScale = _army.CfgModel.ActiveSkillResourceScale;
        }
        /// <summary>
        /// Starts the caster's skill effect, then returns the charge-up object to the pool 0.6
        /// seconds later.
        /// </summary>
        private IEnumerator WaitDestroyDaZhao()
        {            
            StartPlayFirstStageEffect();

            yield return new WaitForSeconds(0.6f);

            EffectPool.Instance.Push(_mDaZhaoResource, _dazhao); 
        }

        /// <summary>
        /// Moves the model to the effects layer and pauses the game, then waits one frame. Over 0.1
        /// seconds it scales the model from its configured scale up to 1.5 times that. It then
        /// plays the skill animation and first-stage effect and waits for the animation to end.
        /// Finally it unpauses, shrinks the model back over 0.2 seconds, restores the layer and
        /// finishes the first stage.
        /// </summary>
        private IEnumerator waitPauseEnd()
        {

            _army.StopMove();
            _army.GetBase3DModel().ModelGo.layer = LayerMask.NameToLayer("3DEffects");

            Utils.PauseGame(true);

            yield return true;

            float currentTime = Time.time;
            // The rate is 0.5 / 0.1 = 5 per second, so 0.05 seconds in, the scale is configured
            // scale × 1.25.
            float scaleAtSecond = modelScale / changeBigScaleTime;
            float tmp = 0;

            while(true)
            {
                tmp = Time.time - currentTime;
                if(tmp < changeBigScaleTime)
                {
                    this._army.GetBase3DModel().Transform.localScale = _cfgScale * (1 + tmp * scaleAtSecond) * Vector3.one;
                }
                else
                {
                    break;
                }

                yield return true;
            }

            // Sets the exact end scale, because the loop stops on the first frame past the
            // duration and would otherwise leave a partial value.
            this._army.GetBase3DModel().Transform.localScale = _cfgScale * (1 + modelScale) * Vector3.one;
            this._army.PlayActiveSkill();

            StartPlayFirstStageEffect();

            float time = _army.GetBase3DModel().GetAnimationDuration_ActiveSkill();
            yield return new WaitForSeconds(time);

            if (blackShadow != null)
            {
                blackShadow.SetActive(false);
            }
            Utils.PauseGame(false);

            currentTime = Time.time;
            // A negative rate of -2.5 per second takes the scale from 1.5 back to 1 over 0.2
            // seconds.
            scaleAtSecond = -modelScale / changeLittleScaleTime;

            while(true)
            {
                tmp = Time.time - currentTime;
                if (tmp < changeLittleScaleTime)
                {
                    this._army.GetBase3DModel().Transform.localScale = _cfgScale * (1 + modelScale + tmp * scaleAtSecond) * Vector3.one;
                }
                else
                {
                    break;
                }

                yield return true;
            }

            this._army.GetBase3DModel().Transform.localScale = _cfgScale * Vector3.one;
            this._army.GetBase3DModel().ModelGo.layer = LayerMask.NameToLayer("Hero");

            if (_dazhao != null)
            {
                UnityEngine.Object.Destroy(_dazhao);
                _dazhao = null;
            }
            PlayFirstStageFinish();
        }

        /// <summary>
        /// A resource that is empty or "0" means there is no effect, so the first stage finishes
        /// immediately.
        /// </summary>
        protected void StartPlayFirstStageEffect()
        {
            string effectResource;
            float effectScale;
            GetFirstStageEffectInfo(out effectResource, out effectScale);
            if ((string.IsNullOrEmpty(effectResource) || effectResource == "0"))
            {
                PlayFirstStageFinish();
                return;
            }

            // The effect is attached to the vice manager's parallel group. Its finish callback
            // ends the first stage, and IsFinishFillData lets it complete.
            int parentId = BattleMgr.Instance.ViceParallelId;
            _firstStageEffect = BattleMgr.Instance.ViceActionManager.CreateAction(ActionType.ActionEffectGlobal, parentId) as ActionEffectGlobal;
            if (_firstStageEffect != null)
            {
                Vector3 effectPosition = _army.GetPosition();

                _firstStageEffect.Init(_army.Id, effectPosition, effectResource, effectScale, false, 5.0f, 0.0f, 0.0f, _mActiveSkillCfg != null && _mActiveSkillCfg.Direction);
                _firstStageEffect.OnStart += new OnStartDelegate(PlayFirstStageEffectStart);
                _firstStageEffect.OnFinish += new OnFinishDelegate(PlayFirstStageFinish);
                _firstStageEffect.IsFinishFillData = true;
            }
            else
            {
                GameDebug.LogError("ActionPerformSkillBase _firstStageEffect is null");

                PlayFirstStageFinish();
            }
        }

        protected override void PlayFirstStageEffect()
        {
            // With effects disabled, the charge-up is skipped and the first stage is treated as
            // finished.
            if (Settings.Instance.DisableEffects)
            {
                PlayFirstStageFinish();
                return;
            }

            _dazhao.SetActive(true);

            Vector3 pos = _army.GetPosition();
            // Places the charge-up one unit above the army's position, with zero rotation.
            pos.y = pos.y + 1;
            _dazhao.transform.position = pos;
            _dazhao.transform.rotation = Quaternion.Euler(0f, 0f, 0f);                       

            Utils.StartConroutine(WaitDestroyDaZhao());
        }

        public override void Update()
        {
            //战斗是否结束
            if (!Battle.Instance.IsStarted)
            {
                CurrentActionState = ActionState.FinishedAction;
                return;
            }

            //动作是否播放
            if (!IsPlaying())
            {
                return;
            }

            base.Update();
            // Elapsed combat time since Play, compared against both stage thresholds.
            float dTime = Battle.DurationTimeOfCombat - _startTime;

            // Each flag latches, so the second-stage effects spawn only once.
            if (!_secondStagePlayFlag)
            {
                if (dTime > _secondStageEffectPlayTime)
                {
                    _secondStagePlayFlag = true;
                    PlaySecondStage();
                }
            }

            if (!_promptFlag)
            {
                if (dTime > PromptTime)
                {
                    _promptFlag = true;
                }
            }

            // Once both thresholds have passed, HP changes are applied with the active-skill flag.
            // PlaySecondStageFinish sets _SecondEffectFinish, so the check below finishes the
            // action in this same Update.
            if (_promptFlag && _secondStagePlayFlag)
            {
                PlaySecondStageFinish();
                DoLastOperation(false);
            }

            if (!IsFinished() && _SecondEffectFinish)
            {
                CurrentActionState = ActionState.FinishedAction;
            }
        }
    }
}
