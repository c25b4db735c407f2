namespace GameServer.Proto.Commom
{
	public enum EnumJiYiType
	{
		None = 0,

		/// <summary>
		/// 攻击
		/// </summary>
		AddAttack = 1,

		/// <summary>
		/// 防御
		/// </summary>
		AddDefense = 2,

		/// <summary>
		/// 血量
		/// </summary>
		AddHp = 3,

		/// <summary>
		/// 暴击
		/// </summary>
		AddBaoJi = 4,

		/// <summary>
		/// 命中
		/// </summary>
		AddShot = 5,

		/// <summary>
		/// 闪避
		/// </summary>
		AddDodge = 6,

		/// <summary>
		/// 伤害加深
		/// </summary>
		AddShangHaiJiaShen = 7,

		/// <summary>
		/// 伤害减免
		/// </summary>
		AddShangHaiJianMian = 8,

		/// <summary>
		/// JiYiMaxTypeNum is 9, one past AddShangHaiJianMian (8), and the count includes None. A
		/// new type goes before it, and then it moves up by one.
		/// </summary>
		JiYiMaxTypeNum = 9,
		GONG_JI = AddAttack,
		FANG_YU = AddDefense,
		SHENG_MING = AddHp,
		BAO_JI = AddBaoJi,
		EnumJiYiTypeBaoJi = AddBaoJi,
		MING_ZHONG = AddShot,
		SHAN_BI = AddDodge,
		TU_SHA_JIA_SHEN = AddShangHaiJiaShen,
		/// <summary>
		/// These upper-case names are aliases of AddAttack to AddShangHaiJianMian (1 to 8).
		/// </summary>
		TU_SHA_JIANG_MIAN = AddShangHaiJianMian,
	}
}
