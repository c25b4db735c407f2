/*
 * Carries a single int ShopType under tag 1. The `new int()` initializer yields 0, the same as
 * leaving the field unset.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:CGetShopMunitionList] 
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CGetShopMunitionList
    {

        private int _ShopType = new int();
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public int ShopType
        {
            get { return this._ShopType; }
            set { this._ShopType = value; }
        }
    }
}
