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
	}
}
