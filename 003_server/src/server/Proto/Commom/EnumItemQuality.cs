/*
 * Item quality runs from White 1 up to Diamond 7, and 0 has no name.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumItemQuality
	{
		White = 1,
		Green = 2,
		Blue = 3,
		Purple = 4,
		Orange = 5,
		Red = 6,

        /// <summary>
        /// 钻石/暗金
        /// </summary>
        Diamond = 7,

        QUALITY_WHITE = White, purple = Purple, EQ_VINCARNATUM = Red,
    }
}
