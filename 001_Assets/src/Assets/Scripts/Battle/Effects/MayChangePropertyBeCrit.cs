/*
 * Runs the inherited property-change logic whenever the releaser army raises
 * EventBePerformNormalSkillCrit, forwarding the event arguments unchanged.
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
    public sealed class MayChangePropertyBeCrit : MayChangePropertyAtAction
    {
        public MayChangePropertyBeCrit(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyBeCrit CreateObject(List<float> args)
        {
            return new MayChangePropertyBeCrit(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.EventBePerformNormalSkillCrit += OnBePerformNormalSkillCrit;
        }

        public override void Detach(Army target)
        {
            // Removal goes through ReleaserArmy, so it relies on that property holding the same
            // releaser passed to Attach.
            ReleaserArmy.EventBePerformNormalSkillCrit -= OnBePerformNormalSkillCrit;
            base.Detach(target);
        }

        void OnBePerformNormalSkillCrit(object sender, Army.SkillEventArgs args)
        {
            // Unlike MayChangePropertyBeNormalCrit on the same event, this handler does not set
            // _createTime before Process.
            this.Process(sender, args);
        }
    }
}
