namespace GameServer.Proto.Commom
{
	/// <summary>
	/// JjcReward is 0 and DayActivityLastReward is 12. There is no None member, so
	/// default(ResetType) is JjcReward.
	/// </summary>
	public enum ResetType
	{
        /// <summary>
        /// 竞技场奖励重置
        /// </summary>
		JjcReward,

        /// <summary>
        /// 每天自动存储
        /// </summary>
        BackUpReset,

        /// <summary>
        /// 邮箱重置
        /// </summary>
        Mail,

        /// <summary>
        /// 关卡挑战次数重置
        /// </summary>
        Stage,

        /// <summary>
        /// 竞技场挑战次数
        /// </summary>
		JjcChance,

		/// <summary>
		/// 每天的军令继承
		/// </summary>
		JunLing,

		/// <summary>
		/// 向上一关好友赠送体力的次数
		/// </summary>
		SendFriends,

		/// <summary>
		/// 战役挑战次数
		/// </summary>
		ZhanYi,

		/// <summary>
		/// 每日签到的领取奖励
		/// </summary>
		DailyLoginReward,

		/// <summary>
		/// 道具每天最大产量
		/// </summary>
		ItemDayMaximumOutput,

		/// <summary>
		/// 每天的购买限制的重置
		/// </summary>
		DayBuyLimit,

        /// <summary>
        /// 每天恢复体力
        /// </summary>
        DayRecoverEnergy,

        /// <summary>
        /// 每日最多领取的活跃度领取数
        /// </summary>
        DayActivityLastReward
    }
}
