/*
 * Holds a card's properties as float arrays indexed by ArmyPropertyType and combines them on read.
 * Init zeroes the base, equipment and servant arrays, fills the base values from the CardCfg
 * scaled by level, runs the InitEquipmentProperty and InitServantAdds hooks, and then adds JiYi
 * and combine bonuses to PercentAdd through the optional delegates. getValue sums the base,
 * equipment, servant and fixed parts and multiplies the total by one plus the percent. ArmyBase
 * adds nothing of its own.
 */
using System.Collections.Generic;
using cfg;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Public
{
    /// <summary>
    /// 卡牌属性容器: 基础值(表值随等级成长) + 装备 + 副将 + 固定加成, 再乘以(1+百分比加成)
    /// </summary>
    public class CardBase : ICardBase
    {
        public delegate float GetJiYiAdditionFun(long armyId, EnumJiYiType enumJiYiType);
        public delegate float GetCombineHeroAdditionFun(int heroCfgId, ArmyPropertyType propertyType);

        //每级成长(占1级属性的比例)
        public const float LevelGrowth = 0.1f;
        /// <summary>
        /// Sized from the largest defined value rather than the count, so sparse enum values still
        /// index within the arrays.
        /// </summary>
        static readonly int Num = System.Linq.Enumerable.Max((int[])System.Enum.GetValues(typeof(ArmyPropertyType))) + 1; // 含其他版本新加的属性

        public float[] BaseValue = new float[Num];
        public float[] FixedAdd = new float[Num];
        public float[] PercentAdd = new float[Num];
        public float[] BaseEquipmentEffectValue = new float[Num];
        public float[] ServantAdds = new float[Num];

        protected CardCfg _cfg;

        public long Id { get; set; }
        public int Level { get; set; }
        public CardCfg Cfg { get { return _cfg; } }
        public int CfgId { get { return _cfg == null ? 0 : _cfg.CfgId; } }
        public string Name { get { return _cfg == null ? string.Empty : _cfg.Name; } }
        public float InitCdChange { get; private set; }

        public void Init(long id, CardCfg cardCfg, int level, GetJiYiAdditionFun jiYi, GetCombineHeroAdditionFun combine)
        {
            Id = id;
            _cfg = cardCfg;
            Level = level;
            for (int i = 0; i < Num; i++)
            {
                BaseValue[i] = 0f;
                BaseEquipmentEffectValue[i] = 0f;
                ServantAdds[i] = 0f;
            }
            // With no config, the base, equipment and servant values stay zero and the hooks and
            // delegates are skipped.
            if (cardCfg == null)
            {
                return;
            }
            // Level 1 gives 1.0 and level 11 gives 2.0, so an Attack of 100 at level 11 becomes
            // 200; level 0 would give 0.9.
            float grow = 1f + LevelGrowth * (level - 1);
            BaseValue[(int)ArmyPropertyType.Attack] = cardCfg.Attack * grow;
            BaseValue[(int)ArmyPropertyType.Defense] = cardCfg.Defense * grow;
            BaseValue[(int)ArmyPropertyType.Hp] = cardCfg.Hp * grow;
            // Hp and HpMax start equal, so the card begins at full health.
            BaseValue[(int)ArmyPropertyType.HpMax] = cardCfg.Hp * grow;
            BaseValue[(int)ArmyPropertyType.AttackRadius] = cardCfg.AttackRadius;
            BaseValue[(int)ArmyPropertyType.Speed] = 1f;
            BaseValue[(int)ArmyPropertyType.AttackSpeed] = 1f;
            //普攻伤害倍率(DamageCalcUtils.CalcNormalAttackDamage 乘上它), 默认100%
            BaseValue[(int)ArmyPropertyType.NormalAttackDamage] = 1f;
            //主动技能冷却(Skill.Cd 读 BdCd = SkillCoolCd): 卡牌主动技能的 cd
            ActiveSkillCfg active = cardCfg.Skills == null ? null : System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<ActiveSkillCfg>(System.Linq.Enumerable.Select(cardCfg.Skills, SkillCfgs.Get)));
            // active is the first skill id whose SkillCfgs.Get result is an ActiveSkillCfg;
            // unknown ids and other skill types are skipped, so the merged skill table must
            // already be built. A card with no active skill gets a cooldown of 0.
            BaseValue[(int)ArmyPropertyType.SkillCoolCd] = active != null ? active.Cd : 0f;
            //暴击伤害倍率(NormalSkill 暴击时乘上它): 常量表的暴击倍率 TXT_BAO_JI_EFFECT_FIXED_SCALE
            BaseValue[(int)ArmyPropertyType.BaoJiShangHai] = Consts.BaoJiEffectFixedScale;
            // The hooks run after the base values are set and before the delegate bonuses.
            InitEquipmentProperty();
            InitServantAdds();
            if (jiYi != null)
            {
                // Added to PercentAdd, not assigned; a return of 0.2 makes Attack scale by a
                // further 20%.
                PercentAdd[(int)ArmyPropertyType.Attack] += jiYi(id, EnumJiYiType.AddAttack);
                PercentAdd[(int)ArmyPropertyType.Defense] += jiYi(id, EnumJiYiType.AddDefense);
                PercentAdd[(int)ArmyPropertyType.HpMax] += jiYi(id, EnumJiYiType.AddHp);
            }
            // Only hero configs receive combine bonuses, on Attack, Defense and HpMax but not on
            // Hp.
            if (combine != null && cardCfg is HeroCfg)
            {
                foreach (ArmyPropertyType t in new[] { ArmyPropertyType.Attack, ArmyPropertyType.Defense, ArmyPropertyType.HpMax })
                {
                    PercentAdd[(int)t] += combine(cardCfg.CfgId, t);
                }
            }
        }

        public void ChangeInitCd(int shiqi)
        {
            InitCdChange += shiqi;
        }

        public void addFixed(ArmyPropertyType type, float add)
        {
            FixedAdd[(int)type] += add;
        }

        public void addPercent(ArmyPropertyType type, float percent)
        {
            PercentAdd[(int)type] += percent;
        }

        public float getValue(ArmyPropertyType type)
        {
            // ZhanLi returns before this index is used: its own array slots are ignored, and its
            // value is the sum of the three final values, each with its own percent already
            // applied.
            int i = (int)type;
            //战力(最强武将、阵型战力、军衔): 表里没有它的值, 由攻击、防御、血量上限合成
            if (type == ArmyPropertyType.ZhanLi) return getValue(ArmyPropertyType.Attack) + getValue(ArmyPropertyType.Defense) + getValue(ArmyPropertyType.HpMax);
            // Base 200, equipment 50, fixed 10 and percent 0.2 give (200 + 50 + 10) × 1.2 = 312.
            return (BaseValue[i] + BaseEquipmentEffectValue[i] + ServantAdds[i] + FixedAdd[i]) * (1f + PercentAdd[i]);
        }

        public float getBase(ArmyPropertyType type)
        {
            return BaseValue[(int)type];
        }

        public float getFixed(ArmyPropertyType type)
        {
            return FixedAdd[(int)type];
        }

        public float getPercent(ArmyPropertyType type)
        {
            return PercentAdd[(int)type];
        }

        protected virtual List<int> GetSkills()
        {
            // Returns the config's own list instance, so changing it changes the shared config.
            return _cfg == null ? new List<int>() : _cfg.Skills;
        }

        protected virtual IEnumerable<int> GetPasssiveSkills()
        {
            return new List<int>();
        }

        public virtual void InitEquipmentProperty()
        {
        }

        protected virtual void InitServantAdds()
        {
        }

        public virtual void RefreshCardInfo()
        {
        }

        /// <summary>
        /// Name is empty without a config, which gives output such as "(42) lv3".
        /// </summary>
        public virtual string DumpInfo()
        {
            return string.Format("{0}({1}) lv{2}", Name, Id, Level);
        }
    }

    /// <summary>
    /// 部队(武将/NPC)属性
    /// </summary>
    public class ArmyBase : CardBase
    {
    }
}
