using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:SShopClearBuyLog]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SShopClearBuyLog
    { }
}
