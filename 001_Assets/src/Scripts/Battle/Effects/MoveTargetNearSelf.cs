/*
 * Pulls the target army to a point a set distance in front of the releaser and turns it to face
 * the releaser. The move happens once, in Attach, through the virtual Process. Detach calls the
 * virtual RollBack, which does nothing here, so a derived effect can override either step.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public class MoveTargetNearSelf : IEffect
    {
        private readonly float _arg0;

        public MoveTargetNearSelf(List<float> args)
        {
            _arg0 = args[0];
        }

        public static MoveTargetNearSelf CreateObject(List<float> args)
        {
            return new MoveTargetNearSelf(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            Process(target);
        }

        public override void Detach(Army target)
        {
            RollBack(target);
            base.Detach(target);
        }

        public virtual void Process(Army excuteArmy)
        {
            if (excuteArmy.IsDead())
                return;

            var trans = ReleaserArmy.ArmyView3D.Transform;
            var posSelf = ReleaserArmy.GetPosition();
            // The point lies _arg0 units along the releaser's view facing. A releaser at the
            // origin facing +z with _arg0 = 3 gives (0, 0, 3).
            var posPointInFront = posSelf + trans.rotation*Vector3.forward*_arg0;
            var targetPos = excuteArmy.GetPosition();
            var dis = Vector3.Distance(posPointInFront, targetPos);
            // A target already less than 1 unit from the point is left where it is and is not
            // turned.
            if(dis<1)
                return;

            excuteArmy.FlickerToTargetPos(posPointInFront);
            excuteArmy.ArmyView3D.LookRotation(ReleaserArmy);
        }

        /// <summary>
        /// Empty here, so the move is not undone on detach.
        /// </summary>
        public virtual void RollBack(Army excuteArmy)
        {
        }
    }
}
