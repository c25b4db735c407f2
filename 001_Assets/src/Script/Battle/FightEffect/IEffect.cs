/*
 * Base for battle skill effects. Attach stores the releaser, target and skill that later helpers
 * read, and Detach clears them again. GetTargets turns an EffectTargetType into a
 * cfg.SkillSelectCondition, asks Battle.SelectValidTargetEx for matching armies around a reference
 * army and drops dead ones; GetTargetsEx merges such a result into a caller's list without
 * duplicates. SetReferenceArmy picks that reference army from a skill event, and the Judge helpers
 * test a target's property, HP share or immune state against a threshold. GetTargets and DumpInfo
 * dereference fields set by Attach, so they belong between Attach and Detach.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Battle.BattleLogic;
using GameServer.Proto.Commom;
using UnityEngine;
using String = System.String;

namespace Assets.Scripts.Battle
{
    public abstract class IEffect
    {
        /// <summary>
        /// GetTargets handles every value. Self, Enemy, EnemyAttackSelf and SelfNormalTarget return
        /// a single army directly. The rest become a select rule plus a side for the battle's range
        /// search.
        /// </summary>
        public enum EffectTargetType
        {
            Self,
            Enemy,
            OurAttackMin,
            OurAttackMax,
            OurDefMin,
            OurDefMax,
            OurHpMin,
            OurHpMax,
            EnemyAttackMin,
            EnemyAttackMax,
            EnemyDefMin,
            EnemyDefMax,
            EnemyHpMin,
            EnemyHpMax,
            OurAll,
            EnemyAll,
            EnemyAttackSelf,
            OurRenZuAll,
            OurShenZuAll,
            OurChongZuAll,
            EnemyRenZuAll,
            EnemyShenZuAll,
            EnemyChongZuAll,
            OurHpPercentMin,
            OurHpPercentMax,
            EnemyHpPercentMin,
            EnemyHpPercentMax,
            SelfNormalTarget,
            AllFriendsExceptSelf,
            AllEnemiesExceptTarget
        }

        /// <summary>
        /// Keys for ChangeParameter; the base implementation ignores them.
        /// </summary>
        public enum SkillParameterType
        {
            RangeType,
            RangeArg1,
            RangeArg2,
            EffectTargetType,
            EffectDuration,
        }

        public enum ReferenceArmyType
        {
            Self,
            AttackedEnemy,
            AttackingEnemy,
            SelectedTarget
        }

        /// <summary>
        /// EventPerformNormalSkillBefore shares value 0 with AtNormalAttack, so a comparison cannot
        /// tell the two apart and a switch cannot list both as separate case labels.
        /// </summary>
        public enum SkillActionType
        {
            AtNormalAttack,
            BeNormalAttack,
            AtSkillAttack,
            BeSkillAcctck,
            AtCrit,
            BeCrit,
            AtDodge,
            BeDodge,
            AtSexAttack,
            BeAexAttack,
            AtDie,
            EventPerformNormalSkillBefore = AtNormalAttack,
        }

        public enum SkillActionMoment
        {
            Start,
            Before,
            Middle,
            After,
            End
        }

        /// <summary>
        /// Comparison used by JudgePropertyValueCondition and JudgeHpCondition; the HP check throws
        /// on Equal instead of comparing.
        /// </summary>
        protected enum Condition
        {
            GreaterThan,
            GreaterThanOrEqualTo,
            Equal,
            LessThan,
            LessThanOrEqualTo,
        }

        /// <summary>
        /// Set only by SetReferenceArmy; Attach and Detach leave it alone, so it keeps its last
        /// value after Detach.
        /// </summary>
        public Assets.Scripts.Battle.BattleLogic.Army ReferenceArmy;
        /// <summary>
        /// These three are filled by Attach and nulled by Detach. GetTargets dereferences
        /// ReleaserArmy, and DumpInfo dereferences ReleaserArmy and TargetArmy, so calling either
        /// before Attach or after Detach throws NullReferenceException.
        /// </summary>
        protected Assets.Scripts.Battle.BattleLogic.Army ReleaserArmy;
        protected Assets.Scripts.Battle.BattleLogic.Army TargetArmy;
        protected Skill CurrentSkill;

        protected IEffect()
        { 
        }

        /// <summary>
        /// The sender is cast to Army, so a sender of any other type throws InvalidCastException.
        /// Example: with AttackingEnemy the reference becomes args.Releaser. SelectedTarget ignores
        /// the event and uses the TargetArmy given to Attach. An unlisted type leaves ReferenceArmy
        /// unchanged.
        /// </summary>
        protected void SetReferenceArmy(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args, ReferenceArmyType type)
        {
            var army = (Assets.Scripts.Battle.BattleLogic.Army)sender;
            switch (type)
            {
                case ReferenceArmyType.Self:
                    {
                        ReferenceArmy = army;
                        break;
                    }
                case ReferenceArmyType.AttackedEnemy:
                    {
                        ReferenceArmy = args.Target;
                        break;
                    }
                case ReferenceArmyType.AttackingEnemy:
                    {
                        ReferenceArmy = args.Releaser;
                        break;
                    }

                case ReferenceArmyType.SelectedTarget:
                    {
                        ReferenceArmy = TargetArmy; 
                        break;
                    }
            }
        }

        /// <summary>
        /// 动态设置技能参数
        /// </summary>
        public virtual void ChangeParameter(SkillParameterType parameterType, float value, cfg.SkillBuffCfg skilBuffCfg = null, cfg.SkillBaseCfg skillBuffCfg = null)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// 类型受击方战斗属性是否改变 并计算变化数值
        /// </summary>
        public virtual void GetChangeValue(ref ArmyPropertyType propertyType, ref int propertyValue)
        {
            // Leaving both ref arguments untouched means no property change; overrides report a
            // change by writing the property type and amount through them.
            return;
        }

        public virtual  void Attach(Assets.Scripts.Battle.BattleLogic.Army releaser, Assets.Scripts.Battle.BattleLogic.Army target, Skill skill)
        {
            ReleaserArmy = releaser;
            TargetArmy = target;
            CurrentSkill = skill;
        }

        public virtual void Detach(Assets.Scripts.Battle.BattleLogic.Army target)
        {
            ReleaserArmy = null;
            TargetArmy = null;
            CurrentSkill = null;
        }

        /// <summary>
        /// Appends new living targets to the caller's list. Entries already present, as judged by
        /// Contains, are not added twice, and armies already in the list stay even if dead.
        /// Example: targets holds A and the search yields A, B (dead) and C, so targets ends as A,
        /// C.
        /// </summary>
        protected void GetTargetsEx(Assets.Scripts.Battle.BattleLogic.Army referenceArmy, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs skillEventArgs, EffectTargetType type, ref List<Assets.Scripts.Battle.BattleLogic.Army> targets, cfg.SkillRangeContext targetRange, cfg.SkillTargetArmyType targetArmyType, int size)
        {
            var z = GetTargets(referenceArmy, skillEventArgs, type, targetRange, targetArmyType, size);
            // EnemyAttackSelf returns the event's releaser without a death check, so this filter
            // is what keeps a dead army out of the merge.
            z.RemoveAll(s => s.IsDead());
            foreach (var temp in z)
            {
                if (!targets.Contains(temp))
                {
                    targets.Add(temp);
                }
            }
        }

        /// <summary>
        /// Early-return cases build the result from the releaser, the event or the reference army's
        /// attack target. Every other case only fills in temp, then falls through to a side
        /// adjustment and the battle's range search. The search results are copied into a new List
        /// and stripped of dead armies.
        /// </summary>
        protected List<Army> GetTargets(Assets.Scripts.Battle.BattleLogic.Army referenceArmy, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs skillEventArgs, EffectTargetType type, cfg.SkillRangeContext targetRange, cfg.SkillTargetArmyType targetArmyType, int size)
        {
            // Every case that reaches the search sets TargetSelect and TargetType itself;
            // TargetArmyType and TargetSize come straight from the arguments.
            var temp = new cfg.SkillSelectCondition
            {
                TargetSelect = cfg.SkillTargetSelect.kNone,
                TargetType = cfg.SkillTargetType.kSelf,
                TargetArmyType = targetArmyType,
                TargetSize = size,
            };

            var rangeType = targetRange;
            var targetReferenceArmy = referenceArmy;
            // SelectValidTargetEx fills this through ref, and its contents are then copied into
            // the returned List.
            var targetsExceptTarget = new BetterList<Assets.Scripts.Battle.BattleLogic.Army>(); //替代填充目标参考部队
            var targetsExceptTargetMyself = new List<Assets.Scripts.Battle.BattleLogic.Army>(); //范围选择的部队, 执行形成最后的目标

            switch (type)
            {
                // A dead releaser yields an empty list.
                case EffectTargetType.Self:
                    {
                        targetsExceptTargetMyself.Add(ReleaserArmy);
                        targetsExceptTargetMyself.RemoveAll(s => s.IsDead());
                        return targetsExceptTargetMyself;
                    }
                case EffectTargetType.Enemy:
                    {
                        targetsExceptTargetMyself.RemoveAll(s => s.IsDead());
                        targetsExceptTargetMyself.Add(skillEventArgs.Target);
                        return targetsExceptTargetMyself;
                    }
                // The twelve attack, defence and HP cases pair a min or max select rule with kSelf
                // for the Our forms and kEnemyAll for the Enemy forms.
                case EffectTargetType.OurAttackMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kAttackMin;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.OurAttackMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kAttackMax;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }

                case EffectTargetType.OurDefMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kDefenseMin;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.OurDefMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kDefenseMax;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.OurHpMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpMin;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.OurHpMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpMax;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.EnemyAttackMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kAttackMin;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyAttackMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kAttackMax;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyDefMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kDefenseMin;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyDefMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kDefenseMax;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyHpMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpMin;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyHpMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpMax;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.OurAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.EnemyAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                // The army that attacked, taken from the event, is returned as is, with no death
                // check.
                case EffectTargetType.EnemyAttackSelf:
                    {
                        targetsExceptTargetMyself.Add(skillEventArgs.Releaser);
                        return targetsExceptTargetMyself;
                    }
                // These six cases keep kNone selection and differ only in TargetType: three use
                // kSelf-prefixed types and three use kEnemy-prefixed types.
                case EffectTargetType.OurRenZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kSelfHorse;
                        break;;
                    }
                case EffectTargetType.OurShenZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kSelfShooter;
                        break;
                    }
                case EffectTargetType.OurChongZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kSelfSicker;
                        break;
                    }
                case EffectTargetType.EnemyRenZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kEnemyHorse;
                        break;
                    }
                case EffectTargetType.EnemyShenZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kEnemyShooter;
                        break;
                    }
                case EffectTargetType.EnemyChongZuAll:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kEnemySicker;
                        break;
                    }
                // Same pairing as the attack and HP cases above, using kHpScaleMin or kHpScaleMax.
                case EffectTargetType.OurHpPercentMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpScaleMin;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.OurHpPercentMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpScaleMax;
                        temp.TargetType = cfg.SkillTargetType.kSelf;
                        break;
                    }
                case EffectTargetType.EnemyHpPercentMin:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpScaleMin;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                case EffectTargetType.EnemyHpPercentMax:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kHpScaleMax;
                        temp.TargetType = cfg.SkillTargetType.kEnemyAll;
                        break;
                    }
                // Starts from the reference army, not the releaser. It takes that army's current
                // normal attack target, or the nearest enemy from Battle when it has none.
                case EffectTargetType.SelfNormalTarget:
                    {
                        var target = targetReferenceArmy.GetNormalAttackingTarget();
                        if (target == null)
                            target = Singleton<Battle>.Instance.GetNearestEnemy(targetReferenceArmy);
                        targetsExceptTargetMyself.Add(target);
                        targetsExceptTargetMyself.RemoveAll(s => s.IsDead());
                        return targetsExceptTargetMyself;
                    }
                case EffectTargetType.AllFriendsExceptSelf:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kSelfExceptSelf;
                        break;
                    }
                case EffectTargetType.AllEnemiesExceptTarget:
                    {
                        temp.TargetSelect = cfg.SkillTargetSelect.kNone;
                        temp.TargetType = cfg.SkillTargetType.kExceptTarget;
                        break;
                    }
                default:
                    {
                        // Every EffectTargetType value has a case, so only an integer cast from
                        // outside the enum lands here.
                        throw new ArgumentOutOfRangeException("type");
                    }
            }

            // Needs ReleaserArmy set by Attach, or this line throws NullReferenceException. A
            // kSelf range skips the adjustment even when the releaser and the reference army are
            // on opposite sides.
            if (ReleaserArmy.IsEnemy(referenceArmy) && rangeType.RangeType != cfg.SkillRangeType.kSelf)
            {
                //此出是针对敌军释放的非自身技能进行的操作, 将目标范围调换
                PublicFunExt.AdjustSelectCondition(temp);
            }
            // The search runs around targetReferenceArmy with the releaser passed alongside, and
            // appends to targetsExceptTarget through ref.
            Battle.SelectValidTargetEx(temp, rangeType, targetReferenceArmy, ref targetsExceptTarget, ReleaserArmy);
            foreach (var temp1 in targetsExceptTarget)
            {
                targetsExceptTargetMyself.Add(temp1);
            }

            targetsExceptTargetMyself.RemoveAll(s => s.IsDead());
            return targetsExceptTargetMyself;
        }

        /// <summary>
        /// Scales the property by percent and truncates to int before comparing. Example: a value
        /// of 101 with percent 0.5 gives 50.5, cut to 50, so GreaterThanOrEqualTo 51 is false while
        /// LessThan 51 is true.
        /// </summary>
        protected bool JudgePropertyValueCondition(Army target, ArmyPropertyType type, float percent,
            Condition condition, int conditionValue)
        {
            int initValue = (int) (target.getValue(type)*percent);
            switch (condition)
            {
                case Condition.GreaterThan:
                {
                    return initValue > conditionValue;
                }
                case Condition.GreaterThanOrEqualTo:
                {
                    return initValue >= conditionValue;
                }
                case Condition.Equal:
                {
                    return initValue == conditionValue;
                }
                case Condition.LessThan:
                {
                    return initValue < conditionValue;
                }
                case Condition.LessThanOrEqualTo:
                {
                    return initValue <= conditionValue;
                }
                default:
                {
                    // The five declared conditions all return above, so only an integer cast from
                    // outside the enum gets here.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// 判断免疫类型
        /// </summary>
        protected bool JudgeStatusCondition(Army target, ImmuneType immuneType)
        {
            var isPass = false;
            // Any immune state above zero counts as immune; zero or below does not.
            isPass = target.GetImmuneState(immuneType) > 0;
            return isPass;
        }

        protected bool JudgeHpCondition(Assets.Scripts.Battle.BattleLogic.Army target, ArmyPropertyType type, Condition condition, float conditionPercent)
        {
            // conditionPercent is compared directly with GetHpPercent, so it has to use the same
            // scale that method returns.
            var hp = target.GetHpPercent();
            switch (condition)
            {
                case Condition.GreaterThan:
                    {
                        return hp > conditionPercent;
                    }
                case Condition.GreaterThanOrEqualTo:
                    {
                        return hp >= conditionPercent;
                    }
                case Condition.Equal:
                    {
                        // Equal is refused with an exception rather than compared, so HP
                        // conditions must use one of the four ordering tests.
                        throw new ArgumentOutOfRangeException();
                    }
                case Condition.LessThan:
                    {
                        return hp < conditionPercent;
                    }
                case Condition.LessThanOrEqualTo:
                    {
                        return hp <= conditionPercent;
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }
        }

        /// <summary>
        /// Builds a one-line summary of config ids. A null CurrentSkill prints 0, but a null
        /// releaser or target throws.
        /// </summary>
        protected string DumpInfo()
        {
            var sb = new StringBuilder(100);
            sb.AppendFormat("ReleaserArmy:{0}, TargetArmy:{1}, CurrentSkill:{2}", ReleaserArmy.Cfg.CfgId, TargetArmy.Cfg.CfgId,
                CurrentSkill == null ? 0 : CurrentSkill.CfgId);
            return sb.ToString();
        }
    }
}
