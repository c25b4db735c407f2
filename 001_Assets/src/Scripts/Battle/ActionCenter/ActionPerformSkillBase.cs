/*
 * Shared base for skill actions, built on a serial action. Init resolves the caster army, the
 * skill config and the skill, then calls the subclass timing hook. Play records the start time and
 * runs the subclass first-stage hooks. Subclasses decide in Update when to call PlaySecondStage
 * for target effects and DoLastOperation for HP, vibration and related steps.
 * PlaySecondStageFinish sets the flag that subclasses use to end the action.
 */
using Assets.Scripts.NetMsg.Battle.Msg;

using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using UnityEngine;
using System;
using Battle = Assets.Scripts.Battle.Battle;
using Skill = Assets.Scripts.Battle.Skill;
using Assets.Scripts.Setting;
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle.Action
{
    public class ActionPerformSkillBase : ActionSerial
    {
        protected cfg.ActiveSkillCfg _mActiveSkillCfg;
        protected PerformSkill _mPerformSkill;

        protected bool _SecondEffectFinish;

        protected Army _army;
        protected Skill _mSkill;
        protected ActionEffectGlobal _firstStageEffect;
        protected float _firstStageTime;
        protected float _startTime;
        protected bool _firstEffectFinish;

        public ActionPerformSkillBase()
        {

        }

        /// <summary>
        /// The army is looked up before anything uses it, and InitTimeInfo runs before _mSkill is
        /// assigned. A timing hook can therefore use the army and config, but not _mSkill.
        /// </summary>
        public void Init(PerformSkill performSkill)
        {
            _mPerformSkill = performSkill;

            _army = Battle.Instance.GetArmy(_mPerformSkill.ArmyId);

            // The config is cast with as, so a config of another type leaves this field null.
            _mActiveSkillCfg = cfg.SkillCfgs.Get(_mPerformSkill.SkillId) as cfg.ActiveSkillCfg;


            CurrentActionState = ActionState.IdleAction;
            _SecondEffectFinish = false;

            InitTimeInfo();

            // The normal skill is used unless the result says the skill is not normal, in which
            // case the active skill replaces it.
            _mSkill = _army.GetNormalSkill();
            if (!_mPerformSkill.IsNormal)
            {
                _mSkill = _army.GetActiveSkill();
            }
        }

        protected virtual void InitTimeInfo()
        {
            _firstStageTime = 0;
        }

        protected void PlayFirstStageEffectStart()
        {
        }

        protected virtual void PlayFirstStageEffect()
        {
            GameDebug.LogError("ActionPerformSkillBase PlayFirstStageEffect is null");
        }

        protected virtual void PlayFirstStageAction()
        {
            GameDebug.LogError("ActionPerformSkillBase PlayFirstStageAction is null");
        }

        public virtual void PlayFirstStageFinish()
        {
            _firstEffectFinish = true;
        }

        /// <summary>
        /// The target sound plays even when effects are disabled, because the check for disabled
        /// effects comes after it.
        /// </summary>
        protected void PlaySecondStage()
        {
            if (_mActiveSkillCfg.TargetSound > 0)
            {
                AudioMgr.Instance.PlayAudio1(_mActiveSkillCfg.TargetSound);
            }

            bool hitflag = false;

            if (Settings.Instance.DisableEffects)
            {
                return;
            }

            // The configuration picks the army list: either the first-show list or every skill
            // target.
            if (_mActiveSkillCfg.IsFirstPositionShowEffect)
            {
                foreach (long armyId in _mPerformSkill.FirstShowEffectArmyIds)
                {
                    // Only the last call's result is kept in hitflag.
                    hitflag = PlaySecondStageEffect(armyId);
                }
            }
            else
            {
                foreach (PerformSkillBaseResult performSkillBaseResult in _mPerformSkill.SkillBaseTargets)
                {
                    hitflag = PlaySecondStageEffect(performSkillBaseResult.Id);
                }
            }
        }

        private bool PlaySecondStageEffect(long targetArmyId)
        {
            // An id of 0 means there is no army, so no effect is spawned for it.
            if (targetArmyId == 0)
            {
                return false;
            }

            Army targetArmy = Battle.Instance.GetArmy(targetArmyId);

            string targetEffectRes;
            float targetEffectScale;
            GetSecondStageEffectInfo(targetArmy, out targetEffectRes, out targetEffectScale);

            // An empty resource spawns nothing. The normal-skill override always returns empty, so
            // normal attacks show no target effects.
            if (targetEffectRes.Length > 0)
            {
                int parentId = BattleMgr.Instance.ViceParallelId;
                ActionEffectGlobal action = BattleMgr.Instance.ViceActionManager.CreateAction(ActionType.ActionEffectGlobal, parentId) as ActionEffectGlobal;
                if (action != null)
                {
                    Vector3 effectPosition = targetArmy.GetPosition();

                    // The effect lasts for the configured second-stage duration and is marked
                    // filled so the vice group can complete it.
                    action.Init(targetArmy.Id, effectPosition, targetEffectRes, targetEffectScale, false, 10f, _mActiveSkillCfg.SecondStageEffectDuration, 0f, _mActiveSkillCfg.Direction);
                    action.IsFinishFillData = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Setting this flag is what lets subclass Update methods mark the action finished. It also
        /// frees the army for its next action.
        /// </summary>
        protected void PlaySecondStageFinish()
        {
            _SecondEffectFinish = true;

            _army.DoingAction = false;
            _army.DoingActionActiveSkill = false;
        }

        protected virtual void GetFirstStageEffectInfo(out string effectRes, out float effectScale)
        {
            effectRes = _army.CfgModel.ActiveSkillResource;
            effectScale = _army.CfgModel.ActiveSkillResourceScale;
        }

        /// <summary>
        /// Uses the friend effect unless the target is on a different side from the caster. For
        /// example, an attacker hitting a defender gets the enemy effect.
        /// </summary>
        protected virtual void GetSecondStageEffectInfo(Army currentArmy, out string targetEffect, out float targetEffectScale)
        {
            targetEffect = _mActiveSkillCfg.TargetFriendEffect;
            targetEffectScale = _mActiveSkillCfg.TargetFriendEffectScale;

            if (currentArmy.IsAttacker != _army.IsAttacker)
            {
                targetEffect = _mActiveSkillCfg.TargetEnemyEffect;
                targetEffectScale = _mActiveSkillCfg.TargetEnemyEffectScale;
            }
        }

        public override void Play()
        {
            base.Play();
            // The start time is recorded in combat time. It is the base for every stage threshold
            // in the subclasses.
            _startTime = Battle.DurationTimeOfCombat;

            PlayFirstStageAction();
            PlayFirstStageEffect();
        }

        /// <summary>
        /// Runs the final steps in order: property changes, HP commit and display, critical hit,
        /// then vibration.
        /// </summary>
        protected void DoLastOperation(bool isNormalSkill)
        {
            DoPropertyChanged();
            CommitHpChangeAndShowHpChange(isNormalSkill);
            DoBaoJi();
            DoViberate();
        }

        protected void DoPropertyChanged()
        {
        }

        protected void CommitHpChangeAndShowHpChange(bool isNormalSkill)
        {
            foreach (PerformSkillBaseResult performSkillBaseResult in _mPerformSkill.SkillBaseTargets)
            {
                Army targetArmy = Battle.Instance.GetArmy(performSkillBaseResult.Id);
                // Dead targets are skipped, so their HP change is not committed or shown.
                if(targetArmy.IsDead() == true)
                {
                    continue;
                }

                // The target army commits its pending HP change and returns the amount. A result
                // of 0 is not shown.
                int hp = targetArmy.CommitAndResetHpChange(_army, isNormalSkill, targetArmy, _mSkill, performSkillBaseResult.HpChange);
                if (hp == 0)
                {
                    continue;
                }
                
                BattleMgr.Instance.ShowHpChanged(performSkillBaseResult.Id, hp, performSkillBaseResult.HpchangeList, isNormalSkill);
            }
        }

        protected void DoViberate()
        {
            // Vibration needs a config, so skills without an active-skill config never vibrate.
            if (_mActiveSkillCfg != null && _mActiveSkillCfg.Vibrate)
            {
                ActionManager actionManager = BattleMgr.Instance.ViceActionManager;
                int parentId = BattleMgr.Instance.ViceParallelId;
                ActionHittenEffect action = actionManager.CreateAction(ActionType.ActionHittenEffect, parentId) as ActionHittenEffect;
                if (action != null)
                {
                    action.Init(_mPerformSkill.ArmyId, false, _mActiveSkillCfg.Vibrate);
                }
            }
        }

        protected void DoBaoJi()
        {
        }

        /// <summary>
        /// Appends this action's line to the given prefix and logs the result as an error.
        /// </summary>
        public void DumpInfo(string strInfo)
        {
            string info = string.Empty + strInfo;
            DumpInfo(ref info);
            GameDebug.LogError(info);
        }

        /// <summary>
        /// Writes one line with the parent's type and id (0 when there is no parent), this action's
        /// id and type, the config id and name, the caster's name and id, and the current state.
        /// </summary>
        public override void DumpInfo(ref string strInfo)
        {
            Army army = Battle.Instance.GetArmy(_mPerformSkill.ArmyId);
            int parentId = Parent == null ? 0 : Parent.Id;
            strInfo += "----------->Parent: " + (Parent == null ? "null" : Parent.GetType().FullName) +
                       ", Parent.ID: " + parentId +
                       ", item.ID: " + Id +
                       ",   type:" + GetType() +
                       ", _mActiveSkillCfg.CfgId: " + (_mActiveSkillCfg == null ? 0 : _mActiveSkillCfg.CfgId) +
                       ", skillName:" + (_mActiveSkillCfg == null ? string.Empty : _mActiveSkillCfg.Name) +
                       ", army.Name: " + army.Name +
                       ", army.Id:" + army.Id +
                       ", :" + CurrentActionState + "\n";
        }

        /// <summary>
        /// Logs this action's line between start and end markers.
        /// </summary>
        private void DumpInfo()
        {
            string info = "-------------------------------ActionPerformActiveSkill dump start-----------------------------------------\n";
            DumpInfo(ref info);
            info += "-------------------------------ActionPerformActiveSkill dump end-----------------------------------------\n";
            GameDebug.LogError(info);
        }
    }
}
