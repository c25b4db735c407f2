/*
 * Clan battle actor states: eDie 0, eExist 1 and eDef 2.
 */
namespace GameServer.Proto.Public
{
    public enum EnumCBActorState
    {
        eDie = 0,
        eExist,
        eDef,

        //客户端用的名字
        DEAD = eDie, ECBAS_DEAD = eDie
    }
}
