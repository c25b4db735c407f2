namespace GameServer.Proto.Commom
{
	/// <summary>
	/// 兵种
	/// </summary>
	public enum EnumZhongZuType
	{
		/// <summary>
		/// 人族
		/// </summary>
        RenZu,

		/// <summary>
		/// 神族
		/// </summary>
        ShenZu,

		/// <summary>
		/// 虫族
		/// </summary>
		ChongZu,

		/// <summary>
		/// 全兵种
		/// </summary>
		All,

		/// <summary>
		/// RenZu, ShenZu and ChongZu are 0 to 2, and All is 3. The aliases cover only the three
		/// races.
		/// </summary>
		Human = RenZu, Body = ShenZu, Worm = ChongZu,
		EnumZhongZuTypeRen = RenZu, EnumZhongZuTypeShen = ShenZu, EnumZhongZuTypeChong = ChongZu,
	}
}
