/*
 * Stops the army and plays its death animation. Tick skips ArmyStatusBase.Tick, so no effect or
 * queued skill can pull a dead army out. If the host is no longer dead, BaseWorkFlow picks its
 * next status.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusDie : ArmyStatusBase
    {
        public ArmyStatusDie(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.Die)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (!HostArmy.IsDead())
            {
                BaseWorkFlow();
            }

            return true;
        }

        public override void Play(Army targetArmy)
        {
            HostArmy.StopMove();
            HostArmy.PlayDie();
        }
    }
}
