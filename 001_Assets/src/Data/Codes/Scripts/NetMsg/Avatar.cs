/*
 * Wrappers for avatar, formation display, challenge permission and name messages. Each constructor
 * fixes _type, and C and S classes come in pairs with consecutive values, C first, so 10057 goes
 * with 10058.
 */
namespace Assets.Scripts.NetMsg.Avatar
{
    /// <summary>
    /// Each wrapper's generic argument is the GameServer.Proto.Protocol type of the same name, and
    /// callers set Data or call SetData with that type before sending.
    /// </summary>
    public class CChangeAvatar : MsgEx<GameServer.Proto.Protocol.CChangeAvatar> { public CChangeAvatar() { _type = 10057; } }
    public class SChangeAvatar : MsgEx<GameServer.Proto.Protocol.SChangeAvatar> { public SChangeAvatar() { _type = 10058; } }
    public class CShowFormation : MsgEx<GameServer.Proto.Protocol.CShowFormation> { public CShowFormation() { _type = 10059; } }
    public class SShowFormation : MsgEx<GameServer.Proto.Protocol.SShowFormation> { public SShowFormation() { _type = 10060; } }
    public class CPurchaseAvatar : MsgEx<GameServer.Proto.Protocol.CPurchaseAvatar> { public CPurchaseAvatar() { _type = 10061; } }
    public class SPurchaseAvatar : MsgEx<GameServer.Proto.Protocol.SPurchaseAvatar> { public SPurchaseAvatar() { _type = 10062; } }
    public class CAllowChallenge : MsgEx<GameServer.Proto.Protocol.CAllowChallenge> { public CAllowChallenge() { _type = 10063; } }
    public class SAllowChallenge : MsgEx<GameServer.Proto.Protocol.SAllowChallenge> { public SAllowChallenge() { _type = 10064; } }
    public class CChangeName : MsgEx<GameServer.Proto.Protocol.CChangeName> { public CChangeName() { _type = 10065; } }
    public class SChangeName : MsgEx<GameServer.Proto.Protocol.SChangeName> { public SChangeName() { _type = 10066; } }
    public class CCheckName : MsgEx<GameServer.Proto.Protocol.CCheckName> { public CCheckName() { _type = 10067; } }
    public class SCheckName : MsgEx<GameServer.Proto.Protocol.SCheckName> { public SCheckName() { _type = 10068; } }
    /// <summary>
    /// SAddAvatar is the one class here without a C partner, and its value 10069 follows the
    /// name-check pair.
    /// </summary>
    public class SAddAvatar : MsgEx<GameServer.Proto.Protocol.SAddAvatar> { public SAddAvatar() { _type = 10069; } }
}
