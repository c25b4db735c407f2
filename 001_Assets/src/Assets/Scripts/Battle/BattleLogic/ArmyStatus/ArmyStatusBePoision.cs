/*
 * On entry, stops the army, makes the given army its attack target and fires one normal skill at
 * it. Later ticks wait in ArmyStatusBase.Tick while DoingAction is set, then BaseWorkFlow picks
 * the next status.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusBePoision : ArmyStatusBase
    {
        private Vector3 _oldTargetPos;
        private NormalSkill _normalSkill;

        public ArmyStatusBePoision(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.BePoision)
        {
            // The normal skill is fetched once here and reused on every Play.
            _normalSkill = HostArmy.GetNormalSkill();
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
            HostArmy.StopMove();
            UpdateAttingTarget(targetArmy);
            RunNormalSkill();
        }

        public override void ProcessStuck()
        {
            HostArmy.MoveTo(ref _oldTargetPos);
        }

        private void RunNormalSkill()
        {
            HostArmy.LookRotation();
            HostArmy.DoingAction = true;
            _normalSkill.Run(TargetArmy);
        }
    }
}
