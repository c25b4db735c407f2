namespace GameServer.Proto.Public
{
    public enum EnumCBActorState
    {
        eDie = 0,
        eExist,
        eDef,
    }
}
