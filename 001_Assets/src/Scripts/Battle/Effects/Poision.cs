/*
 * Poisons the target on attach, naming the releaser as the source, and clears it on detach by
 * passing null. Neither method calls the base Attach or Detach.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class Poision : IEffect
    {
        public Poision()
        {
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 使部队中毒, " + target.Name + " ,time: " + Time.time);
            target.Poision(releaser);
        }

        public static Poision CreateObject(List<float> args)
        {
            return new Poision();
        }

        public override void Detach(Army target)
        {
            SkillLog.LogError(", detach, 使部队中毒, " + target.Name + " ,time: " + Time.time);
            // Passing null stands for "no poisoner".
            target.Poision(null);
        }
    }
}
