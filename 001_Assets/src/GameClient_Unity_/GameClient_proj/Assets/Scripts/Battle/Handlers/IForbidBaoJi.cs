using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Handlers
{
    /// <summary>
    /// 禁止暴击的判断
    /// </summary>
    public interface IForbidBaoJi : IHandler
    {
        /// <summary>
        /// 判断本次是否禁止暴击
        /// </summary>
        /// <param name="releaser">释放技能的 主人</param>
        /// <param name="target">释放技能的目标人</param>
        /// <param name="skill">技能</param>
        /// <returns>true--禁止暴击  false--不禁止暴击</returns>
        bool Forbid(Army releaser, Army target, Skill skill);
    }
}
