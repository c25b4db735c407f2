/*
 * Attacks with the host's normal skill. Once no action is running, each tick keeps firing at the
 * current target while it is alive and in range. Otherwise it picks a new target in range, or
 * hands over to Run toward a visible army, or falls back to Idle.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle.BattleLogic
{
    public class ArmyStatusNormalAttack : ArmyStatusBase
    {
        private NormalSkill _normalSkill;

        public ArmyStatusNormalAttack(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.NormalAttack)
        {
            // The normal skill is fetched once and reused for every shot.
            _normalSkill = HostArmy.GetNormalSkill();
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            if (TargetArmy != null && !TargetArmy.IsDead() && HostArmy.IsAttackRange(TargetArmy))
            {
                RunNormalSkill();
                return true;
            }

            // The old target is dropped before searching, so the host's attacking target stays
            // null if no replacement is found.
            UpdateAttingTarget(null);
            Army target = HostArmy.GetNormalAttackTarget();
            if (null != target)
            {
                UpdateAttingTarget(target);
                RunNormalSkill();
            }
            else
            {
                UpdateAttingTarget(null);
                Army visibleTarget = HostArmy.GetVisibleTarget();
                if (null != visibleTarget)
                {
                    HostArmy.SwitchStatus(Run, visibleTarget);
                }
                else
                {
                    HostArmy.SwitchStatus(Idle, null);
                }
            }

            return true;
        }

        public override void Play(Army targetArmy)
        {
            HostArmy.StopMove();
            UpdateAttingTarget(targetArmy);
            RunNormalSkill();
        }

        private void RunNormalSkill()
        {
            HostArmy.LookRotation();
            HostArmy.DoingAction = true;
            _normalSkill.Run(TargetArmy);
        }

        /// <summary>
        /// When stuck, BaseWorkFlow chooses again between the host's NormalTarget, a new target,
        /// Run and Idle.
        /// </summary>
        public override void ProcessStuck()
        {
            BaseWorkFlow();
        }
    }
}
