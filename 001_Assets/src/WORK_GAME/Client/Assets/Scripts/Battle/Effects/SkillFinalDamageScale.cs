/*
 * Raises the target's final-damage-scale property by a fixed amount while attached and lowers it
 * by the same amount on Detach. Neither method calls the IEffect base versions, and only args[0]
 * is read.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 最终伤害倍率
    /// 也叫物理伤害
    /// f(0.5)。
    /// 
    /// 注意：
    /// 计算出技能等级 index 技能按照技能等级的技能伤害系数
    /// </summary>
    public sealed class SkillFinalDamageScale : IEffect
    {

        private readonly float _skillDamageScale;

        public SkillFinalDamageScale(float skillDamageScale)
        {
            _skillDamageScale = skillDamageScale;
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {

            SkillLog.LogError("--->SkillFinalDamageScale.attach. ,releaserId: " + releaser.Id + 
                " ,name: " + releaser.Cfg.Name + 
                " ,targetId: "+ target.Id + " ,name: " + target.Cfg.Name + 
                " ,finalDamageScale: " + _skillDamageScale);
            // Detach passes the negated value, so with 0.3 the calls are +0.3 and then -0.3. Each
            // Attach needs exactly one Detach on the same army.
            target.ChangeProperty(ArmyPropertyType.ARMY_PROPERTY_TYPE_FINAL_DAMAGE_SCALE, _skillDamageScale);
        }

        public static SkillFinalDamageScale CreateObject(List<float> args)
        {
            return new SkillFinalDamageScale(args[0]);
        }

        public override void Detach(Army target)
        {
            target.ChangeProperty(ArmyPropertyType.ARMY_PROPERTY_TYPE_FINAL_DAMAGE_SCALE, -_skillDamageScale);
        }

    }

}
