/*
 * Reply holding a success flag plus the servant type and master instance ID, which lets a receiver
 * tell which master's slot the result concerns.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:SGetOffServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SGetOffServant
    {

        /// <summary>
        /// Unlike SGetOnServant, this reply has no error text. False is also the default, so a
        /// message without tag 1 decodes as failure.
        /// </summary>
        private bool _IsSuccess;
        /// <summary>
        ///  成功OR失败
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public bool IsSuccess
        {
            get { return this._IsSuccess; }
            set { this._IsSuccess = value; }
        }
        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
        /// <summary>
        /// MasterId is tag 3 here but tag 2 in CGetOffServant, because IsSuccess takes tag 1 and
        /// pushes the repeated fields back by one.
        /// </summary>
        private long _MasterId;
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
    }
}
