/*
 * Runs the inherited property-change logic when the releaser army raises
 * EventBePerformNormalSkillBefore. Each event is logged through SkillLog.LogError, then the
 * unchanged arguments go to Process.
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
    public sealed class MayChangePropertyBeNormalAttack : MayChangePropertyAtAction
    {
        public MayChangePropertyBeNormalAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyBeNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribed after base.Attach and removed in Detach before base.Detach, so the
            // handler is gone before the base teardown runs.
            ReleaserArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;
        }

        public void OnEventBePerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // Reads Releaser.Cfg and Target.Cfg, so both armies must be non-null with a loaded Cfg
            // or this throws before Process.
            SkillLog.LogError("--->MayChangePropertyBeNormalAttack.OnEventBePerformSkillBefore. " +
                " ,releaserId: " + args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name +
                " ,targetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name);

            this.Process(sender, args);
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            base.Detach(target);
        }
    }
}
