/*
 * Drop sources start at 1, so 0 has no named member.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumDropFromType
	{
        Stage = 1,
		Other = 2,
	}
}
