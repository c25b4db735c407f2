/*
 * Holds a list of Reset entries under tag 1, the only member in these contracts marked IsRequired.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:SUpdatePropertyReset]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SUpdatePropertyReset
    {

        /// <summary>
        /// Unlike the collections in SGetShopMunitionList, _Data has no initializer, so it stays
        /// null until it is assigned or filled by decoding.
        /// </summary>
        private List<Reset> _Data;
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
        public List<Reset> Data
        {
            get { return this._Data; }
            set { this._Data = value; }
        }
    }
}
