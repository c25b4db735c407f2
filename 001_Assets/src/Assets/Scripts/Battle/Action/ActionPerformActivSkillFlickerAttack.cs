/*
 * Active skill that moves the caster's whole unit next to its first target. When the first stage
 * starts it checks that the skill has at least one target, then runs a coroutine. After half a
 * second, the coroutine asks the target army's 3D view for positions around the target and sends
 * the hero and each soldier to one of them. Nothing moves if the target or the caster has died by
 * then.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Action
{
    public class ActionPerformActiveSkillFlickerAttack : ActionPerformActiveSkill
    {
        protected override void PlayFirstStageAction()
        {
            base.PlayFirstStageAction();

            if (_mPerformSkill == null)
            {
                GameDebug.LogError("ActionPerformActiveSkillFlickerAttack.Flicker._mPerformSkill == null");
                return;
            }

            if (_mPerformSkill.SkillBaseTargets == null)
            {
                GameDebug.LogError("ActionPerformActiveSkillFlickerAttack.Flicker._mPerformSkill.SkillBaseTargets == null");
                return;
            }

            if (_mPerformSkill.SkillBaseTargets.Count == 0)
            {
                GameDebug.LogError("ActionPerformActiveSkillFlickerAttack.Flicker._mPerformSkill.SkillBaseTargets.Count == 0");
                return;
            }

            Public.Utils.StartConroutine(Flicker());
        }

        private IEnumerator Flicker()
        {
            yield return new WaitForSeconds(0.5f);

            var target = _mPerformSkill.SkillBaseTargets.First();
            if (target != null)
            {
                Army targetArmy = Battle.Instance.GetArmy(target.Id);
                if (targetArmy == null || targetArmy.IsDead() || _army.IsDead())
                {
                    yield break;
                }
                // The request asks for one slot for the hero plus one per soldier. With three
                // soldiers, four positions come back: the hero takes slot 0 and soldier i-1 takes
                // slot i, so soldiers 0..2 take slots 1..3. The loop is bounded by the returned
                // count, so if fewer positions come back, the extra soldiers stay where they are.
                var manyPositions = targetArmy.GetArmyView3D().GetFlickerPositions(targetArmy.GetPosition(), 1 + _army._soldierList.Count);
                _army.FlickerToTargetPos(manyPositions[0]);
                for (int i = 1; i < manyPositions.Count; ++i)
                {
                    _army._soldierList[i - 1].FlickerToTargetPos(manyPositions[i]);
                }
            }
        }
    }
}
