/*
 * Carries one int ShopId under protobuf tag 1. Its reply, SPurchase, holds only a bool, so the
 * ShopId is not sent back.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Shop
{
    /// <summary>
    ///  购买活动商店物品
    /// </summary>
    //[wdv:save:CPurchase]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CPurchase
    {

        private int _ShopId;
        /// <summary>
        ///  shop活动商店表主键
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public int ShopId
        {
            get { return this._ShopId; }
            set { this._ShopId = value; }
        }
    }
}
