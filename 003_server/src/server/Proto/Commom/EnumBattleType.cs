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
		normal = Stage,
		diff_chapter = DifficultStage,
		NORMAL = Stage,
		DIFFCULT = DifficultStage,
		NormalChanpter = Stage, BattleType_Chapter = Stage, ZhouBenFuBen = Stage,
		DifficultChanpter = DifficultStage, BattleType_DifficultChapter = DifficultStage,
		Friend = FriendEx, FriendCome = FriendEx, BT_JJC = Jjc, TelvarelJiChang = Jjc,
		BT_FactoryRobBt = RobFactory, ClanBattle = ClansBattle, BattleType_Expedition = ZhanYi,
	}
}
