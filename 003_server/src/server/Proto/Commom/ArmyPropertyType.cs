/*
 * Army and hero stat kinds, each tagged with an EnumDesc Chinese label. They are followed by rows
 * of alias names that all resolve to a base member's number.
 */
namespace GameServer.Proto.Commom
{
    public enum ArmyPropertyType
    {
        /// <summary>
        /// None is 0, the default for an unset stat, and its EnumDesc labels the empty type.
        /// </summary>
        [EnumDesc("空类型")]

        None,
        /// <summary>
        /// The stats from Attack to IgnoreDefense carry explicit values 1 through 19.
        /// </summary>
        [EnumDesc("攻击")]
        /** 攻击 */
        Attack = 1,

        [EnumDesc("防御")]
        /** 防御 */
        Defense = 2,

        [EnumDesc("血量")]
        /** 血量 */
        Hp = 3,

        [EnumDesc("攻击区域")]
        /** 攻击区域 */
        AttackRadius = 4,

        [EnumDesc("攻击速度")]
        /** 攻击速度 */
        AttackSpeed = 5,

        [EnumDesc("速度")]
        /** 速度 */
        Speed = 6,

        [EnumDesc("闪避")]
        /** 闪避 */
        Dodge = 7,

        [EnumDesc("暴击概率")]
        /** 暴击概率 */
        BaoJi = 8,

        [EnumDesc("命中")]
        /** 命中 */
        Shot = 9,

        [EnumDesc("暴击伤害")]
        /** 暴击伤害 */
        BaoJiShangHai = 10,

        [EnumDesc("伤害减免")]
        /** 伤害减免 */
        ShangHaiJianMian = 11,

        [EnumDesc("治疗增加")]
        /** 治疗增加 */
        ZhiLiaoZengJia = 12,

        [EnumDesc("治疗减少")]
        /** 治疗减少 */
        ZhiLiaoJianShao = 13,

        [EnumDesc("普攻Cd")]
        /** 普攻Cd */
        NormalCoolCd = 14,

        [EnumDesc("吸血")]
        /** 吸血 */
        XiXue = 15,

        [EnumDesc("伤害加深")]
        /** 伤害加深 */
        ShangHaiJiaShen = 16,

        [EnumDesc("战力")]
        /** 战力 */
        ZhanLi = 17,

        [EnumDesc("最大血量")]
        /** 最大血量 */
        HpMax = 18,

        [EnumDesc("无视防御")]
        /** 无视防御 */
        IgnoreDefense = 19,

        /// <summary>
        /// CardBasePropertyMaxNum is 20, one past IgnoreDefense, so as a count it spans values 0 to
        /// 19. SkillCoolCd and the later members lie beyond it.
        /// </summary>
        [EnumDesc("属性最大数量")]
        CardBasePropertyMaxNum = 20,


        [EnumDesc("技能CD")]

        SkillCoolCd = 21,
        [EnumDesc("技能最终伤害")]
        FinalSkillDamageScale = 22,
        [EnumDesc("普通技能伤害")]
        NormalAttackDamage = 23,
        /// <summary>
        /// ArmyBasePropertyMaxNum is 24, one past NormalAttackDamage. The two members set after the
        /// alias rows take 25 and 26.
        /// </summary>
        [EnumDesc("属性最大值")]
        ArmyBasePropertyMaxNum = 24,
        // 其他版本的名字(同一属性)
        ATK = Attack, Atk = Attack, ARMY_ATK = Attack, ARMY_VALUE_ATTACK = Attack, ARMY_PROP_TYPE_ATTACK = Attack, ARMY_PROPERTY_ATTACK = Attack, ATTACK_VALUE = Attack, ArmyPropertyAttack = Attack, ArmyPropertyType_HeroAttack = Attack, AttrAttack = Attack, GONGJI = Attack, kATT = Attack, PROPERTY_ATTACK = Attack, PhyAttack = Attack, sldGongJi = Attack, gongGongJi = Attack, qiGongJi = Attack,
        /// <summary>
        /// Many aliases share one value, so ToString on a stat number may return any of its names.
        /// Compare numbers rather than names.
        /// </summary>
        ARMOR = Defense, Def = Defense, ARMY_DEF = Defense, ARMY_VALUE_DEFENCE = Defense, ARMY_PROP_TYPE_DEFENCE = Defense, ARMY_PROPERTY_DEFENSE = Defense, DEFENCE_VALUE = Defense, ArmyPropertyDefense = Defense, ArmyPropertyType_HeroDefense = Defense, AttrDefense = Defense, FANGYU = Defense, DEF = Defense, kDEF = Defense, PROPERTY_DEFENSE = Defense, PhyDefense = Defense, Defend = Defense, PHYSICS_DEFENCE = Defense, _1110_def = Defense,
        /// <summary>
        /// Hp also collects troop, morale and power names such as TROOPS_NUM and MAX_MORALE, all of
        /// which read as 3.
        /// </summary>
        ARMY_HP = Hp, ArmyPropertyType_HeroHp = Hp, ArmyPropertyHp = Hp, APT_CommanderCap = Hp, APT_Init_Hp1 = Hp, AttrPower = Hp, ARMY_PROPERTY_SOLDIER = Hp, PROPERTY_TROOP = Hp, TROOPS_NUM = Hp, SoulPower = Hp, SHENGMING = Hp, HP = Hp, kHP = Hp, Life = Hp, MAX_MORALE = Hp,
        AtkDistance = AttackRadius, ATTACKDIST = AttackRadius, kAttackRange = AttackRadius,
        AtkSpeed = AttackSpeed, NORMALATTACKSPEED = AttackSpeed, kAttackSpeed = AttackSpeed,
        MOVE_SPEED = Speed, SPEED = Speed, kMoveSpeed = Speed,
        /// <summary>
        /// Every dodge name on this row is 7.
        /// </summary>
        Miss = Dodge, DODGE = Dodge, kAvoidduck = Dodge, ARMY_PRECENT_DODGE = Dodge, ARMY_VALUE_DODGE = Dodge, ApDodge_Pierce = Dodge,
        Cri = BaoJi, CIRTICALRATE = BaoJi, kCrit = BaoJi, ARMY_PRECENT_CRI = BaoJi,
        HitProb = Shot, ACCURACY = Shot, kAttack = Shot, ARMY_PRECENT_HIT = Shot, ARMY_VALUE_HIT = Shot,
        CriDamage = BaoJiShangHai, CRITICALSTRENGTH = BaoJiShangHai, kCritDemage = BaoJiShangHai, ARMY_VALUE_CRI_DAMAGE = BaoJiShangHai, ArmyPropertyCrit = BaoJiShangHai,
        FightReduceDamageRatio = ShangHaiJianMian, INJURYPCT = ShangHaiJianMian, kDemageAbsord = ShangHaiJianMian, ARMY_PRECENT_OHTER_DECRE = ShangHaiJianMian, ArmyPropertyDefReduce = ShangHaiJianMian, Dikang = ShangHaiJianMian,
        FightAddHpRatio = ZhiLiaoZengJia, HEALADD = ZhiLiaoZengJia, kCure = ZhiLiaoZengJia, ARMY_PRECENT_CURE = ZhiLiaoZengJia, ArmyPropertyRewardIncrease = ZhiLiaoZengJia, Zhiyu = ZhiLiaoZengJia,
        SheHpRatio = ZhiLiaoJianShao, HEALSUBTRACT = ZhiLiaoJianShao, kCurecut = ZhiLiaoJianShao, ARMY_PRECENT_CURE_DERATE = ZhiLiaoJianShao,
        /// <summary>
        /// These names, including morale ones like SHIQI, all read as 14, the normal attack
        /// cooldown.
        /// </summary>
        AumCd = NormalCoolCd, NormalAttackRate = NormalCoolCd, CoolCdPercent = NormalCoolCd, STARTMORALE = NormalCoolCd, kMorale = NormalCoolCd, ShiqiCdEfVal = NormalCoolCd, SHIQI = NormalCoolCd,
        /// <summary>
        /// The names on this row read as 15, XiXue.
        /// </summary>
        ReduceShiQiRatio = XiXue, STOLENLIFEVAL = XiXue, kAbsorbBlood = XiXue,
        ShiQiRatio = ShangHaiJiaShen, INJURYADD = ShangHaiJiaShen, kDamageAandD = ShangHaiJiaShen, ArmyPropertyAtkIncrease = ShangHaiJiaShen, Kezhi = ShangHaiJiaShen,
        /// <summary>
        /// The combat power row is the longest, and Score and Floor also read as 17.
        /// </summary>
        FightValue = ZhanLi, ARMY_ZHANLI = ZhanLi, ARMY_PROPERTY_FIGHTVALUE = ZhanLi, APT_Fight = ZhanLi, FIGHTINGPOWER = ZhanLi, FightingPower = ZhanLi, GS_Power = ZhanLi, BattlePower = ZhanLi, zhanDouLi = ZhanLi, kTotalAbility = ZhanLi, Power = ZhanLi, ArmyPropertyPower = ZhanLi, IRONVALUE = ZhanLi, Score = ZhanLi, Floor = ZhanLi,
        /// <summary>
        /// HpMax (18) is a separate value from Hp (3), and MAXHP and MAX_HP refer to it.
        /// </summary>
        MAXHP = HpMax, MAX_HP = HpMax, _1101_hpMax = HpMax, ArmyPropertyHPMax = HpMax,
        ImmuneDefence = IgnoreDefense, ARMY_PRECENT_ATTACK_COEFF = IgnoreDefense,
        /// <summary>
        /// BdCd is the only other name for SkillCoolCd, value 21.
        /// </summary>
        BdCd = SkillCoolCd,
        DamageResult = FinalSkillDamageScale, ARMY_PROPERTY_TYPE_FINAL_DAMAGE_SCALE = FinalSkillDamageScale,
        SkillDamageResult = NormalAttackDamage, ARMY_PAGODA_LIFE = NormalAttackDamage,
        /// <summary>
        /// ARMY_COUNTBER reads as 24, the same as ArmyBasePropertyMaxNum.
        /// </summary>
        ARMY_COUNTBER = ArmyBasePropertyMaxNum,
        // 新属性
        ArmyPropertyTypeRelease = 25,
        /// <summary>
        /// This member is set explicitly to 26, after ArmyPropertyTypeRelease = 25. An implicit
        /// value here would continue from the previous member.
        /// </summary>
        ARMYPROPERTYTYPE_GOLDORESTEALPCT = 26,

    }
}
