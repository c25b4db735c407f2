/*
 * Hands each pre-skill event raised by the releaser army to Process, relying on the eight-entry
 * argument layout that MayChangePropertyAtCondition parses.
 */
using System.Collections.Generic;
using cfg;
using Assets.Scripts.Battle;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyAtTargetHpUnder : MayChangePropertyAtCondition
    {
        public MayChangePropertyAtTargetHpUnder(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyAtTargetHpUnder CreateObject(List<float> args)
        {
            return new MayChangePropertyAtTargetHpUnder(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            // Assigned by hand because base.Attach is skipped, and Detach later reads this field
            // to remove the handler.
            ReleaserArmy = releaser;
            releaser.EventPerformSkillBefore += OnEventPerformSkillBefore;
        }

        public override void Detach(Army target)
        {
            // Skips the removal when Attach never ran; this override does not call base.Detach.
            if (ReleaserArmy != null)
                ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
        }


        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            this.Process(sender, args);
        }
    }
}
