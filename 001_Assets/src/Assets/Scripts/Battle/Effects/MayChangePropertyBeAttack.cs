/*
 * Runs the inherited property-change logic whenever the releaser army raises
 * EventBePerformSkillBefore. The army subscribed to in Attach is kept in subscribedReleaser, so
 * Detach unsubscribes from that same army.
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
    public sealed class MayChangePropertyBeAttack : MayChangePropertyAtAction
    {
        public MayChangePropertyBeAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyBeAttack(args);
        }

        private Army subscribedReleaser;

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribes through the releaser parameter, which is the army stored in
            // subscribedReleaser on the next line.
            releaser.EventBePerformSkillBefore += OnEventBePerformSkillBefore;
            subscribedReleaser = releaser;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            this.Process(sender, args);
        }

        public override void Detach(Army target)
        {
            // Clearing the field after unsubscribing makes a second Detach skip the removal, while
            // base.Detach still runs each time.
            if (subscribedReleaser != null)
            {
                subscribedReleaser.EventBePerformSkillBefore -= OnEventBePerformSkillBefore;
                subscribedReleaser = null;
            }
            base.Detach(target);
        }
    }
}
