/*
 * Runs the inherited property-change logic when the releaser army raises
 * EventBePerformNormalSkillMiddle. Attach and the handler both write diagnostics through
 * SkillLog.LogError. The handler then gives Process a new argument object with the two armies in
 * swapped positions.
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
    public sealed class MayChangePropertyBeDamage : MayChangePropertyAtAction
    {
        public MayChangePropertyBeDamage(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeDamage CreateObject(List<float> args)
        {
            return new MayChangePropertyBeDamage(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError("--->MayChangePropertyBeDamage.attach.");
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventBePerformNormalSkillMiddle += OnEventBePerformSkillMiddle;
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventBePerformNormalSkillMiddle -= OnEventBePerformSkillMiddle;
            base.Detach(target);
        }

        public void OnEventBePerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Reads Cfg.Name on both armies, so a missing army or Cfg throws before Process is
            // reached.
            SkillLog.LogError("--->MayChangePropertyBeDamage.OnEventBePerformSkillMiddle. " +
                ",releaserId: " + args.Releaser.Id + " ,name: " + args.Releaser.Cfg.Name +
                " ,targetId: " + args.Target.Id + " ,name: " + args.Target.Cfg.Name);

            // args.Target goes first and args.Releaser second, reversing the incoming order as
            // MayChangePropertyAtDodge also does.
            Army.SkillEventArgs newArgs = new Army.SkillEventArgs(args.Target, args.Releaser, args.Skill);

            this.Process(sender, newArgs);
        }

    }
}
