/*
 * Runs the inherited property-change logic on the releaser army's EventArmyDodge, the same event
 * MayChangePropertyAtDodge listens to. Unlike that class, it forwards the arguments unchanged
 * instead of swapping the armies.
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
    public sealed class MayChangePropertyBeNormalDodge : MayChangePropertyAtAction
    {
        public MayChangePropertyBeNormalDodge(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeNormalDodge CreateObject(List<float> args)
        {
            return new MayChangePropertyBeNormalDodge(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribed after base.Attach and removed before base.Detach, matching the other
            // action effects.
            ReleaserArmy.EventArmyDodge += OnArmyDodge;
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventArmyDodge -= OnArmyDodge;
            base.Detach(target);
        }

        void OnArmyDodge(object sender, Army.SkillEventArgs args)
        {
            this.Process(sender, args);
        }
    }
}
