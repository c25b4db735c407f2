/*
 * Player resources and counters with explicit values 0 to 20, each labeled by EnumDesc. They are
 * followed by alias rows from other naming schemes.
 */
namespace GameServer.Proto.Commom
{
    public enum RolePropertysType
    {
        /// <summary>
        /// Level is 0, so an unset property reads as player level.
        /// </summary>
        [EnumDesc("玩家等级")]
        /** 玩家等 */
        Level = 0,

        [EnumDesc("元宝")]
        /** 元宝 */
        YuanBao = 1,

        [EnumDesc("银币")]
        /** 银两 */
        YinBi = 2,

        [EnumDesc("金币")]
        /** 金币 */
        JinBi = 3,

        [EnumDesc("钻石")]
        /** 钻石 */
        ZuanShi = 4,

        /// <summary>
        /// 名望
        /// </summary>
        [EnumDesc("名望")]
        MingWang = 5,

        [EnumDesc("粮食")]
        /** 粮食 */
        LiangShi = 6,

        [EnumDesc("军令")]
        /** 军令 */
        JunLing = 7,

        [EnumDesc("粮食最大量")]
        /** 粮食最大 */
        LiangShiMax = 8,

        [EnumDesc("玩家经验")]
        /** 经验值 */
        Exp = 9,

        [EnumDesc("VIP等级")]
        /** VIP等级 */
        VipLevel = 10,

        [EnumDesc("支付总额")]
        TotalPay = 11,

        [EnumDesc("徽章")]
        HuiZhang = 12,

        [EnumDesc("充值总次数")]
        RmbConsumeTimes = 13,

        [EnumDesc("情义值")]
        FriendShipVal = 14,

        [EnumDesc("科技点")]
        Hammer = 15,

        [EnumDesc("人民币")]
        Rmb = 16,

        [EnumDesc("竞技场积分")]
        JjcPoints = 17,

        [EnumDesc("工会贡献")]
        ClanContribution = 18,

        [EnumDesc("恩爱点")]
        LovePoint = 19,

        [EnumDesc("情义点")]
        QingYiDian = 20,

        //其他版本的名字
        ROLE_PROP_LEVEL = Level, ROLE_PROP_CRYSTAL = YuanBao, ROLE_PROP_SILVER = YinBi, ROLE_PROP_GOLD = JinBi,
        /// <summary>
        /// ROLE_PROP_DIAMOND is 4, and ROLE_PROP_ENERGY is 7, JunLing.
        /// </summary>
        ROLE_PROP_DIAMOND = ZuanShi, ROLE_PROP_HONOR = MingWang, ROLE_PROP_FOOD = LiangShi, ROLE_PROP_ENERGY = JunLing,
        ROLE_PROP_FOOD_MAX = LiangShiMax, ROLE_PROP_EXPERIENCE = Exp, ROLE_PROP_VIP = VipLevel, ROLE_PROP_TOTAL_PAY_IN = TotalPay,
        ROLE_PROP_HUIZHANG = HuiZhang, ROLE_PROP_POWER_CONSUME_TIMES = RmbConsumeTimes, ROLLPROP_HISTORY_CONTRIBUTE = FriendShipVal,
        /// <summary>
        /// ROLE_PROP_SOARING reads as 17, arena points, and ROLE_PROP_GONGJIYINGXUN reads as 6,
        /// food.
        /// </summary>
        ROLE_PROP_HAMMER = Hammer, ROLE_PROP_SOARING = JjcPoints, ROLE_PROP_GONGJIYINGXUN = LiangShi,
        /// <summary>
        /// The GAME_TYPE names match their currencies one to one, 1 through 7.
        /// </summary>
        GAME_TYPE_YUANBAO = YuanBao, GAME_TYPE_YINBI = YinBi, GAME_TYPE_JINBI = JinBi, GAME_TYPE_ZUANSHI = ZuanShi,
        GAME_TYPE_MINGWANG = MingWang, GAME_TYPE_LIANGSHI = LiangShi, GAME_TYPE_JUNLING = JunLing,
        /// <summary>
        /// The k names map loosely: kBook is 1, kJiangHun is 2, kLingShi is 4 and kMonenyNum is 12.
        /// </summary>
        kBook = YuanBao, kJiangHun = YinBi, kJinBi = JinBi, kLingShi = ZuanShi, kRenown = MingWang, kLiangShi = LiangShi,
        kPower = JunLing, kMonenyNum = HuiZhang,
        RP_YuanBao = YuanBao, RP_LiangShi = LiangShi, RolePropertysType_Yuanbao = YuanBao, RolePropertysType_HuoBi_2 = LiangShi,
        /// <summary>
        /// jianshaBing reads as 6, LiangShi, and ladaoQiGongJi reads as 1, YuanBao.
        /// </summary>
        jianshaBing = LiangShi, ladaoQiGongJi = YuanBao,
        /// <summary>
        /// Gold reads as 1, YuanBao, not as 3, JinBi. Honour and RPT_BADGE read as 12.
        /// </summary>
        AssetCoin = YuanBao, Gold = YuanBao, Honour = HuiZhang, RPT_CASH = YuanBao, RPT_BADGE = HuiZhang,
        /// <summary>
        /// enDiamond and ROLE_PROP_MONEY read as 1, YuanBao, not as ZuanShi at 4.
        /// </summary>
        enDiamond = YuanBao, enHuiZhang = HuiZhang, ROLE_PROP_MONEY = YuanBao, ROLE_PROP_HONOUR = HuiZhang,
        /// <summary>
        /// The same pair appears again: Role_Property_Diamond is 1 and Role_Property_HuiZhang is
        /// 12.
        /// </summary>
        Role_Property_Diamond = YuanBao, Role_Property_HuiZhang = HuiZhang,
    }
}
