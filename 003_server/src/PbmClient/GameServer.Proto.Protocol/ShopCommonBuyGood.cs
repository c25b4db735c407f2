/*
 * Request and reply pair for buying from the common shop: the client sends the shop entry and a
 * count, and the reply returns the entry with the daily purchase count.
 */
using ProtoBuf;
namespace GameServer.Proto.Protocol
{
    //普通商店购买，ShopIndex 为 ShopCommonCfg.CfgId
    [ProtoContract]
    public class CShopCommonBuyGood
    {
        [ProtoMember(1)]
        public int ShopIndex { get; set; }

        [ProtoMember(2)]
        public int Count { get; set; }
    }

    [ProtoContract]
    public class SShopCommonBuyGood
    {
        [ProtoMember(1)]
        public int ShopIndex { get; set; }

        //今日已购买数量
        [ProtoMember(2)]
        public int BuyLogCount { get; set; }
    }
}
