namespace GameServer.Proto.Commom
{
	public enum EnumRewardType
	{
        None,

		/// <summary>
		/// 货币
		/// </summary>
		HuoBi,

		/// <summary>
		/// 卡牌
		/// </summary>
		Card,

		/// <summary>
		/// 装备
		/// </summary>
		Equipment,

        /// <summary>
        /// 装备碎片
        /// </summary>
        EquipPiece,

        /// <summary>
		/// 头像
		/// </summary>
		Avatar,

		/// <summary>
		/// 英雄碎片
		/// </summary>
		HeroDna,

		/// <summary>
		/// 物品
		/// </summary>
		Goods,

        /// <summary>
        /// 其他
        /// </summary>
        Other,

        /// <summary>
        /// 奖励角色经验
        /// </summary>
        RoleExp
    }
}
