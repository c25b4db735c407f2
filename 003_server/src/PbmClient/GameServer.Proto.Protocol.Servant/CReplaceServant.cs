/*
 * Carries a servant type, a servant instance ID and a master instance ID under tags 1 to 3.
 * SGetOnServant's reply holds the same three kinds of value, but under different tag numbers.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:CReplaceServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CReplaceServant
    {

        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
        /// <summary>
        /// SReplaceServant keeps ServantType at tag 1 but moves MasterId to tag 4, because it holds
        /// both a new and an old servant ID in tags 2 and 3.
        /// </summary>
        private long _ServantId;
        /// <summary>
        ///  神将实例ID(召唤/进化ID)
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long ServantId
        {
            get { return this._ServantId; }
            set { this._ServantId = value; }
        }
        private long _MasterId;
        /// <summary>
        ///  武将实例ID
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
    }
}
