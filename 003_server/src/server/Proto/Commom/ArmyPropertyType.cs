namespace GameServer.Proto.Commom
{
    public enum ArmyPropertyType
    {
        [EnumDesc("空类型")]

        None,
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

        [EnumDesc("属性最大数量")]
        CardBasePropertyMaxNum = 20,


        [EnumDesc("技能CD")]

        SkillCoolCd = 21,
        [EnumDesc("技能最终伤害")]
        FinalSkillDamageScale = 22,
        [EnumDesc("普通技能伤害")]
        NormalAttackDamage = 23,
        [EnumDesc("属性最大值")]
        ArmyBasePropertyMaxNum = 24,
    }
}
