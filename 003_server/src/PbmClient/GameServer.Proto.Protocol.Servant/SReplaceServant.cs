/*
 * Reply to CReplaceServant holding the servant type, a new and an old servant instance ID and the
 * master instance ID under tags 1 to 4. Unlike SGetOnServant and SGetOffServant, it has no success
 * flag or error field.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:SReplaceServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SReplaceServant
    {

        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
        private long _NewServantId;
        /// <summary>
        ///  神将实例ID(召唤/进化ID)
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long NewServantId
        {
            get { return this._NewServantId; }
            set { this._NewServantId = value; }
        }
        /// <summary>
        /// Both servant IDs are longs that decode to 0 when their tag is absent, so a 0 here can't
        /// be told apart from a value that was never sent.
        /// </summary>
        private long _OldServantId;
        /// <summary>
        ///  旧神将实例ID
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public long OldServantId
        {
            get { return this._OldServantId; }
            set { this._OldServantId = value; }
        }
        private long _MasterId;
        /// <summary>
        ///  武将实例ID
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(4)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
    }
}
