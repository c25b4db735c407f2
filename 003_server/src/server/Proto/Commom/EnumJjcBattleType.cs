namespace GameServer.Proto.Commom
{
	public enum EnumJjcBattleType
	{
		Attack,
		Defend,
		FightBack,
		OpponentFightBack,
	}
}
