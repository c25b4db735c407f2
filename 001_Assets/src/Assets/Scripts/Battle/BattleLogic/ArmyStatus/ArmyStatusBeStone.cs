/*
 * Keeps a petrified army standing idle. While StoneAttackedArmy is set, each tick records that
 * army's position and stops the host again. Once it is cleared, the army switches to Run toward a
 * visible target, or to Idle with an error log when none is found; Run then picks up any target in
 * attack range.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusBeStone : ArmyStatusBase
    {
        /// <summary>
        /// Position of the petrifying army, used by ProcessStuck.
        /// </summary>
        private Vector3 _oldTargetPos;

        public ArmyStatusBeStone(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.BeStone)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            Army target = HostArmy.StoneAttackedArmy;
            if (null != target)
            {
                _oldTargetPos = target.GetPosition();
                Play(target);
                return true;
            }
            
            Army visibleTarget = HostArmy.GetVisibleTarget();
            if (null != visibleTarget)
            {
                HostArmy.SwitchStatus(Run, visibleTarget);
            }
            else
            {
                HostArmy.SwitchStatus(Idle, null);
                GameDebug.LogError("army logic error. can't find visible target.  (Stone)");
            }

            return true;
        }

        public override void Play(Army targetArmy)
        {
            HostArmy.StopMove();
            HostArmy.PlayIdle();
        }

        public override void ProcessStuck()
        {
            HostArmy.MoveTo(ref _oldTargetPos);
        }
    }
}
