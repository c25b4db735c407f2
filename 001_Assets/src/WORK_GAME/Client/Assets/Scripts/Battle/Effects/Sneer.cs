/*
 * Calls Sneer on the target with the releaser on Attach and with null on Detach, bypassing the
 * IEffect base Attach and Detach.
 */
using UnityEngine;
using Assets.Scripts.Battle.BattleLogic;
using GameServer.Proto.Public;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 嘲讽
    /// 作用于 目标身体，并无视目标的嘲讽免疫属性
    /// </summary>
    public sealed class Sneer:IEffect
    {
        public Sneer()   
        {
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            SkillLog.LogError(releaser.Name + ", attach, 嘲讽部队, " + target.Name +" ,time: " + Time.time);
            target.Sneer(releaser);
        }
        public static Sneer CreateObject(List<float> args)
        {
            return new Sneer();
        }

        public override void Detach(Army target)
        {
            // Detach receives only the target, so this log has no releaser name.
            SkillLog.LogError(", detach, 嘲讽部队, " + target.Name + " ,time: " + Time.time);
            target.Sneer(null);
        }
    }
}
