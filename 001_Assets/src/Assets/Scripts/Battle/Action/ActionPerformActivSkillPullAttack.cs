/*
 * Pulls each target of the performed skill to a point three units in front of the caster, half a
 * second after the base first stage plays. Each pulled army is turned to face the caster, with a
 * 0.05 second pause between targets.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using System;
using System.Collections;
using UnityEngine;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Action
{
    public class ActionPerformActiveSkillPullAttack : ActionPerformActiveSkill
    {
        protected override void PlayFirstStageAction()
        {
            base.PlayFirstStageAction();

            // A missing skill, null targets or an empty target list logs an error and skips the
            // pull entirely.
            if (_mPerformSkill == null)
            {
                GameDebug.LogError("ActionPerformActiveSkillPullAttack.Pull._mPerformSkill == null");
                return;
            }

            if (_mPerformSkill.SkillBaseTargets == null)
            {
                GameDebug.LogError("ActionPerformActiveSkillPullAttack.Pull._mPerformSkill.SkillBaseTargets == null");
                return;
            }

            if (_mPerformSkill.SkillBaseTargets.Count == 0)
            {
                GameDebug.LogError("ActionPerformActiveSkillPullAttack.Pull._mPerformSkill.SkillBaseTargets.Count == 0");
                return;
            }

            // Running the pull as a coroutine lets its delays pass without holding up the first
            // stage.
            Public.Utils.StartConroutine(Pull());
        }

        private IEnumerator Pull()
        {
            yield return new WaitForSeconds(0.5f);

            foreach (PerformSkillBaseResult skillBaseResult in _mPerformSkill.SkillBaseTargets)
            {
                Army army = Battle.Instance.GetArmy(skillBaseResult.Id);
                if (army != null)
                {
                    // Checked again after every wait, so if the caster dies partway through, all
                    // remaining targets are skipped.
                    if (army.IsDead() || _army.IsDead())
                    {
                        continue;
                    }

                    Transform tmpTransform = _army.ArmyView3D.Transform;
                    Vector3 mePos = _army.GetPosition();
                    // For example, a caster at the origin facing +z gives a target point of (0, 0,
                    // 3).
                    Vector3 targetPos = mePos + tmpTransform.rotation * Vector3.forward * 3f;
                    Vector3 enemyPos = army.GetPosition();
                    float distance = Vector3.Distance(targetPos, enemyPos);
                    // A target already within one unit of the spot waits one frame but is still
                    // moved.
                    if (distance < 1)
                    {
                        yield return null;
                    }
                    army.FlickerToTargetPos(targetPos);
                    //敌方看向自己
                    army.ArmyView3D.LookRotation(_army);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
    }
}
