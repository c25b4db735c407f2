/*
 * Computes signed HP changes for battle skills, returning damage as a negative number and healing
 * as a positive one. CalcSkillEffect unpacks a SkillEffectContext and routes it by EffectType to
 * one calculator. Each calculator reads army properties through getValue and multiplies them with
 * config constants such as BattleRhythmFactor. The calculators return 0 when an army they use is
 * null or dead. AdjustMinDamage clamps results, and IsBaoJi and IsMingZhong make random crit and
 * hit rolls against Battle.Rand100.
 */
using System;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle
{
    public sealed class DamageCalcUtils
    {
        /// <summary>
        /// Logs and returns 0 when the context or its SkillEventArgs is null. It also returns 0 for
        /// any EffectType without a case below. The two self-property calculators are never reached
        /// from here.
        /// </summary>
        public static int CalcSkillEffect(SkillEffectContext context)
        {
            int hpChange = 0;
            if (context == null)
            {
                GameDebug.LogError("--->DamageCalcUtils.CalcSkillEffect ERROR! context == null");
                return hpChange;
            }
            if (context.SkillEventArgs == null)
            {
                GameDebug.LogError("--->DamageCalcUtils.CalcSkillEffect ERROR! context.SkillEventArgs == null");
                return hpChange;
            }
            var releaser = context.SkillEventArgs.Releaser;
            var target = context.SkillEventArgs.Target;
            var propertyType = context.PropertyType;
            var value = context.Value;
            var scale = context.SkillEffectScale;
            // Property cases use the releaser's value for PropertyType, and value cases use
            // context.Value directly. Both kinds pass SkillEffectScale along, while the normal
            // attack ignores scale.
            switch (context.EffectType)
            {
                case EffectType.NormalSkillDamage:
                    hpChange = CalcNormalAttackDamage(releaser, target);
                    break;
                case EffectType.SkillDamage:
                    hpChange = CalcSkillAttackDamage(releaser, target, scale);
                    break;
                case EffectType.RealDamageWithProperty:
                    hpChange = CalcRealDamageWithProperty(releaser, target, propertyType, scale);
                    break;
                case EffectType.RealDamageWithValue:
                    hpChange = CalcRealDamageWithValue(releaser, target, value, scale);
                    break;
                case EffectType.ContinualDamageWithProperty:
                    hpChange = CalcContinualDamageWithProperty(releaser, target, propertyType, scale);
                    break;
                case EffectType.ContinualDamageWithValue:
                    hpChange = CalcContinualDamageWithValue(releaser, target, value, scale);
                    break;
                case EffectType.ZhiLiaoWithProperty:
                    hpChange = CalcZhiLiaoWithProperty(releaser, target, propertyType, scale);
                    break;
                case EffectType.ZhiLiaoWithValue:
                    hpChange = CalcZhiLiaoWithValue(releaser, target, value, scale);
                    break;
            }
            return hpChange;
        }

        /// <summary>
        /// Computes (attack - defence * (1 - attack coefficient)) * BattleRhythmFactor * (1 + hit%
        /// - dodge%) * the releaser's ARMY_PAGODA_LIFE value * a random factor, then rounds, floors
        /// and negates it. Example with attack 100, defence 50, coefficient 0.2, rhythm 1, hit
        /// minus dodge 0.1, pagoda value 1 and factor 1.0: (100 - 40) * 1.1 = 66, returned as -66.
        /// </summary>
        public static int CalcNormalAttackDamage(BattleLogic.Army releaser, BattleLogic.Army target)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            // The config bounds act as percentages, so a roll of 95 becomes a 0.95 multiplier.
            float damageRand = Utils.Random(cfg.Consts.DamageRandMin, cfg.Consts.DamageRandMax) / 100.0f;
            var mpGong = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_ATTACK);
            var mpFang = target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_DEFENCE);
            var mpZhunghxing = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT);
            var ngShanbi = target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            float diZhunghe = mpZhunghxing - ngShanbi;
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;

            var ngBlood = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PAGODA_LIFE);

            float relValue = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_ATTACK_COEFF);
            hpChange =(int) Math.Round((float)  ((mpGong - mpFang * (1 - relValue))
                          * fRhythmFactor * (1 + diZhunghe) * ngBlood * damageRand));

            // This floor depends only on attack, so high defence cannot push damage below attack *
            // DamageMinOfAttack * rhythm. The cast truncates toward zero.
            int limitedValue = (int)(mpGong * cfg.Consts.DamageMinOfAttack * fRhythmFactor);
            if (hpChange < limitedValue)
            {
                hpChange = limitedValue;
            }
            // 确保血量会减少
            if (hpChange < 1)
            {
                hpChange = 1;
            }
            // Negating the result makes callers receive damage as a negative HP change.
            return 0 - hpChange;
        }

        /// <summary>
        /// Forces a nonzero result in the right direction: damage is capped at -1 and healing is
        /// raised to at least 1. For example, (true, 0) gives -1 and (false, -3) gives 1.
        /// </summary>
        public static int AdjustMinDamage(bool isDamage, int hpChange)
        {
            if (isDamage && hpChange > -1)
            {
                hpChange = -1;
            }
            else if (!isDamage && hpChange < 1)
            {
                hpChange = 1;
            }
            return hpChange;
        }

        /// <summary>
        /// Same shape as the normal attack, but without the pagoda value or the random factor.
        /// skillDamageScale multiplies both the result and its floor, and there is no clamp to 1.
        /// </summary>
        public static int CalcSkillAttackDamage(BattleLogic.Army releaser, BattleLogic.Army target, float skillDamageScale)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            // 施放者的物理攻击力
            var gongJiLi = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_ATTACK);
            // 目标的物理防御力
            var fangYuLi = target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_DEFENCE);
            var mpZhunghxing = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT);
            var ngShanbi = target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            float diZhunghe = mpZhunghxing - ngShanbi;
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
            float relAttack = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_ATTACK_COEFF);
            hpChange =(int) Math.Round(((gongJiLi - fangYuLi * (1 - relAttack)) * fRhythmFactor * (1 + diZhunghe) * skillDamageScale));

            int limitedValue = (int)(gongJiLi * cfg.Consts.DamageMinOfAttack * skillDamageScale * fRhythmFactor);
            if (hpChange < limitedValue)
            {
                hpChange = limitedValue;
            }

            return 0 - hpChange;
        }

        /// <summary>
        /// Ignores attack and defence. Multiplies the releaser's chosen property by scale, rhythm,
        /// (1 + hit% - dodge%) and (1 + the target's ARMY_PRECENT_OHTER_DECRE), then truncates by
        /// the int cast instead of rounding. Example: property 200, scale 0.5, rhythm 1, hit equal
        /// to dodge and that target value -0.2 give 200 * 0.5 * 0.8 = 80, returned as -80.
        /// </summary>
        public static int CalcRealDamageWithProperty(BattleLogic.Army releaser, BattleLogic.Army target, GameServer.Proto.Commom.ArmyPropertyType propertyType, float scale)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
            // 真实伤害
            var realDamage = releaser.getValue(propertyType);
            var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT) -
                                target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            var mianshang = 1 + target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_OHTER_DECRE);
            hpChange = (int)(realDamage * scale * fRhythmFactor * zhunzhong * mianshang);
            return 0 - hpChange;
        }

        /// <summary>
        /// Same as CalcRealDamageWithProperty, except that the base is the given value instead of a
        /// releaser property.
        /// </summary>
        public static int CalcRealDamageWithValue(BattleLogic.Army releaser, BattleLogic.Army target, int value, float scale)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
            var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT) -
                                target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            var mianshang = 1 + target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_OHTER_DECRE);
            hpChange = (int)(value * scale * fRhythmFactor * zhunzhong * mianshang);
            return 0 - hpChange;
        }

        /// <summary>
        /// Same formula as CalcRealDamageWithProperty, reached through the
        /// ContinualDamageWithProperty effect type.
        /// </summary>
        public static int CalcContinualDamageWithProperty(BattleLogic.Army releaser, BattleLogic.Army target, GameServer.Proto.Commom.ArmyPropertyType propertyType, float scale)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
            // 真实伤害
            var realDamage = releaser.getValue(propertyType);
            var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT) -
                                target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            var mianshang = 1 + target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_OHTER_DECRE);
            hpChange = (int)(realDamage * scale * fRhythmFactor * zhunzhong * mianshang);
            return 0 - hpChange;
        }

        /// <summary>
        /// Same formula as CalcRealDamageWithValue, reached through the ContinualDamageWithValue
        /// effect type.
        /// </summary>
        public static int CalcContinualDamageWithValue(BattleLogic.Army releaser, BattleLogic.Army target, int value, float scale)
        {
            var hpChange = 0;

            if (releaser == null || target == null)
            {
                return hpChange;
            }
            if (releaser.IsDead() || target.IsDead())
            {
                return hpChange;
            }
            float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
            var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_HIT) -
                                target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_DODGE);
            var mianshang = 1 + target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_OHTER_DECRE);
            hpChange = (int)(value * scale * fRhythmFactor * zhunzhong * mianshang);
            return 0 - hpChange;
        }

        /// <summary>
        /// Uses only the releaser: its property times scale, truncated and negated, with no rhythm,
        /// hit or dodge factors. Property 50 with scale 0.1 returns -5.
        /// </summary>
        public static int CalcContinualDamageWithSelfProperty(BattleLogic.Army releaser, GameServer.Proto.Commom.ArmyPropertyType propertyType, float scale)
        {
            var hpChange = 0;

            if (releaser == null)
            {
                return hpChange;
            }
            if (releaser.IsDead())
            {
                return hpChange;
            }
            var realDamage = releaser.getValue(propertyType);
            hpChange = (int)(realDamage * scale);
            return 0 - hpChange;
        }

		/// <summary>
		/// Healing counterpart of CalcContinualDamageWithSelfProperty: the same product, returned
		/// positive.
		/// </summary>
		public static int CalcZhiLiaoWithSelfProperty(BattleLogic.Army releaser, GameServer.Proto.Commom.ArmyPropertyType propertyType, float scale)
		{
			var hpChange = 0;

			if (releaser == null)
			{
				return hpChange;
			}
			if (releaser.IsDead())
			{
				return hpChange;
			}
			var realDamage = releaser.getValue(propertyType);
			hpChange = (int)(realDamage * scale);
			return hpChange;
		}

		/// <summary>
		/// Healing scales with rhythm and with (1 + the releaser's ARMY_PRECENT_CURE - the target's
		/// ARMY_PRECENT_CURE_DERATE), and is returned positive. Example: property 100, scale 1,
		/// rhythm 1, cure 0.3 and derate 0.1 give 100 * 1.2 = 120.
		/// </summary>
		public static int CalcZhiLiaoWithProperty(BattleLogic.Army releaser, BattleLogic.Army target, GameServer.Proto.Commom.ArmyPropertyType propertyType, float scale)
		{
			var hpChange = 0;

			if (releaser == null || target == null)
			{
				return hpChange;
			}
			if (releaser.IsDead() || target.IsDead())
			{
				return hpChange;
			}
			float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
			// 真实治疗
			var realDamage = releaser.getValue(propertyType);
			var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_CURE) -
								target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_CURE_DERATE);
			hpChange = (int)(realDamage * scale * fRhythmFactor * zhunzhong);
			return hpChange;
		}

		/// <summary>
		/// Same healing formula, using the given value as the base instead of a releaser property.
		/// </summary>
		public static int CalcZhiLiaoWithValue(BattleLogic.Army releaser, BattleLogic.Army target, int value, float scale)
		{
			var hpChange = 0;

			if (releaser == null || target == null)
			{
				return hpChange;
			}
			if (releaser.IsDead() || target.IsDead())
			{
				return hpChange;
			}
			float fRhythmFactor = cfg.Consts.BattleRhythmFactor;
			var zhunzhong = 1 + releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_CURE) -
								target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_CURE_DERATE);
			hpChange = (int)(value * scale * fRhythmFactor * zhunzhong);
			return hpChange;
		}

		/// <summary>
		/// An instance method, unlike the rest of the class. Returns the releaser's raw
		/// ARMY_VALUE_CRI_DAMAGE value and has no null or death check.
		/// </summary>
		public float CalcBaoJiShangHai(BattleLogic.Army releaser, BattleLogic.Army target)
		{ 
			var baoJiShangHai = 0f;
			//施法者的暴击伤害
			baoJiShangHai =releaser.getValue( GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_CRI_DAMAGE);
			return baoJiShangHai;
		    
		}
        /// <summary>
        /// The crit rate is a fraction scaled to the roll's 100-based range. A rate of 0.25 crits
        /// when the Rand100 roll is at most 25.
        /// </summary>
        public static bool IsBaoJi(BattleLogic.Army releaser, BattleLogic.Army target)
        {
            var baoJiLv = 0f;
			//施法者的暴击率
            baoJiLv = releaser.getValue( GameServer.Proto.Commom.ArmyPropertyType.ARMY_PRECENT_CRI);
			var valueRet = Battle.Rand100();
			return valueRet <= baoJiLv * 100.0f;
        }

        /// <summary>
        /// A target with an active ImmuneDodge state is hit without any roll.
        /// </summary>
        public static bool IsMingZhong(BattleLogic.Army releaser, BattleLogic.Army target)
        {
            if (target.GetImmuneState(ImmuneType.ImmuneDodge) > 0)
            {
                return true;
            }
            var mingZhong = 0f;
            mingZhong = releaser.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_HIT) -
                        target.getValue(GameServer.Proto.Commom.ArmyPropertyType.ARMY_VALUE_DODGE);
            // Hit chance never drops below 0.2. Hit 0.9 against dodge 0.8 gives 0.1, which is
            // raised to 0.2, so the roll must be at most 20.
            if (mingZhong < 0.2f)
            {
                mingZhong = 0.2f;
            }
            return Battle.Rand100() <= mingZhong * 100.0f;
        }
    }
}
