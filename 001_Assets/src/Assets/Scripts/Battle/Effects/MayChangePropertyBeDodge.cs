/*
 * Runs the inherited property-change logic each time the releaser army raises EventArmyBeDodge. It
 * subscribes after base.Attach and unsubscribes before base.Detach.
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
    public sealed class MayChangePropertyBeDodge : MayChangePropertyAtAction
    {
        public MayChangePropertyBeDodge(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeDodge CreateObject(List<float> args)
        {
            return new MayChangePropertyBeDodge(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventArmyBeDodge += OnArmyBeDodge;
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventArmyBeDodge -= OnArmyBeDodge;
            base.Detach(target);
        }

        void OnArmyBeDodge(object sender, Army.SkillEventArgs args)
        {
            // Passes the arguments through unchanged, unlike MayChangePropertyAtDodge, which swaps
            // the two armies.
            this.Process(sender, args);
        }
    }
}
