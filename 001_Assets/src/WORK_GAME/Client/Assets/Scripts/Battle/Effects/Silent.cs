/*
 * Silences the target on Attach, passing the releaser, and lifts it on Detach by passing null.
 * Neither method calls the IEffect base versions.
 */
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;
using GameServer.Proto.Public;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 沉默
    /// 作用于 目标身体，并无视目标的沉默免疫属性
    /// </summary>
    public sealed class Silent:IEffect
    {
        public Silent()   
        {
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 使部队沉默, " + target.Name +" ,time: " + Time.time);
            target.Silent(releaser);
        }
        public static Silent CreateObject(List<float> args)
        {
            return new Silent();
        }

        public override void Detach(Army target)
        {
            // Detach is given only the target, so this log line has no releaser name.
            SkillLog.LogError(", detach, 使部队沉默, " + target.Name + " ,time: " + Time.time);
            target.Silent(null);
        }
    }
}
