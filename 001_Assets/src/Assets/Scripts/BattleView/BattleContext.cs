/*
 * Describes one battle: its kind, an untyped payload belonging to that kind, and whether the
 * player won it.
 */
namespace Assets.Scripts.BattleView
{
    public sealed class BattleContext
    {
        public enum BattleType
        {
            None,
            //征服奇域
            Chapter,
            //巅峰奇域
            DifficultChapter,
            //竞技场挑战
            JJC,
            //朋友切磋
            Friend,
            //斩将
            ZhanYi,

            Chat,
            //机械进攻
            RobFactory,
            //军团跨服战
            ClansBattle,
        }

        public BattleType Type { get; set; }
        public object UserData;
        public bool Win;
    }
}
