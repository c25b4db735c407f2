/*
 * Holds the servant type and the two hero IDs for a servant exchange.
 */
using Assets.Scripts.Public;
using UnityEngine;

public sealed class ExchangeServantContext
{
    public GameServer.Proto.Cfg.Servant.EnumServantType ServantType;//参谋类型
    public long MasterHeroId;//武将ID
    public long ServantHeroId;//参谋武将模板对应TroopID
}
