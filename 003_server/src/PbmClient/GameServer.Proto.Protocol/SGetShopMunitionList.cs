/*
 * Holds a munition shop's state: two refresh values, the goods as MsgGoodMunitions entries, and an
 * int-to-int buy map. The same type is also nested in SPack as AllShopMunitionList at tag 23.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:SGetShopMunitionList]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SGetShopMunitionList
    {

        private int _CostRefreeshCount = new int();
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public int CostRefreeshCount
        {
            get { return this._CostRefreeshCount; }
            set { this._CostRefreeshCount = value; }
        }
        /// <summary>
        /// CostRefreeshTime is a long, and this contract fixes no unit for it. A missing tag
        /// decodes to 0.
        /// </summary>
        private long _CostRefreeshTime = new long();
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long CostRefreeshTime
        {
            get { return this._CostRefreeshTime; }
            set { this._CostRefreeshTime = value; }
        }
        /// <summary>
        /// lstGood and mapBuyLog start as empty collections, so readers get an empty list or map
        /// instead of null when nothing was sent, unless a caller sets null through the setter.
        /// </summary>
        private List<MsgGoodMunitions> _lstGood = new List<MsgGoodMunitions>();
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public List<MsgGoodMunitions> lstGood
        {
            get { return this._lstGood; }
            set { this._lstGood = value; }
        }
        /// <summary>
        /// protobuf-net writes the Dictionary as repeated key/value pairs under tag 4, one pair per
        /// entry.
        /// </summary>
        private Dictionary<int, int> _mapBuyLog = new Dictionary<int, int>();
        /// <summary>
        ///  key军需商品类型。value购买数量
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(4)]
        public Dictionary<int, int> mapBuyLog
        {
            get { return this._mapBuyLog; }
            set { this._mapBuyLog = value; }
        }
    }
}
