/*
 * Forces a sneered army to fight the army that sneered it. Play and Tick attack that army while it
 * is alive and in attack range, and chase it otherwise. _running remembers which of the two is
 * happening, so the animation and the attack target change only when the army switches between
 * them. Once the sneer is cleared, the army moves on to Run or Idle.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusBeSneer : ArmyStatusBase
    {
        private Vector3 _oldTargetPos;
        /// <summary>
        /// True while chasing the sneer source and false while attacking it; PlayAnimation reads it
        /// to choose between PlayRun and StopMove.
        /// </summary>
        private bool _running = false;

        public ArmyStatusBeSneer(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.BeSneer)
        {
        }

        void RunNormalSkill()
        {
            HostArmy.LookRotation();
            HostArmy.DoingAction = true;
            HostArmy.GetNormalSkill().Run(TargetArmy);
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            Army target = HostArmy.SneerAttackedArmy;

            if (null != target)
            {
                // This is reached only when no action is running, because ArmyStatusBase.Tick
                // returns true while DoingAction is set. So each new normal skill starts only
                // after the previous one ends.
                if (!target.IsDead() && HostArmy.IsAttackRange(target))
                {
                    if (_running)
                    {
                        _running = false;
                        PlayAnimation();
                        UpdateAttingTarget(target);
                    }

                    RunNormalSkill();
                    return true;
                }

                if (!_running)
                {
                    _running = true;
                    PlayAnimation();
                }

                // The army repaths only when the target has moved. A squared distance above 0.1
                // means about 0.32 units, so a 0.5 move (0.25) reissues MoveTo and a 0.3 move
                // (0.09) does not.
                float dis = (_oldTargetPos - target.GetPosition()).sqrMagnitude;
                if (dis > 0.1f)
                {
                    _oldTargetPos = target.GetPosition();
                    HostArmy.MoveTo(ref _oldTargetPos);
                    return true;
                }

                // Even when the target is still, MoveTo is reissued if the view's IsWalker check
                // fails for the recorded position.
                if (!HostArmy.GetArmyView3D().IsWalker(_oldTargetPos))
                {
                    HostArmy.MoveTo(ref _oldTargetPos);
                    return true;
                }

                return true;

            }

            // A dead sneer source was already sent to Idle by ArmyStatusBase.Tick, so this path
            // handles a sneer that has been cleared.
            Army attackTarget = HostArmy.GetVisibleTarget();
            if (null != attackTarget)
            {
                HostArmy.SwitchStatus(Run, attackTarget);
            }
            else
            {
                HostArmy.SwitchStatus(Idle, null);
                GameDebug.LogError("army logic error. can't find visible target.  (sneer)");
            }

            return true;
        }

        public override void Play(Army targetArmy)
        {
            if (targetArmy == null)
            {
                GameDebug.LogError("find error. sneer army is null");
                return;
            }

            if (!targetArmy.IsDead() && HostArmy.IsAttackRange(targetArmy))
            {
                _running = false;
                UpdateAttingTarget(targetArmy);
                PlayAnimation();
                RunNormalSkill();
            }
            else
            {
                _running = true;
                _oldTargetPos = targetArmy.GetPosition();
                HostArmy.MoveTo(ref _oldTargetPos);
                PlayAnimation();
            }
        }

        void PlayAnimation()
        {
            if (_running)
            {
                HostArmy.PlayRun();
            }
            else
            {
                HostArmy.StopMove();
            }
        }

        public override void ProcessStuck()
        {
            HostArmy.MoveTo(ref _oldTargetPos);
        }
    }
}
