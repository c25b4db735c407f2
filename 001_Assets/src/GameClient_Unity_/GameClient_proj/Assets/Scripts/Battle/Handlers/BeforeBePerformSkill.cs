/*
 * Target-side hook before a skill is performed, receiving releaser, target and skill.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 被释放前
    /// </summary>
    public interface BeforeBePerformSkill : IHandler
    {
        void OnBeforeBePerform(Army releaser, Army target, Skill skill);
    }
}
