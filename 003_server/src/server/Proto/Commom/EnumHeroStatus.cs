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

	}
}
