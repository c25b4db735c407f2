/*
 * Builds its state from the shared argument list through the base constructor. Attach and Detach
 * skip both base.Attach and base.Detach and subscribe to no event.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Assets.Scripts.Battle;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyBeNormalSexAttack : MayChangePropertyAtAction
    {
        public MayChangePropertyBeNormalSexAttack(List<float> args) : base(args)
        {

        }

        /// <summary>
        /// Factory matching the CreateObject signature of the other effects.
        /// </summary>
        public static MayChangePropertyBeNormalSexAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyBeNormalSexAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            //no use
        }

        public override void Detach(Army target)
        {
            //no use
        }
    }
}
