/*
 * Melee or ranged attack kind: NearAttack is 0 and FarAttack is 1, with aliases.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumAttackDistanceType
	{
		NearAttack,
		FarAttack,
		Near = NearAttack, Long = FarAttack,
		// BingZhongCreater: 远程(弓兵) / 近战(枪兵)
		OFFENSE = FarAttack, DEFENSE = NearAttack,
	}
}
