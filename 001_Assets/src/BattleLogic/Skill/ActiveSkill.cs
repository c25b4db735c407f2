/*
 * Runs a hero's active skill and resolves its hit on each target. Run stops when the owner's
 * ImmuneChenMo, ImmuneShiHua or ImmuneXuanYun state is above zero, when the battle has ended, or
 * when the owner is dead. Otherwise it resets the cooldown, selects targets, wraps Perform in
 * start and end events, and then clears the targets. PerformSkillBase handles one skill base for
 * each living target: it attaches the configured effects, applies crit and the multipliers to the
 * pending hp change, voids it under immunity, and otherwise appends a result to data.
 */
using Assets.Scripts.Battle.BattleLogic;

using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.NetMsg.Online;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using cfg;

namespace Assets.Scripts.Battle
{
    /// <summary>
    /// 主动技能
    /// </summary>
    public class ActiveSkill : Skill
    {
        public ActiveSkill(int id, Army selfArmy)
            : base(false, id, selfArmy)
        {
        }

        public override void Run(Army selectedTarget)
        {
            if (SelfArmy.GetImmuneState(ImmuneType.ImmuneChenMo) > 0) return;
            if (SelfArmy.GetImmuneState(ImmuneType.ImmuneShiHua) > 0) return;
            if (SelfArmy.GetImmuneState(ImmuneType.ImmuneXuanYun) > 0) return;
            if (Singleton<Battle>.Instance.IsEnd() || SelfArmy.IsDead()) return;

            // The cooldown restarts before targets are chosen, so it is spent even when the debug
            // check below aborts.
            ResetCd();
            SelectValidTargets(SelfArmy);
            Army target = GetFirstTarget();

            //调试模式下无目标时，直接返回
            if (OnlineMgr.Ins.IsDebug && null == target)
            {
                // A missing target aborts only in debug mode, which clears the flag and logs the
                // error. Outside debug mode a null target still flows into the start and end
                // events.
                SelfArmy.DoingActionActiveSkill = false;
                GameDebug.LogError("英雄 CfgId: " + SelfArmy.Cfg.CfgId + ",名称: " + SelfArmy.Name +
                               ", [battlelogic]ActiveSkill Select  targets fail, skillCfgId=" + CfgId);
                return;
            }
            SelfArmy.PerformEventActiveSkillStart(SelfArmy, target, this);
            // Perform's hit count is passed to the end event, and the targets are cleared only
            // after that event.
            int hitedNum = Perform(false);
            SelfArmy.PerformEventActiveSkillEnd(SelfArmy, target, this, hitedNum);
            ClearAllTargets();

            if (IsContinueAttackNotResetCd != null && IsContinueAttackNotResetCd())//我方主动技能以后不用重置cd
            {
                return;
            }
        }

        protected override void PerformSkillBase(bool isNormalSkill, BetterList<Army> targets, SkillBaseCfg skillBaseCfg, PerformSkill data)
        {
            foreach (Army target in targets)
            {
                //目标为空或已死亡时不要继续放技能效果了
                if (null == target || target.IsDead())
                {
                    GameDebug.LogError("[battle]skill target is dead, skillId=" + SkillCfgClone.CfgId);
                    continue;
                }
  
                // 添加buff和效果
                Effects effects = new Effects();
                // Effects collects the effects attached to this target, and every later path
                // releases it, including both immunity exits.
                effects.Init(target);

                // The Before and Middle hooks bracket effect creation, and a null effect is
                // skipped.
                SelfArmy.PerformActiveSkillBefore(SelfArmy, target, this);
                foreach (SkillEffectParams info in skillBaseCfg.EffectParams)
                {
                    IEffect effect = Singleton<EffectManager>.Instance.CreateEffect(info.Id, info.Args);
                    if (effect != null)
                    {
                        effect.Attach(SelfArmy, target, this);
                        effects.AddEffect(effect);
                    }
                }
                SelfArmy.PerformActiveSkillMiddle(SelfArmy, target, this);

                PerformSkillBaseResult.DamageType damageType = PerformSkillBaseResult.DamageType.DamageTypeHit;
                //伤害
                if (target.GetHpChange() != 0)
                {
                    bool isForbidBaoji = ForbidBaoJi(SelfArmy, target);
                    // Crit is rolled only when a change is pending, crit is not forbidden, the
                    // skill is flagged normal, and the target's ImmuneBaoJi state is zero or less.
                    if (!isForbidBaoji && IsNormallSkill && target.GetImmuneState(ImmuneType.ImmuneBaoJi) <= 0)
                    {
                        //暴击概率计算
                        if (DamageCalcUtils.IsBaoJi(SelfArmy, target))
                        {
                            damageType = PerformSkillBaseResult.DamageType.DamageTypeBaoJiTarget;
                            float scale = Consts.BaoJiEffectFixedScale + Singleton<JiYiSuo.JiYiSuoMgr>.Instance.GetJiYiEffectByType(EnumJiYiType.EnumJiYiTypeBaoJi);
                            // With a combined scale of 1.5 and a pending change of 100, the value
                            // 150 is passed to AdjustHpChange, and the cast drops any fraction.
                            int baoWeiValue = (int)(target.GetHpChange() * scale);
                            target.AdjustHpChange(baoWeiValue);
                            data.IsBaoJi = true;
                        }
                    }
                }

                int hpChange = target.GetHpChange();
                //克制计算
                float multi = 0;
                bool isSubDmg = false;
                // A positive change uses 1 + own Kezhi − target Dikang. A zero or negative change
                // uses 1 + target Zhiyu and sets isSubDmg for AdjustMinDamage. For example, 100
                // with Kezhi 0.2 and Dikang 0.1 gives 110.
                if (hpChange > 0)
                {
                    multi = 1 + SelfArmy.getValue(ArmyPropertyType.Kezhi) - target.getValue(ArmyPropertyType.Dikang);
                }
                else
                {
                    multi = 1 + target.getValue(ArmyPropertyType.Zhiyu);
                    isSubDmg = true;
                }

                hpChange = (int)(hpChange * multi);
                //最小免伤和伤害加成
                hpChange = DamageCalcUtils.AdjustMinDamage(isSubDmg, hpChange);
                target.AdjustHpChange(hpChange);

                //特殊状态机制处理
                if (target.GetImmuneState(ImmuneType.ImmuneAll) > 0)//完全免疫
                {
                    SelfArmy.PerformArmyImmune(SelfArmy, target, this);
                    target.AdjustHpChange(0);
                    SelfArmy.PerformActiveSkillAfter(SelfArmy, target, this);
                    effects.Release();

                    SkillLog.LogImmuneAll(SelfArmy, target);
                    continue;
                }
                if (target.IsImmuneSkillAttack != null && target.IsImmuneSkillAttack())//免疫英雄技能
                {
                    SelfArmy.PerformArmyImmune(SelfArmy, target, this);
                    target.AdjustHpChange(0);
                    SelfArmy.PerformActiveSkillAfter(SelfArmy, target, this);
                    effects.Release();

                    SkillLog.LogImmuneSkillAttack(SelfArmy, target);
                    continue;
                }

                // Handlers of the last-change event may rewrite HpChange and fill SplitResult, and
                // the recorded result takes both values from evt.
                Army.HpChangeLastEventArgs evt = new Army.HpChangeLastEventArgs(SelfArmy, target, this, target.GetHpChange());
                target.OnSkillEventLastChangeHp(evt);

                hpChange = evt.HpChange;
                PerformSkillBaseResult result = new PerformSkillBaseResult()
                    {
                        Id = target.Id,
                        Result = damageType,
                        SkillBaseOrBuffBaseCfgId = skillBaseCfg.CfgId,
                        HpChange = hpChange,
                        HpchangeList = evt.SplitResult
                    };
                data.SkillBaseTargets.Add(result);

                // The pending change is cleared once it is copied into the result, before the
                // After hook runs.
                target.ResetHpChange();
                SelfArmy.PerformActiveSkillAfter(SelfArmy, target, this);
                effects.Release();
            }
        }
    }
}
