namespace GameServer.Proto.Commom
{
	/// <summary>
	/// 英雄的当前状态.
	/// </summary>
	public enum EnumHeroStatus
	{
		/// <summary>
		/// 什么都没干
		/// </summary>
        Idle, 

		/// <summary>
		/// 上阵中
		/// </summary>
		ShangZhen, 

		/// <summary>
		/// 副将中
		/// </summary>
		FuJiang, 

		/// <summary>
		/// 被设置为工厂管理员
		/// </summary>
		FactoryManager,

		/// <summary>
		/// 被招募
		/// </summary>
		Hire,

        //其他版本的名字
        Xiazhen = Idle, Ready = Idle, NONE = Idle, Idel = Idle, HeroStatusNone = Idle, Normal = Idle, NotShangZhen = Idle,
        /// <summary>
        /// RUN and ENUMHEROSTATUS_WAITING also resolve to Idle (0).
        /// </summary>
        RUN = Idle, ENUMHEROSTATUS_WAITING = Idle,
        /// <summary>
        /// HeroStatusSendTavern counts as ShangZhen (1).
        /// </summary>
        Dapeizhan = ShangZhen, YiShangZhen = ShangZhen, InArmy = ShangZhen, Main = ShangZhen, HeroStatusSendTavern = ShangZhen,
        /// <summary>
        /// Judge resolves to FuJiang (2).
        /// </summary>
        Fujiang = FuJiang, Assist = FuJiang, Judge = FuJiang,
        ENUMHEROSTATUS_INFACTORY = FactoryManager, JianZaoChang = FactoryManager,
        HireOut = Hire,

	}
}
