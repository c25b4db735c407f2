/*
 * Releaser-side hook after a skill, receiving releaser, target, skill and the baoji flag.
 */
using Assets.Scripts.Battle.BattleLogic;
namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 释放后
    /// </summary>
    public interface AfterPerformSkill : IHandler
    {
        void OnAfterPerform(Army releaser, Army target, Skill skill, bool baoji);
    }
}
