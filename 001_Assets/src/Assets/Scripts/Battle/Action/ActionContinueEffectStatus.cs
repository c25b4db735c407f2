/*
 * Resumes the timing of a status effect visual already attached to an army, instead of creating a
 * new one. Play looks up the effect action that StatusEffectMgr tracks for the army and buff
 * config. When the army still holds the buff, it restarts that effect's play coroutine. Every
 * branch finishes this action within Play, whether or not anything was resumed, so it never waits
 * for the visual. DumpInfo logs the buff and army details.
 */
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.Action;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using Assets.Scripts.Setting;
using cfg;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionContinueEffectStatus : Action
    {
        public long TargetArmyId;
        private int _buffCfgId;
        private int _mBuffId;

        public ActionContinueEffectStatus()
        {
        }

        /// <summary>
        /// statusId keys both SkillBuffCfg and the StatusEffectMgr lookup; buffId is the runtime
        /// buff checked on the target army.
        /// </summary>
        public void Init(long targetArmyId, int statusId, int buffId)
        {
            TargetArmyId = targetArmyId;
            _buffCfgId = statusId;
            _mBuffId = buffId;
        }

        private void OnEffectFinish()
        {
            CurrentActionState = ActionState.FinishedAction;
        }

        public override void Play()
        {
            base.Play();

            Army target = Singleton<Battle>.Instance.GetArmy(TargetArmyId);
            // A dead target is skipped: no effect is touched and the action finishes.
            if (target.IsDead())
            {
                CurrentActionState = ActionState.FinishedAction;
                return ;
            }

            var skillBuffCfg = CfgGenericity<SkillBuffCfg>.Get(_buffCfgId);
            // With no resource, or with effects disabled, no visual is looked up, so there is
            // nothing to continue.
            if (skillBuffCfg.Resource.Length != 0 && !Singleton<Settings>.Instance.DisableEffects)
            {
                //update
                if (Singleton<StatusEffectMgr>.Instance.IsExistActionEffect(TargetArmyId, _buffCfgId))
                {
                    ActionEffect actionEffect = Singleton<StatusEffectMgr>.Instance.GetActionEffect(TargetArmyId, _buffCfgId);
                    if (actionEffect != null)
                    {
                        // The buff must still be on the army. If it has been removed, the effect
                        // is left as it is and only this action finishes.
                        Buff buff = target.GetBuff(_mBuffId);
                        if (buff != null)
                        {
                            // Restarts the effect's duration count from this moment, so a
                            // refreshed buff's visual runs its full length again.
                            actionEffect.ContinuePlay();

                            // Marked as filled only on this success path; the other branches
                            // finish without setting it.
                            IsFinishFillData = true;
                            CurrentActionState = ActionState.FinishedAction;
                        }
                        else
                        {
                            CurrentActionState = ActionState.FinishedAction;
                        }
                    }
                    else
                    {
                        CurrentActionState = ActionState.FinishedAction;
                    }

                }
                else
                {
                    CurrentActionState = ActionState.FinishedAction;
                }
            }
            else
            {
                CurrentActionState = ActionState.FinishedAction;
            }
        }

        private void DumpInfo()
        {
            string str = "-------------------------------ActionAddEffectStatus dump start-----------------------------------------\n";
            DumpInfo(ref str);
            str += "-------------------------------ActionAddEffectStatus dump end-----------------------------------------\n";

            GameDebug.LogError(str);
        }

        public override void DumpInfo(ref string strInfo)
        {
            var army = Singleton<Battle>.Instance.GetArmy(TargetArmyId);
            var buffCfg = CfgGenericity<SkillBuffCfg>.Get(_buffCfgId);
            int parentId = Parent == null ? 0 : Parent.Id;
            strInfo += "----------->Parent: " + Parent + ", Parent.ID: " + parentId +
                       ", item.ID: " + Id + ",          type:" + GetType() +
                       ", buffCfg.CfgId: " + buffCfg.CfgId + ", Name:" + buffCfg.Name +
                       ", army.Name: " + army.Name + ", army.Id:" + army.Id +
                       ", CurrentActionState:" + CurrentActionState + "\n";
        }
    }
}
