/*
 * Holds a dizzied army still: Play stops movement and plays idle. ArmyStatusBase.Tick returns true
 * on every tick while DizzyAttackedArmy is set, so this status reaches BaseWorkFlow only after the
 * dizzy source is cleared.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusBeDizzy : ArmyStatusBase
    {
        public ArmyStatusBeDizzy(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.BeDizzy)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            BaseWorkFlow();
            return true;
        }

        public override void Play(Army targetArmy)
        {
            if (targetArmy == null)
            {
                GameDebug.LogError("find error. Dizzy army is null");
                return;
            }

            HostArmy.StopMove();
            HostArmy.PlayIdle();
        }

        /// <summary>
        /// Does nothing when stuck, since Play has already stopped movement.
        /// </summary>
        public override void ProcessStuck()
        {
        }
    }
}
