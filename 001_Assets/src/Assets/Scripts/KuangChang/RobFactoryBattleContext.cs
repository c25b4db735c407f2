using GameServer.Proto.Commom;

namespace Assets.Scripts.Factory
{
    /// <summary>
    /// 掠夺战斗节点类
    /// </summary>
    public class RobFactoryBattleContext
    {
        /// <summary>
        /// 被掠夺者Id
        /// </summary>
        public long RobeeId;

        /// <summary>
        /// 要掠夺的类型
        /// </summary>
        public EnumRobFactoryType RobFactoryType;
    }
}
