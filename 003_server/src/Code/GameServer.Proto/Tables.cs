/*
 * Two integer enums describe skill targeting: SkillTargetSelect holds ranking or filter rules, and
 * SkillTargetType holds the pool of units. Each enum lists its main members numbered from zero,
 * then alias names that reuse those values, so different spellings compare equal; HP_DOWN and
 * kHpMax, for example, both equal HpDown, 14.
 */
namespace cfg
{
    public enum SkillTargetSelect
    {
        /// <summary>
        /// None is 0 and so is the default value; SHAPEORDER, CampEnemy and kNone all alias it.
        /// </summary>
        None,
        Random,
        AttackDown,
        AttackUp,
        DefendDown,
        DefendUp,
        WuliDown,
        WuliUp,
        ZhiliDown,
        ZhiliUp,
        ShiqiDown,
        ShiqiUp,
        DistanceDown,
        DistanceUp,
        HpDown,
        HpUp,
        HaveBuff,
        HaveDebuff,
        HpPercentDown,
        HpPercentUp,
        SHAPEORDER = None, RANDOM = Random, CampEnemy = None, kNone = None,
        BASE_ATTACK_DOWN = AttackDown, BASE_ATTACK_UP = AttackUp, BASE_DEFENSE_DOWN = DefendDown, BASE_DEFENSE_UP = DefendUp,
        WULI_DOWN = WuliDown, WULI_UP = WuliUp, ZHILI_DOWN = ZhiliDown, ZHILI_UP = ZhiliUp, SHIQI_DOWN = ShiqiDown, SHIQI_UP = ShiqiUp,
        DISTANCE_DOWN = DistanceDown, DISTANCE_UP = DistanceUp, HP_DOWN = HpDown, HP_UP = HpUp, HAVE_BUFF = HaveBuff, HAVE_DEBUF = HaveDebuff,
        HPPERCENT_DOWN = HpPercentDown, HPPERCENT_UP = HpPercentUp,
        // Down=降序取最大, Up=升序取最小
        kAttackMax = AttackDown, kAttackMin = AttackUp, kDefenseMax = DefendDown, kDefenseMin = DefendUp,
        kHpMax = HpDown, kHpMin = HpUp, kHpScaleMax = HpPercentDown, kHpScaleMin = HpPercentUp,
    }

    public enum SkillTargetType
    {
        /// <summary>
        /// Here None sits last at 12, so a zeroed SkillTargetType is AllEnemies, not None.
        /// </summary>
        AllEnemies,
        AllOur,
        Self,
        RenZuEnemies,
        ShenZuEnemies,
        ChongZuEnemies,
        RenZuOur,
        ShenZuOur,
        ChongZuOur,
        AllFriendsExceptSelf,
        NormalTarget,
        AllEnemiessExceptTarget,
        None,
        ALL_ENEMIES = AllEnemies, ALL_OUR = AllOur, SELF = Self, SELFNORMALTARGET = NormalTarget,
        RENZU_ENEMIES = RenZuEnemies, SHENZU_ENEMIES = ShenZuEnemies, CHONGZU_ENEMIES = ChongZuEnemies,
        RENZU_OUR = RenZuOur, SHENZU_OUR = ShenZuOur, CHONGZU_OUR = ChongZuOur, ALL_FRIENDS_EXCEPTSELF = AllFriendsExceptSelf,
        /// <summary>
        /// kSelf takes AllOur's value 1, while Self is 2.
        /// </summary>
        kEnemyAll = AllEnemies, kSelf = AllOur, kSelfExceptSelf = AllFriendsExceptSelf, kExceptTarget = AllEnemiessExceptTarget,
        kEnemyHorse = RenZuEnemies, kEnemyShooter = ShenZuEnemies, kEnemySicker = ChongZuEnemies,
        kSelfHorse = RenZuOur, kSelfShooter = ShenZuOur, kSelfSicker = ChongZuOur,
        /// <summary>
        /// This alias resets the implicit counter to 2, so the next member needs the explicit 13 to
        /// avoid colliding with Self. SelfNormalTarget then becomes 19, distinct from
        /// SELFNORMALTARGET at 10.
        /// </summary>
        AllFriends = AllOur,
        // PublicFunExt.AdjustSelectCondition 敌我互换用
        RandomEnemy = 13, RandomFriend, MinHpEnemies, MinHpFriends, LowestBasicAttributeEnemies, LowestBasicAttributeFriends, SelfNormalTarget,
    }
}
