/*
 * Hero row positions: front 0, middle 1 and back 2.
 */
namespace GameServer.Proto.Public
{
    public enum EnumHeroPos
    {
        eFront = 0,
        eMid,
        eBack,
    }
}
