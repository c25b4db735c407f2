/*
 * Rob is 0 and Revenge is 1, and NORMAL is another name for Rob.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumRobFactoryType
	{
		Rob,
		Revenge,
		NORMAL = Rob,
	}
}
