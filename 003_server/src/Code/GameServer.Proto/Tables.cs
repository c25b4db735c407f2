namespace cfg
{
    public enum SkillTargetSelect
    {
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
    }

    public enum SkillTargetType
    {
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
    }
}
