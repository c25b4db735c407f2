/*
 * Wrappers for shop messages drawn from several protocol namespaces. The purchase types come from
 * Shop, and the rest come from GameServer.Proto.Protocol directly. Values are grouped by feature:
 * purchases near 11100, common goods near 11500, and the munition shop from 11550. Each C class is
 * followed by its S class at the next value.
 */
namespace Assets.Scripts.NetMsg.Shop
{
    public class CPurchase : MsgEx<GameServer.Proto.Protocol.Shop.CPurchase> { public CPurchase() { _type = 11101; } }
    public class SPurchase : MsgEx<GameServer.Proto.Protocol.Shop.SPurchase> { public SPurchase() { _type = 11102; } }
    public class CBuyOther : MsgEx<GameServer.Proto.Protocol.CBuyOther> { public CBuyOther() { _type = 11107; } }
    public class SBuyOther : MsgEx<GameServer.Proto.Protocol.SBuyOther> { public SBuyOther() { _type = 11108; } }
    public class CShopCommonBuyGood : MsgEx<GameServer.Proto.Protocol.CShopCommonBuyGood> { public CShopCommonBuyGood() { _type = 11500; } }
    public class SShopCommonBuyGood : MsgEx<GameServer.Proto.Protocol.SShopCommonBuyGood> { public SShopCommonBuyGood() { _type = 11501; } }
    /// <summary>
    /// SShopClearBuyLog at 11503 stands alone and is not paired with a C class.
    /// </summary>
    public class SShopClearBuyLog : MsgEx<GameServer.Proto.Protocol.SShopClearBuyLog> { public SShopClearBuyLog() { _type = 11503; } }
    public class CGetShopMunitionList : MsgEx<GameServer.Proto.Protocol.CGetShopMunitionList> { public CGetShopMunitionList() { _type = 11550; } }
    public class SGetShopMunitionList : MsgEx<GameServer.Proto.Protocol.SGetShopMunitionList> { public SGetShopMunitionList() { _type = 11551; } }
    public class CBuyShopMunitionGood : MsgEx<GameServer.Proto.Protocol.CBuyShopMunitionGood> { public CBuyShopMunitionGood() { _type = 11552; } }
    public class SBuyShopMunitionGood : MsgEx<GameServer.Proto.Protocol.SBuyShopMunitionGood> { public SBuyShopMunitionGood() { _type = 11553; } }
    public class CRefreshShopMunition : MsgEx<GameServer.Proto.Protocol.CRefreshShopMunition> { public CRefreshShopMunition() { _type = 11554; } }
}
