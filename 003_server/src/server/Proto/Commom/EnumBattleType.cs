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
		normal = Stage,
		diff_chapter = DifficultStage,
		NORMAL = Stage,
		DIFFCULT = DifficultStage,
	}
}
