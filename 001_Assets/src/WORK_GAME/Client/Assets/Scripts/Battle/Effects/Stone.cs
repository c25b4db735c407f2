/*
 * Calls Stone on the target with the releaser on Attach and with null on Detach, skipping the
 * IEffect base Attach and Detach; the effect has no fields of its own.
 */
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;
using GameServer.Proto.Public;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 定身
    /// 作用于 目标身体，并无视目标的定身免疫属性
    /// </summary>
    public sealed class Stone:IEffect
    {
        public Stone()   
        {
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 使部队石化, " + target.Name +" ,time: " + Time.time);
            target.Stone(releaser);
        }
        public static Stone CreateObject(List<float> args)
        {
            return new Stone();
        }

        public override void Detach(Army target)
        {
            // The log omits the releaser because Detach is given only the target.
            SkillLog.LogError(", detach, 使部队石化, " + target.Name + " ,time: " + Time.time);
            target.Stone(null);
        }
    }
}
