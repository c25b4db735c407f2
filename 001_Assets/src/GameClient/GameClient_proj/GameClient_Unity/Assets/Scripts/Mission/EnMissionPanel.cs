/*
 * Mission panels: Null is 0, the three panels 1 to 3, MAX 4.
 */
namespace Assets.Scripts.Mission
{
    public enum EnMissionPanel
    {
        Null,
        MissionDay,
        MissionWeek,
        MissionAchieve,
        MAX,
    }
}
