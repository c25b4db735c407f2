/*
 * Releaser-side hook before a skill is performed, receiving releaser, target and skill.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 释放前
    /// </summary>
    public interface BeforePerformSkill : IHandler
    {
        void OnBeforePerform(Army releaser, Army target, Skill skill);
    }
}
