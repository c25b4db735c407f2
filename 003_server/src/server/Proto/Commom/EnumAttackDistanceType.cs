namespace GameServer.Proto.Commom
{
	public enum EnumAttackDistanceType
	{
		NearAttack,
		FarAttack,
	}
}
