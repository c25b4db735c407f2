/*
 * Carries a servant type and a master instance ID, serialized by protobuf-net under tags 1 and 2;
 * SGetOffServant sends the same two values back next to a success flag.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:CGetOffServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CGetOffServant
    {

        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        /// <summary>
        /// Peers identify members on the wire by tag number, not by property name, so renumbering a
        /// tag breaks decoding with peers built on the old contract.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
        private long _MasterId;
        /// <summary>
        ///  belongHeroInstId
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
    }
}
