/*
 * Battle kinds numbered 0 to 8 by position. The alias rows give other names for these values.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumBattleType
	{
		Stage,
		Jjc,
		FriendEx,
		DifficultStage,
		ZhanYi,
		RobFactory,
		ClansBattle,
		_7T7, // 新手7v7演示战
		ZhouBenFuBen, // 周本副本（BattleMgr 里与战役同一分支，不是章节关卡）
		/// <summary>
		/// normal, NORMAL and the other stage names all read as 0, Stage.
		/// </summary>
		normal = Stage,
		diff_chapter = DifficultStage,
		NORMAL = Stage,
		DIFFCULT = DifficultStage,
		NormalChanpter = Stage, BattleType_Chapter = Stage,
		DifficultChanpter = DifficultStage, BattleType_DifficultChapter = DifficultStage,
		Friend = FriendEx, FriendCome = FriendEx, BT_JJC = Jjc, TelvarelJiChang = Jjc,
		BT_FactoryRobBt = RobFactory, ClanBattle = ClansBattle, BattleType_Expedition = ZhanYi,
	}
}
