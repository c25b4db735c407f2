/*
 * Carries one bool, bCost, under tag 1. `new bool()` evaluates to false, which is also what
 * protobuf decodes when the field is absent.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:CRefreshShopMunition]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CRefreshShopMunition
    {

        private bool _bCost = new bool();
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public bool bCost
        {
            get { return this._bCost; }
            set { this._bCost = value; }
        }
    }
}
