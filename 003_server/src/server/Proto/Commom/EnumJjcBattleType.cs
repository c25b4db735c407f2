/*
 * Arena battle kinds 0 to 3, each with one EJBT alias.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumJjcBattleType
	{
		Attack,
		Defend,
		FightBack,
		OpponentFightBack,
		EJBT_ATTACK_SMART = Attack,
		EJBT_ATTACK_SPECIFIED = Defend,
		EJBT_FIGHT_BACK = FightBack,
		EJBT_DEFEND_SPECIFIED = OpponentFightBack,
	}
}
