/*
 * Declares the protobuf messages for account creation, protection-code change and server error
 * reports. SCreateAccount returns the result flag together with the account and password it was
 * sent, while SModifyPwd returns only the flag.
 */
using GameServer.Proto.Commom;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    // 注册账号
    [ProtoContract]
    public class CCreateAccount
    {
        [ProtoMember(1)]
        public string Account { get; set; }

        [ProtoMember(2)]
        public string Pwd { get; set; }
    }

    [ProtoContract]
    public class SCreateAccount
    {
        [ProtoMember(1)]
        public bool IsScuess { get; set; }

        [ProtoMember(2)]
        public string Account { get; set; }

        [ProtoMember(3)]
        public string Pwd { get; set; }
    }

    // 修改角色保护码
    [ProtoContract]
    public class CModifyPwd
    {
        [ProtoMember(1)]
        public string Account { get; set; }

        [ProtoMember(2)]
        public string OldPwd { get; set; }

        [ProtoMember(3)]
        public string NewPwd { get; set; }
    }

    [ProtoContract]
    public class SModifyPwd
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }
    }

    // 服务端错误码
    [ProtoContract]
    public class SErrorCode
    {
        /// <summary>
        /// This message carries a single EnumErrorCode value in tag 1, with no link to the request
        /// that caused it.
        /// </summary>
        [ProtoMember(1)]
        public EnumErrorCode eErrorCode { get; set; }
    }
}
