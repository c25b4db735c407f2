namespace Assets.Scripts.Battle
{
    /// <summary>
    /// Values are implicit, NormalSkillDamage = 0 through ZhiLiaoWithValue = 7; inserting or
    /// reordering members shifts every later value.
    /// </summary>
    public enum EffectType
    {
        
        #region 伤害

        NormalSkillDamage,//普通攻击伤害

        SkillDamage,//技能伤害

        RealDamageWithProperty,//特定属性实际伤害  real_damage_with_property

        RealDamageWithValue,//固定值实际伤害              real_damage_with_value

        ContinualDamageWithProperty,//特定属性每幕持续伤害    continual_damage_with_property

        ContinualDamageWithValue,//固定值每幕持续实际伤害    continual_damage_with_value

        #endregion

        #region 治疗

        ZhiLiaoWithProperty,//特定属性治疗    zhiliao_with_property

        ZhiLiaoWithValue,//固定值治疗        zhiliao_with_value

        #endregion
    }
}
