/*
 * Soldier model that sets its attack distance type to Near when constructed.
 */
namespace Assets.Scripts.BattleView
{
    public class QiBingModel : BaseShiBingModel
    {
        public QiBingModel()
        {
            AttackDistanceType = GameServer.Proto.Commom.EnumAttackDistanceType.Near;
        }
    }
}
