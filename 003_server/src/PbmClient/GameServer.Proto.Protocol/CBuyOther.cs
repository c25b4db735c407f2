/*
 * Carries one EnumBuyOther value, eType, under tag 1. SBuyOther returns the same enum at tag 2
 * beside a success flag.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:CBuyOther]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CBuyOther
    {

        private GameServer.Proto.Public.EnumBuyOther _eType;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Public.EnumBuyOther eType
        {
            get { return this._eType; }
            set { this._eType = value; }
        }
    }
}
