/*
 * Wrappers for putting a servant on, taking one off and replacing one. Each action is a C/S pair,
 * C first, with consecutive _type values from 10302 to 10307, and the generic arguments come from
 * the Servant protocol namespace.
 */
namespace Assets.Scripts.NetMsg.Servant
{
    public class CGetOnServant : MsgEx<GameServer.Proto.Protocol.Servant.CGetOnServant> { public CGetOnServant() { _type = 10302; } }
    public class SGetOnServant : MsgEx<GameServer.Proto.Protocol.Servant.SGetOnServant> { public SGetOnServant() { _type = 10303; } }
    public class CGetOffServant : MsgEx<GameServer.Proto.Protocol.Servant.CGetOffServant> { public CGetOffServant() { _type = 10304; } }
    public class SGetOffServant : MsgEx<GameServer.Proto.Protocol.Servant.SGetOffServant> { public SGetOffServant() { _type = 10305; } }
    public class CReplaceServant : MsgEx<GameServer.Proto.Protocol.Servant.CReplaceServant> { public CReplaceServant() { _type = 10306; } }
    public class SReplaceServant : MsgEx<GameServer.Proto.Protocol.Servant.SReplaceServant> { public SReplaceServant() { _type = 10307; } }
}
