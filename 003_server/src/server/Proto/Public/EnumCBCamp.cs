/*
 * Clan battle sides: eA is 1 and eB is 2. maxCount, 3, also counts eNull. The attacker names map
 * to eA.
 */
namespace GameServer.Proto.Public
{
    public enum EnumCBCamp
    {
        eNull = 0,
        eA,
        eB,
        maxCount,

        //客户端用的名字
        CBCampJustice = eA, CBCamp_Justice = eA, ECBC_JUSTICE = eA, JUSTICE = eA, CBCampAttacker = eA,
        CBCampRevenge = eB, CBCamp_Revenge = eB, ECBC_REVENGE = eB, REVENGE = eB, CBCampDefender = eB
    }
}
