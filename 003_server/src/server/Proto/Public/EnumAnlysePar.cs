/*
 * Three tracked values numbered from 1, so 0 has no name.
 */
namespace GameServer.Proto.Public
{
    public enum EnumAnlysePar
    {
        eEnergy = 1,
        eCrystal = 2,
        eYuanbao = 3,
    }
}
