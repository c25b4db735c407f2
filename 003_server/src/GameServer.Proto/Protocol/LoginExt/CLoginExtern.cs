/*
 * Defines the messages for the login stage. The client sends an account, a password and a
 * temporary-account flag, and the reply returns the role Id, a success flag and error text. The
 * other types cover auth, name checks, role creation and relogin. CAuth, CReLoginExt and
 * SReLoginExt have no fields, so the message type alone carries the request. Tag numbers are the
 * wire contract and must not be renumbered.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.LoginExt
{
    // 账号登录（临时账号 IsTemporary）
    [ProtoContract]
    public class CLoginExtern
    {
        [ProtoMember(1)]
        public string Account { get; set; }

        [ProtoMember(2)]
        public string Pwd { get; set; }

        [ProtoMember(3)]
        public bool IsTemporary { get; set; }
    }

    // 登录结果：Id 为角色 Id，0 表示还没有角色
    [ProtoContract]
    public class SLoginExtern
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public bool IsSuccess { get; set; }

        [ProtoMember(3)]
        public string ErrorInfo { get; set; }
    }

    [ProtoContract]
    public class CAuth
    {
    }

    [ProtoContract]
    public class CExistName
    {
        [ProtoMember(1)]
        public string Name { get; set; }
    }

    [ProtoContract]
    public class CCreateRoleExt
    {
        [ProtoMember(1)]
        public string Name { get; set; }
    }

    [ProtoContract]
    public class CReLoginExt
    {
    }

    [ProtoContract]
    public class SReLoginExt
    {
    }
}
