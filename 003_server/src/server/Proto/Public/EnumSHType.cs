/*
 * Stronghold kinds: eCommon 0, eJiDi 1 and eRevivePoint 2.
 */
namespace GameServer.Proto.Public
{
    public enum EnumSHType
    {
        eCommon = 0,
        eJiDi = 1,
        eRevivePoint = 2, //复活点
    }
}
