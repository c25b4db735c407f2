/*
 * Task states 0 to 2: in progress, ready to claim, and chain ended. The EnumTaskState aliases
 * mirror them.
 */
namespace GameServer.Proto.Public
{
    public enum EnumTaskState
    {
        eTaskProcess = 0,   // 任务接取状态[正在进行]，proto中01状态，此时任务进度 eTaskProcess_w < eTaskProcess_max
        eTaskComplete = 1,  // 任务完成状态[任务可领取]，  proto中01状态，此时任务进度 eTaskProcess_w >= eTaskProcess_max
        eLinkEnd = 2,       // 整条任务链结束，自动领取奖励任务状态置为完成
        EnumTaskStateDoing = eTaskProcess,
        EnumTaskStateToBeCommit = eTaskComplete,
        EnumTaskStateFinish = eLinkEnd,
    }
}
