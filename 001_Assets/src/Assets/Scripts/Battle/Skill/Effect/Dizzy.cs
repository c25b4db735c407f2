/*
 * While attached, stuns the target: Attach calls target.Dizzy with the releaser, Detach calls it
 * with null, and both steps are logged.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class Dizzy : IEffect
    {
        public Dizzy()
        {
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 使部队眩晕, " + target.Name + " ,time: " + UnityEngine.Time.time);
            
            target.Dizzy(releaser);
        }

        public static Dizzy CreateObject(List<float> args)
        {
            return new Dizzy();
        }

        public override void Detach(Army target)
        {
            SkillLog.LogError(", detach, 使部队眩晕, " + target.Name + " ,time: " + UnityEngine.Time.time);
            target.Dizzy(null);
        }
    }
}
