/*
 * Deals scaled skill-attack damage in a configurable shape, but only on normal attacks. Attach
 * subscribes to TargetArmy's EventPerformNormalSkillMiddle instead of the general mid-skill event,
 * and Detach removes that subscription. Configuration uses a nine-value layout of scale, shape,
 * two shape arguments, filters, count and reference type, and becomes one SkillRangeContext. On
 * each normal attack the handler resolves a reference army, gathers targets into a new list
 * through GetTargetsEx, and damages each with a value from the attacker.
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
    /// 注意：仅作用与通常攻击
    /// 计算出技能等级 index 技能按照技能等级的技能伤害系数
    /// </summary>
    public class SkillBaseDamageScaleInVariousShapeAtNormalAttack : IEffect
    {

        private readonly float _skillDamageScale;
        private readonly SkillRangeType _mSkillRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly EffectTargetType _mTargetType;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly SkillTargetSelect _mTargetSelect;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mSkillRangeContext;

        /// <summary>
        /// The int casts truncate toward zero, so a count of 2.9 in args[7] gives 2.
        /// </summary>
        public SkillBaseDamageScaleInVariousShapeAtNormalAttack(List<float> args)
        {
            _skillDamageScale = args[0];
            _mSkillRangeType = (SkillRangeType)(int)args[1];
            _mRangeArg1 = args[2];
            _mRangeArg2 = args[3];
            _mTargetType = (EffectTargetType)(int)args[4];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[5];
            _mTargetSelect = (SkillTargetSelect)(int)args[6];
            _mSize = (int)args[7];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[8];

            _mSkillRangeContext = new SkillRangeContext();
            _mSkillRangeContext.RangeType = _mSkillRangeType;
            _mSkillRangeContext.Arg1 = _mRangeArg1;
            _mSkillRangeContext.Arg2 = _mRangeArg2;
        }

        public static SkillBaseDamageScaleInVariousShapeAtNormalAttack CreateObject(List<float> args)
        {
            return new SkillBaseDamageScaleInVariousShapeAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribing to this event rather than EventPerformSkillMiddle is what limits the
            // effect to normal attacks; Detach must remove the same event.
            TargetArmy.EventPerformNormalSkillMiddle +=
                new Army.PerformSkillDelegate(OnEventPerformNormalSkillMiddle);
        }

        void OnEventPerformNormalSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Logged on every normal attack through SkillLog.LogError, with ids, names, skill id
            // and scale.
            SkillLog.LogError("--->SkillBaseDamageScaleInVariousShapeAtNormalAttack.OnEventPerformNormalSkillMiddle., ReleaserId: " + args.Releaser.Id +
                " ,releaserName: " + args.Releaser.Cfg.Name +
                " ,TargetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name +
                " ,SkillId: " + args.Skill.CfgId + " ,DamageScale: " + _skillDamageScale);

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // A fresh list for each attack keeps targets from different attacks apart.
            List<Army> mTargetArmies = new List<Army>();

            GetTargetsEx(ReferenceArmy, args, _mTargetType, ref mTargetArmies, _mSkillRangeContext, _mTargetArmyType, _mSize);
            foreach (var targetArmy in mTargetArmies)
            {
                //伤害
                var realDamage = DamageCalcUtils.CalcSkillAttackDamage(args.Releaser, targetArmy, _skillDamageScale);
                // Passes true where the other skill-damage effects pass false, matching the
                // normal-attack trigger. The hit is credited to ReleaserArmy.
                targetArmy.ChangeHpAndShowHp(ReleaserArmy, args.Skill, true, realDamage);
                if (mTargetArmies == null || mTargetArmies.Count == 0)
                {
                    break;
                }
            }
        }
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillMiddle -=
                new Army.PerformSkillDelegate(OnEventPerformNormalSkillMiddle);
            base.Detach(target);
        }

    }

}
