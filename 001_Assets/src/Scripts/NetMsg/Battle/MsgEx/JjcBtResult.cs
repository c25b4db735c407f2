/*
 * Plain property holder with a result flag, a win flag, three integer changes and a bool array,
 * and no serialization code.
 */
namespace Assets.Scripts.NetMsg.Battle.MsgEx
{
    public class JjcBtResult
    {
        public bool Result { get; set;  }

        public int PointsChange { get; set; }
        public int HuiZhangChange { get; set; }
        public int LiangShiChange { get; set; }

        public bool IsWin { get; set; }

        public bool[] RateSource { get; set; }
    }
}
