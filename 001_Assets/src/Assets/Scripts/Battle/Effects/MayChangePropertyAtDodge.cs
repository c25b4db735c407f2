/*
 * Ties the inherited property-change logic to the releaser army's dodge event. Attach subscribes
 * after base.Attach, Detach unsubscribes before base.Detach, and each dodge reaches Process with
 * newly built event arguments.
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
    public sealed class MayChangePropertyAtDodge : MayChangePropertyAtAction
    {
        public MayChangePropertyAtDodge(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyAtDodge CreateObject(List<float> args)
        {
            return new MayChangePropertyAtDodge(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventArmyDodge += OnArmyDodge;
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventArmyDodge -= OnArmyDodge;
            base.Detach(target);
        }

        void OnArmyDodge(object sender, Army.SkillEventArgs args)
        {
            // Passes args.Target first and args.Releaser second, the reverse of the incoming
            // roles, so Process sees the two armies in swapped positions.
            Army.SkillEventArgs newArgs = new Army.SkillEventArgs(args.Target, args.Releaser, args.Skill);
            this.Process(sender, newArgs);
        }
    }
}
