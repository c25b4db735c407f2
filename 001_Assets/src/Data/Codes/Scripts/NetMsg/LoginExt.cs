/*
 * Declares account and login messages with codes 10014 to 10028. Each C request has an S reply one
 * code higher, from CCreateAccount 10014/10015 through CAuth 10027/10028. SPack at 10024 is the
 * only type without a request. CCreateAccount, CModifyPwd, their replies and SPack take their
 * types from the root Protocol namespace, while the others use LoginExt.
 */
namespace Assets.Scripts.NetMsg.LoginExt
{
    public class CAuth : MsgEx<GameServer.Proto.Protocol.LoginExt.CAuth> { public CAuth() { _type = 10027; } }
    public class CCreateAccount : MsgEx<GameServer.Proto.Protocol.CCreateAccount> { public CCreateAccount() { _type = 10014; } }
    public class CCreateRoleExt : MsgEx<GameServer.Proto.Protocol.LoginExt.CCreateRoleExt> { public CCreateRoleExt() { _type = 10018; } }
    public class CExistName : MsgEx<GameServer.Proto.Protocol.LoginExt.CExistName> { public CExistName() { _type = 10020; } }
    public class CLoginExtern : MsgEx<GameServer.Proto.Protocol.LoginExt.CLoginExtern> { public CLoginExtern() { _type = 10016; } }
    public class CModifyPwd : MsgEx<GameServer.Proto.Protocol.CModifyPwd> { public CModifyPwd() { _type = 10025; } }
    public class CReLoginExt : MsgEx<GameServer.Proto.Protocol.LoginExt.CReLoginExt> { public CReLoginExt() { _type = 10022; } }
    public class SAuth : MsgEx<GameServer.Proto.Protocol.LoginExt.SAuth> { public SAuth() { _type = 10028; } }
    public class SCreateAccount : MsgEx<GameServer.Proto.Protocol.SCreateAccount> { public SCreateAccount() { _type = 10015; } }
    public class SCreateRoleExt : MsgEx<GameServer.Proto.Protocol.LoginExt.SCreateRoleExt> { public SCreateRoleExt() { _type = 10019; } }
    public class SExistName : MsgEx<GameServer.Proto.Protocol.LoginExt.SExistName> { public SExistName() { _type = 10021; } }
    public class SLoginExtern : MsgEx<GameServer.Proto.Protocol.LoginExt.SLoginExtern> { public SLoginExtern() { _type = 10017; } }
    public class SModifyPwd : MsgEx<GameServer.Proto.Protocol.SModifyPwd> { public SModifyPwd() { _type = 10026; } }
    /// <summary>
    /// SPack takes 10024, between the relogin pair 10022/10023 and CModifyPwd at 10025, so the two
    /// pairs after it start on odd codes.
    /// </summary>
    public class SPack : MsgEx<GameServer.Proto.Protocol.SPack> { public SPack() { _type = 10024; } }
    public class SReLoginExt : MsgEx<GameServer.Proto.Protocol.LoginExt.SReLoginExt> { public SReLoginExt() { _type = 10023; } }
}
