/*
 * Declares protobuf-net message contracts: two result messages with a success flag and optional
 * error text, two messages carrying an account and a password string, two bare success replies,
 * and one that wraps a UserInfo. Each class keeps its data in private fields behind plain
 * properties. protobuf-net serializes only the properties marked ProtoMember, keyed by their
 * numbers, so those numbers and types must stay matched with whatever peer reads the bytes.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.GmBox
{
    #region 公告
    [ProtoContract]
    public class SGmGongGao
    {
        bool isSuccess;
        string errorInfo;
        /// <summary>
        /// protobuf-net omits a non-required false bool, so a missing field and an explicit failure
        /// both decode as false.
        /// </summary>
        [ProtoMember(1)]
        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }
        /// <summary>
        /// A null string is not written and arrives as null, so readers must handle a missing
        /// ErrorInfo even when IsSuccess is false.
        /// </summary>
        [ProtoMember(2)]
        public string ErrorInfo
        {
            get { return this.errorInfo; }
            set { this.errorInfo = value; }
        }
    }
    #endregion
    #region 登陆
    [ProtoContract]
    public class CGmLogin
    {
        string account;
        string pwd;
        [ProtoMember(1)]
        public string Account
        {
            get { return this.account; }
            set { this.account = value; }
        }
        [ProtoMember(2)]
        public string Pwd
        {
            get { return this.pwd; }
            set { this.pwd = value; }
        }
    }
    #endregion    
    [ProtoContract]
    public class SGmLogin
    {
        bool isSuccess;
        [ProtoMember(1)]
        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }
    }
    #region 注册
    /// <summary>
    /// Same field numbers and types as CGmLogin, so the encoded bytes of the two are
    /// interchangeable; only the class chosen when decoding tells them apart.
    /// </summary>
    [ProtoContract]
    public class CGmRegister
    {
        string account;
        string pwd;
        [ProtoMember(1)]
        public string Account
        {
            get { return this.account; }
            set { this.account = value; }
        }
        [ProtoMember(2)]
        public string Pwd
        {
            get { return this.pwd; }
            set { this.pwd = value; }
        }
    }
    #endregion    
    [ProtoContract]
    public class SGmRegister
    {
        bool isSuccess;
        [ProtoMember(1)]
        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }
    }
    
    #region 奖励
    [ProtoContract]
    public class SGmReward
    {
        bool isSuccess;
        string errorInfo;
        [ProtoMember(1)]
        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }
        [ProtoMember(2)]
        public string ErrorInfo
        {
            get { return this.errorInfo; }
            set { this.errorInfo = value; }
        }
    }
    #endregion
    [ProtoContract]
    public class SGmSearchUser
    {
        UserInfo info;
        /// <summary>
        /// UserInfo is written as a nested message under field 1; a null Info writes nothing and
        /// decodes as null.
        /// </summary>
        [ProtoMember(1)]
        public UserInfo Info
        {
            get { return this.info; }
            set { this.info = value; }
        }        
    }
}
