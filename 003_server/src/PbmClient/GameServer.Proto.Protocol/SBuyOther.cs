/*
 * Reply holding a bSuccess flag at tag 1 and the EnumBuyOther value eType at tag 2. That is the
 * same enum CBuyOther sends, but under a different tag number.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:SBuyOther]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SBuyOther
    {

        private bool _bSuccess = new bool();
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public bool bSuccess
        {
            get { return this._bSuccess; }
            set { this._bSuccess = value; }
        }
        /// <summary>
        /// _eType has no initializer, so when tag 2 is absent it holds the enum's zero value.
        /// </summary>
        private GameServer.Proto.Public.EnumBuyOther _eType;
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public GameServer.Proto.Public.EnumBuyOther eType
        {
            get { return this._eType; }
            set { this._eType = value; }
        }
    }
}
