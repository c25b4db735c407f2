/*
 * Runs the inherited property-change logic when the releaser army raises
 * EventBePerformNormalSkillCrit. The handler logs both armies, then sets _createTime and calls
 * Process with the arguments unchanged.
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
    public sealed class MayChangePropertyBeNormalCrit : MayChangePropertyAtAction
    {
        public MayChangePropertyBeNormalCrit(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeNormalCrit CreateObject(List<float> args)
        {
            return new MayChangePropertyBeNormalCrit(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventBePerformNormalSkillCrit += OnEventBePerformSkillCrit;
        }

        public void OnEventBePerformSkillCrit(object sender, Army.SkillEventArgs args)
        {
            // Logs on every crit and reads Cfg.Name on both armies, so both must be non-null.
            SkillLog.LogError("--->MayChangePropertyBeNormalCrit.OnEventBePerformSkillCrit. " +
                ",releaserId: " + args.Releaser.Id + " ,name: " + args.Releaser.Cfg.Name +
                " ,targetId: " + args.Target.Id + " ,name: " + args.Target.Cfg.Name);
            // Set to Time.time plus _arg5 before Process, as in MayChangePropertyAtNormalCrit,
            // while MayChangePropertyBeCrit on this same event leaves it alone.
            _createTime = Time.time + _arg5;
            this.Process(sender, args);
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventBePerformNormalSkillCrit -= OnEventBePerformSkillCrit;
            base.Detach(target);
        }
    }
}
