/*
 * Carries a single int Index under tag 1, the same shape as CBuyShopMunitionGood; 0 is both its
 * default and what a missing tag decodes to.
 */
using System;
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:SBuyShopMunitionGood]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SBuyShopMunitionGood
    {

        private int _Index;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }
    }
}
