/*
 * Task state codes, with 1 meaning finished and reward claimable.
 */
namespace Assets.Scripts.Dungeon
{
    public enum eTaskState
    {
        COMPLETEREWARD = 1, //完成可领奖
    }
}
