/*
 * Deals scaled skill-attack damage once, to the target of the releaser's next mid-skill event.
 * Attach hooks the releaser's event. The handler computes the damage, applies it through ChangeHp,
 * then removes itself, so later skills are unaffected.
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
    /// 技能伤害
    /// 也叫物理伤害
    /// f(0.5)。
    /// 
    /// 注意：
    /// 计算出技能等级 index 技能按照技能等级的技能伤害系数
    /// </summary>
    public class SkillBaseDamageScale : IEffect
    {

        private readonly float _skillDamageScale;

        public SkillBaseDamageScale(List<float> args)
        {
            _skillDamageScale = args[0];
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.EventPerformSkillMiddle +=
                new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        }

        void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Trace output goes through SkillLog.LogError with releaser, target, skill and scale,
            // and runs on every trigger.
            SkillLog.LogError("--->SkillBaseDamageScale.OnEventPerformSkillMiddle., ReleaserId: " + args.Releaser.Id +
                " ,releaserName: " + args.Releaser.Cfg.Name +
                " ,TargetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name +
                " ,SkillId: " + args.Skill.CfgId + " ,DamageScale: " + _skillDamageScale);
            var realDamage = DamageCalcUtils.CalcSkillAttackDamage(args.Releaser, args.Target, _skillDamageScale);
            // Uses plain ChangeHp rather than ChangeHpAndShowHp, so no releaser or skill is passed
            // along with the change.
            args.Target.ChangeHp(realDamage);
            // Removal with a new delegate instance matches the one added in Attach because it has
            // the same target object and method.
            args.Releaser.EventPerformSkillMiddle -= new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        }
        public static SkillBaseDamageScale CreateObject(List<float> args)
        {
            return new SkillBaseDamageScale(args);
        }

        public override void Detach(Army target)
        {
            base.Detach(target);
        }

    }

}
