/*
 * Reply with a success flag, the master and servant instance IDs, optional error text and the
 * servant type, under tags 1 to 5.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Servant
{
    //[wdv:save:SGetOnServant]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SGetOnServant
    {

        private bool _IsSuccess;
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public bool IsSuccess
        {
            get { return this._IsSuccess; }
            set { this._IsSuccess = value; }
        }
        private long _MasterId;
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public long MasterId
        {
            get { return this._MasterId; }
            set { this._MasterId = value; }
        }
        private long _ServantId;
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public long ServantId
        {
            get { return this._ServantId; }
            set { this._ServantId = value; }
        }
        /// <summary>
        /// _ErrorInfo has no initializer, so a reader gets null rather than an empty string when no
        /// text was set or received.
        /// </summary>
        private string _ErrorInfo;
        [global::ProtoBuf.ProtoMemberAttribute(4)]
        public string ErrorInfo
        {
            get { return this._ErrorInfo; }
            set { this._ErrorInfo = value; }
        }
        /// <summary>
        /// ServantType is at tag 5 here, after ErrorInfo. Every other servant contract in this
        /// group puts it at tag 1 or 2.
        /// </summary>
        private GameServer.Proto.Cfg.Servant.EnumServantType _ServantType;
        [global::ProtoBuf.ProtoMemberAttribute(5)]
        public GameServer.Proto.Cfg.Servant.EnumServantType ServantType
        {
            get { return this._ServantType; }
            set { this._ServantType = value; }
        }
    }
}
