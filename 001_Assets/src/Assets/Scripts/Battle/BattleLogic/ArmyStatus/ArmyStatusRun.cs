/*
 * Moves the army toward a visible enemy. Play starts the run toward the given army. After
 * ArmyStatusBase.Tick, each tick switches to NormalAttack as soon as a target is in attack range
 * and follows whichever army GetVisibleTarget now returns. It falls back to Idle when no army is
 * visible.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusRun : ArmyStatusBase
    {
        /// <summary>
        /// Destination of the last MoveTo; it is compared with the target's position to decide
        /// whether to repath.
        /// </summary>
        private Vector3 _oldTargetPos;

        public ArmyStatusRun(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.Run)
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
            }
            else
            {
                Army visibleTarget = HostArmy.GetVisibleTarget();
                if (null != visibleTarget)
                {

                    // A squared distance above 0.1 (about 0.32 units) counts as the target having
                    // moved. A 0.4 shift gives 0.16 and reissues MoveTo; a 0.2 shift gives 0.04
                    // and keeps the path unless IsWalker fails below.
                    float dis = (_oldTargetPos-visibleTarget.GetPosition()).sqrMagnitude;
                    if (dis > 0.1f)
                    {
                        _oldTargetPos = visibleTarget.GetPosition();
                        HostArmy.MoveTo(ref _oldTargetPos);
                        return true;
                    }

                    if (!HostArmy.GetArmyView3D().IsWalker(_oldTargetPos))
                    {
                        HostArmy.MoveTo(ref _oldTargetPos);
                        return true;
                    }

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
            if (targetArmy == null)
            {
                GameDebug.LogError("switch run status . find error. targetArmy is null.");
                return;
            }

            _oldTargetPos = targetArmy.GetPosition();
            HostArmy.MoveTo(ref _oldTargetPos);
            HostArmy.PlayRun();
        }

        public override void ProcessStuck()
        {
            HostArmy.MoveTo(ref _oldTargetPos);
        }
    }
}
