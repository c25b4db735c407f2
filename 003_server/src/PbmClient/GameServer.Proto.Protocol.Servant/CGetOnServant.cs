/*
 * Carries a servant type, a master instance ID and a servant instance ID under protobuf tags 1 to
 * 3. SGetOnServant answers it with the same three values plus a success flag and error text.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:CGetOnServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class CGetOnServant
    {

        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
        private long _MasterId;
        /// <summary>
        ///  武将实例ID
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
        /// <summary>
        /// ServantId is tag 3 here but tag 2 in CReplaceServant, where MasterId takes tag 3, so
        /// values moved between the two contracts must be mapped by name, not by tag.
        /// </summary>
        private long _ServantId;
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public long ServantId
        {
            get { return this._ServantId; }
            set { this._ServantId = value; }
        }
    }
}
