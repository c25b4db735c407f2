/*
 * Target-side hook after a skill, receiving releaser, target, skill and the baoji flag.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 被释放后
    /// </summary>
    public interface AfterBePerformSkill : IHandler
    {
        void OnAfterBePerform(Army releaser, Army target, Skill skill, bool baoji);
    }
}
