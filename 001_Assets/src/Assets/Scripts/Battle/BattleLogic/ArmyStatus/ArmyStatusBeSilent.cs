/*
 * Drives an army under silence. While SilentAttackedArmy is set, each tick records that army's
 * position and lets BaseWorkFlow choose attack, run or idle. Once silence is cleared, it switches
 * to NormalAttack on a target in range, or to Run toward a visible one, or else stays as it is.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusBeSilent : ArmyStatusBase
    {
        /// <summary>
        /// Last recorded position of the silencing army; ProcessStuck walks toward it.
        /// </summary>
        private Vector3 _oldTargetPos;

        public ArmyStatusBeSilent(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.BeSilent)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            Army target = HostArmy.SilentAttackedArmy;
            if (null != target)
            {
                _oldTargetPos = target.GetPosition();
                Play(target);
                return true;
            }

            Army attackTarget = HostArmy.GetNormalAttackTarget();
            if (null != attackTarget)
            {
                HostArmy.SwitchStatus(NormalAttack, attackTarget);
                return true;
            }

            Army visibleTarget = HostArmy.GetVisibleTarget();
            if (null != visibleTarget)
            {
                HostArmy.SwitchStatus(Run, visibleTarget);
                return true;
            }

            return true;
        }

        public override void Play(Army targetArmy)
        {
            BaseWorkFlow();
        }

        public override void ProcessStuck()
        {
            HostArmy.MoveTo(ref _oldTargetPos);
        }
    }
}
