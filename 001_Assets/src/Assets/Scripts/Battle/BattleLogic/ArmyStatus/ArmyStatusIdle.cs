/*
 * Stands the army still with its idle animation. After ArmyStatusBase.Tick has had its turn, each
 * tick switches to NormalAttack on a target in attack range, otherwise to Run toward a visible
 * target.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Resource;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusIdle : ArmyStatusBase
    {
        public ArmyStatusIdle(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.Idle)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;


            Army target = HostArmy.GetNormalAttackTarget();
            if (null != target)
            {
                HostArmy.SwitchStatus(NormalAttack, target);
                return true;
            }

            Army visibleTarget = HostArmy.GetVisibleTarget();
            if (null != visibleTarget)
            {
                HostArmy.SwitchStatus(Run, visibleTarget);
                return true;
            }

            // With no target at all, the army stays idle and checks again on the next tick.
            return true;
        }

        public override void Play(Army targetArmy)
        {
            HostArmy.StopMove();
            HostArmy.PlayIdle();
        }
    }
}
