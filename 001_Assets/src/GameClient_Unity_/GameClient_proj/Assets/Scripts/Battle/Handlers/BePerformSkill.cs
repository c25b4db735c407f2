/*
 * Target-side hook while a skill is performed, receiving releaser, target and skill.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 被释放中
    /// </summary>
    public interface BePerformSkill : IHandler
    {
        void OnBePerform(Army releaser, Army target, Skill skill);
    }
}
