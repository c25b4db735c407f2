namespace GameServer.Proto.Commom
{
	/// <summary>
	/// The numbers are implicit, as follows. None is 0, OrdinaryPick is 1 and
	/// JjcChancesPurchaseTimes is 2. PurchaseJunLing1 to 8 are 3 to 10, and PurchaseLiangShi1 to 8
	/// are 11 to 18. AcceptJunLing is 19, ZhanYiTimes 20, RobTimesBuyTimes 21, DailyRobTimes 22 and
	/// DailyFreeChangeRobeeTimes 23. BuyCrystalDayCount is 24 and BuyEnergyDayCount is 25. An
	/// insertion shifts every later value.
	/// </summary>
	public enum EnumResetType
	{
		None = 0,

		/// <summary>
		/// 每日领取奖励的重置标签
		/// </summary>
		OrdinaryPick,

		/// <summary>
		/// 竞技场购买购买次数的重置标签
		/// </summary>
		JjcChancesPurchaseTimes,

        /// <summary>
        /// 主线关卡每次战斗的军令
        /// </summary>
		PurchaseJunLing1,

		/// <summary>
        /// 竞技场的军令
        /// </summary>
		PurchaseJunLing2,

		/// <summary>
        /// 精英关卡的军令
        /// </summary>
		PurchaseJunLing3,

		/// <summary>
        /// 开拓副本的军令
        /// </summary>
		PurchaseJunLing4,

		/// <summary>
        /// 领取好友赠送体力的军令
        /// </summary>
		PurchaseJunLing5,

		/// <summary>
        /// 购买军令的军令
        /// </summary>
		PurchaseJunLing6,

		/// <summary>
        /// 开启挑战战役的军令
        /// </summary>
		PurchaseJunLing7,

		/// <summary>
        /// 重置战役的军令
        /// </summary>
		PurchaseJunLing8,


		/// <summary>
        /// 主线关卡每次战斗的粮食
        /// </summary>
		PurchaseLiangShi1,

		/// <summary>
        /// 竞技场的粮食
        /// </summary>
		PurchaseLiangShi2,

		/// <summary>
        /// 精英关卡的粮食
        /// </summary>
		PurchaseLiangShi3,

		/// <summary>
        /// 开拓副本的粮食
        /// </summary>
		PurchaseLiangShi4,

		/// <summary>
        /// 领取好友赠送体力的粮食
        /// </summary>
		PurchaseLiangShi5,

		/// <summary>
        /// 购买粮食的粮食
        /// </summary>
		PurchaseLiangShi6,

		/// <summary>
        /// 开启挑战战役的粮食
        /// </summary>
		PurchaseLiangShi7,

		/// <summary>
        /// 重置战役的粮食
        /// </summary>
		PurchaseLiangShi8,

		/// <summary>
		/// 领取好友赠送的军令次数
		/// </summary>
		AcceptJunLing,

		/// <summary>
		/// 战役的挑战次数
		/// </summary>
		ZhanYiTimes,

		/// <summary>
		/// 矿场的抢劫购买次数
		/// </summary>
		RobTimesBuyTimes,

		/// <summary>
		/// 矿场的抢劫的每天免费
		/// </summary>
		DailyRobTimes,

		/// <summary>
		/// 每天免费改变被抢者的次数
		/// </summary>
		DailyFreeChangeRobeeTimes,

		/// <summary>
		/// 购买钻石总次数
		/// </summary>
		BuyCrystalDayCount,

		/// <summary>
		/// 购买体力总次数
		/// </summary>
		BuyEnergyDayCount,

        //其他版本的名字
        DAILY_FREE_TIMES = OrdinaryPick, JJC_CHANCES_PURCHASE_TIMES = JjcChancesPurchaseTimes, FriendGetJunLingCount = AcceptJunLing,
        /// <summary>
        /// JJC_ROB_TIMES_BUY resolves to RobTimesBuyTimes (21), and ROLE_BUY_ENERGY resolves to
        /// BuyEnergyDayCount (25).
        /// </summary>
        ZHAN_YI_TIMES = ZhanYiTimes, JJC_ROB_TIMES_BUY = RobTimesBuyTimes, ROLE_BUY_CRYSTAL = BuyCrystalDayCount, ROLE_BUY_ENERGY = BuyEnergyDayCount,
	}
}
