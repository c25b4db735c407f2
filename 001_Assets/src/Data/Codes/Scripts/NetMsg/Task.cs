/*
 * Wrappers for task messages: S-only classes for the task list and the task link, and a C/S pair
 * at 11652 and 11653 for claiming a task reward.
 */
namespace Assets.Scripts.NetMsg.Task
{
    public class STaskGetList : MsgEx<GameServer.Proto.Protocol.STaskGetList> { public STaskGetList() { _type = 11651; } }
    public class CTaskGetReward : MsgEx<GameServer.Proto.Protocol.CTaskGetReward> { public CTaskGetReward() { _type = 11652; } }
    public class STaskGetReward : MsgEx<GameServer.Proto.Protocol.STaskGetReward> { public STaskGetReward() { _type = 11653; } }
    public class STaskGetTaskLink : MsgEx<GameServer.Proto.Protocol.STaskGetTaskLink> { public STaskGetTaskLink() { _type = 11655; } }
}
