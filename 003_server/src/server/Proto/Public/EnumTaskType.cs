/*
 * Task categories 0 to 3, plus eAll as 4. spdsTaskLink reads as 2, achievements, and
 * EnumTaskTypeWeek is 1.
 */
namespace GameServer.Proto.Public
{
    public enum EnumTaskType
    {
        eDay = 0,                   // 每日日常任务
        eWeek = 1,                  // 每周任务
        eAchievement = 2,           // 成就任务
        eActivity = 3,              // 运营活动任务
        eAll = 4,                   //所有任务
        Enum_TASKTYPE_DAY = eDay,
        EnumTaskTypeWeek = eWeek,
        spdsTaskLink = eAchievement,
    }
}
