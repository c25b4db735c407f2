/*
 * Typed message wrappers for the daily-login, seven-day and gift-code activities. Each class fixes
 * _type in its constructor and wraps the protocol type named in its generic argument.
 * ActivitiesMgr fills Data on the C classes before OnlineMgr.Send, and subscribes to the MsgEx
 * handlers for the matching S protocol types.
 */
namespace Assets.Scripts.NetMsg.Activities
{
    public class CPickDaliyLogin : MsgEx<GameServer.Proto.Protocol.Activities.CPickDaliyLogin> { public CPickDaliyLogin() { _type = 11001; } }
    public class SPickDaliyLogin : MsgEx<GameServer.Proto.Protocol.Activities.SPickDaliyLogin> { public SPickDaliyLogin() { _type = 11002; } }
    public class CPick7DaysRewards : MsgEx<GameServer.Proto.Protocol.Activities.CPick7DaysRewards> { public CPick7DaysRewards() { _type = 11003; } }
    public class SPick7DaysRewards : MsgEx<GameServer.Proto.Protocol.Activities.SPick7DaysRewards> { public SPick7DaysRewards() { _type = 11004; } }
    public class CPickLiBaoDuiHuan : MsgEx<GameServer.Proto.Protocol.Activities.CPickLiBaoDuiHuan> { public CPickLiBaoDuiHuan() { _type = 11005; } }
    public class SPickLiBaoDuiHuan : MsgEx<GameServer.Proto.Protocol.Activities.SPickLiBaoDuiHuan> { public SPickLiBaoDuiHuan() { _type = 11006; } }
}
