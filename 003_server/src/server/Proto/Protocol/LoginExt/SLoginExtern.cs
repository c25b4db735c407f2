using ProtoBuf;

namespace GameServer.Proto.Protocol.LoginExt
{
    /// <summary>
    /// 登录结果
    /// </summary>
    [ProtoContract]
    public class SLoginExtern
    {
        //角色ID
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public bool IsSuccess { get; set; }

        //失败原因
        [ProtoMember(3)]
        public string ErrorInfo { get; set; }
    }
}
