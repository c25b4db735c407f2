/*
 * Runs a unit's normal attack. Run stops early when the attacker has either blocking immune state,
 * the battle has ended or the attacker is dead. Otherwise it resets the cooldown, fills the target
 * list for the first skill base, fires start and end events around Perform(true) and clears the
 * targets. PerformSkillBase, overridden from Skill, handles each target: it attaches the
 * configured effects, rolls for a crit and scales the pending HP change. It then cancels that
 * change on a miss or an immunity, or records it in the PerformSkill result. An optional split
 * context, set from outside, widens target selection and keeps the extra armies it picked.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using cfg;

namespace Assets.Scripts.Battle
{
   public class NormalSkill : Skill
   {
      //改变此技能的目标选择条件
      SplitAttackContext _mSplitAttackContext;
      public SplitAttackContext GetSplitAttackContext()
      {
         return _mSplitAttackContext;
      }
      /// <summary>
      /// Passing null turns off split target selection in SelectNormalAttackTarget.
      /// </summary>
      public void ChangeSplitAttackContext(SplitAttackContext context)
      {
         _mSplitAttackContext = context;
      }

      public NormalSkill(int id, Army selfArmy)
         : base(true, id, selfArmy)
      {
      }

      public override void Run(Army selectedTarget)
      {
         // Either of these two immune states above zero on the attacker skips the whole attack,
         // before the cooldown is reset.
         if (SelfArmy.GetImmuneState(ImmuneType.ImmuneShiHua) > 0)
         {
            return;
         }
        if (SelfArmy.GetImmuneState(ImmuneType.ImmuneXuanYun) > 0)
         {
            return;
         }
         if (Battle.Instance.IsEnd() || SelfArmy.IsDead())
         {
            return;
         }
         ResetCd();
         // The list stored in CurrentSkillData for the first skill base is filled in place by the
         // selection below.
         var normalSkillTargets = CurrentSkillData.SkillBaseTargets[SkillCfgClone.SkillBases[0].CfgId];
         SelectNormalAttackTarget(selectedTarget, normalSkillTargets);

         SelfArmy.PerformEventNormalSkillStart(SelfArmy, selectedTarget, this);
         int allChange = Perform(true);
         SelfArmy.PerformEventNormalSkillEnd(SelfArmy, selectedTarget, this, allChange);
         SelfArmy.NormalTarget = selectedTarget;//记录每回合的普攻对象

         ClearAllTargets();
      }

      //攻击指定目标或嘲讽目标或者自动选择第一个对象为攻击目标
      void SelectNormalAttackTarget(Army selectedTarget, BetterList<Army> currentArmys)
      {
         // Target priority is the explicit target first, then the taunting army, then one enemy
         // picked by the default rule.
         Army normalAttackTarget = null;
         //选定目标不为空
         if (selectedTarget != null)
         {
            normalAttackTarget = selectedTarget;
         }
         else
         {
            //强制攻击
            if (SelfArmy.SneerAttackedArmy != null)
            {
               normalAttackTarget = SelfArmy.SneerAttackedArmy;
            }
            else
            {
               //默认选择规则
               cfg.SkillSelectCondition selectCondition = new cfg.SkillSelectCondition
               {
                  TargetSelect = cfg.SkillTargetSelect.CampEnemy,
                  TargetSize = 1
               };
               // normalAttackTarget is still null here, and the list is passed by ref for the
               // selection to fill.
               Battle.SelectValidTarget(selectCondition, normalAttackTarget, ref currentArmys);
            }
         }

         if (_mSplitAttackContext != null)
         {
            // Split armies are rebuilt on every attack, so none carry over from the previous one.
            _mSplitAttackContext.SplitArmies.Clear();
            //按标准判定
            Battle.SelectValidTargetEx(_mSplitAttackContext.SelectCondition, _mSplitAttackContext.RangeContext, normalAttackTarget, ref currentArmys, null);

            foreach (var army in currentArmys)
            {
               _mSplitAttackContext.SplitArmies.Add(army);
            }
            if (normalAttackTarget != null)
            {
               // The main target is added after the split picks, so SplitArmies also contains it.
               _mSplitAttackContext.SplitArmies.Add(normalAttackTarget);
            }
         }

         if (normalAttackTarget != null)
         {
            // The chosen main target is appended to the list the skill performs on.
            currentArmys.Add(normalAttackTarget);
         }
      }

      protected override void PerformSkillBase(bool isNormalSkill, BetterList<Army> targets, cfg.SkillBaseCfg skillBaseCfg, PerformSkill data)
      {
         foreach (Army target in targets)
         {
            // Null or dead targets are logged and skipped without firing any events.
            if (target == null || target.IsDead())
            {
               GameDebug.LogError("[battle]skill target is dead, skillId=" + SkillCfgClone.CfgId);
               continue;
            }

            //普攻前
            SelfArmy.PerformNormalSkillBefore(SelfArmy, target, this);
            //创建出效果，让effect能够影响其他的对象
            Effects effects = new Effects();
            // Effects are attached before the crit and damage steps, and every path out of this
            // target releases them.
            effects.Init(target);
            foreach (var effparam in skillBaseCfg.EffectParams)
            {
               IEffect effect = EffectManager.Instance.CreateEffect(effparam.Id, effparam.Args);
               if (effect != null)
               {
                  effect.Attach(SelfArmy, target, this);
                  effects.AddEffect(effect);
               }
            }
            //普攻中
            SelfArmy.PerformNormalSkillMiddle(SelfArmy, target, this);

            PerformSkillBaseResult.DamageType damageType = PerformSkillBaseResult.DamageType.DamageTypeHit;
            //检测普通攻击是否暴击
            if (target.GetHpChange() != 0)
            {
               // A crit needs a nonzero pending change, no crit ban, a normal skill, no crit
               // immunity or all-immunity, and a successful roll.
               bool forbidBaoJi = ForbidBaoJi(SelfArmy, target);
               int baojiImmue = target.GetImmuneState(ImmuneType.ImmuneBaoJi);
               int immueAll = target.GetImmuneState(ImmuneType.ImmuneAll);
               bool randIsBaoJi = DamageCalcUtils.IsBaoJi(SelfArmy, target);

               if (!forbidBaoJi && IsNormallSkill && baojiImmue <= 0 && immueAll <= 0 && randIsBaoJi)
               {
                  damageType = PerformSkillBaseResult.DamageType.DamageTypeBaoJiTarget;
                  int oldDamage = target.GetHpChange();
                  float baoJiFactor = SelfArmy.getValue(GameServer.Proto.Commom.ArmyPropertyType.ArmyPropertyCrit);
                  // Example: a pending change of 100 with a crit value of 1.5 becomes 150, and the
                  // cast truncates toward zero.
                  int newDamage = (int)( oldDamage * baoJiFactor);

                  //将本技能的伤害转为暴击后伤害
                  target.AdjustHpChange(newDamage);

                  //效果暴击的额外效果，比如吸血等等
                  data.IsBaoJi = true;
                  SelfArmy.PerformNormalSkillCrit(SelfArmy, target, this);

                  SkillLog.LogBaoJi(SelfArmy, target, newDamage);
               }
            }

            //伤害计算,普通攻击有伤害
            int damage = target.GetHpChange();
            float factor = 0.0f;
            bool takeDamage = false;
            if (damage > 0)
            {
               // Example: 150 with an attack increase of 0.2 and a defense reduce of 0.1 gives a
               // factor of 1.1 and a result of 165.
               factor = 1.0f + SelfArmy.getValue(GameServer.Proto.Commom.ArmyPropertyType.ArmyPropertyAtkIncrease) - target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ArmyPropertyDefReduce);
            }
            else
            {
               // A zero or negative change is scaled by the target's reward increase instead and
               // flagged for AdjustMinDamage.
               factor = 1.0f + target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ArmyPropertyRewardIncrease);
               takeDamage = true;
            }

            damage = (int)(damage * factor);
            damage = DamageCalcUtils.AdjustMinDamage(takeDamage, damage);
            target.AdjustHpChange(damage);

            // The hit roll comes after damage is computed, so a miss still fires the before and
            // middle events; the change is then zeroed and nothing is added to the result.
            if (!DamageCalcUtils.IsMingZhong(SelfArmy, target))
            {
               SelfArmy.PerformArmyDodge(SelfArmy, target, this);
               target.AdjustHpChange(0);
               SelfArmy.PerformNormalSkillAfter(SelfArmy, target, this);
               effects.Release();
               SkillLog.LogShanBi(SelfArmy, target);
               continue;
            }

            if (target.GetImmuneState(ImmuneType.ImmuneAll) > 0)
            {
               SelfArmy.PerformArmyImmune(SelfArmy, target, this);
               target.AdjustHpChange(0);
               SelfArmy.PerformNormalSkillAfter(SelfArmy, target, this);
               effects.Release();
               SkillLog.LogImmuneAll(SelfArmy, target);
               continue;
            }

            // This per-target immunity check is a delegate and only runs when one is set.
            if (target.IsImmuneNormalAttack != null && target.IsImmuneNormalAttack())
            {
               SelfArmy.PerformArmyImmune(SelfArmy, target, this);
               target.AdjustHpChange(0);
               SelfArmy.PerformNormalSkillAfter(SelfArmy, target, this);
               effects.Release();
               SkillLog.LogImmuneNormalAttack(SelfArmy, target);
               continue;
            }

            Army.HpChangeLastEventArgs cont = new Army.HpChangeLastEventArgs(SelfArmy, target, this, target.GetHpChange());
            // Handlers may change the value in cont.HpChange, and that value, with its
            // SplitResult, is what gets applied and recorded.
            target.OnNormalEventLastChangeHp(cont);
            damage = cont.HpChange;
           
            target.AdjustHpChange(damage);
            
            PerformSkillBaseResult result = new PerformSkillBaseResult {Id = target.Id, Result = damageType, SkillBaseOrBuffBaseCfgId = skillBaseCfg.CfgId, HpChange = damage,HpchangeList=cont.SplitResult};
            data.SkillBaseTargets.Add(result);
            // The pending change is cleared once it has been copied into the result.
            target.ResetHpChange();


            SelfArmy.PerformNormalSkillAfter(SelfArmy, target, this);
            effects.Release();
         }
      }



   }
}
