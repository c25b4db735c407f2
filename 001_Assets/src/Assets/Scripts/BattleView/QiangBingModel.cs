/*
 * Soldier model that sets its attack distance type to Near when constructed.
 */
namespace Assets.Scripts.BattleView
{
    public class QiangBingModel : BaseShiBingModel
    {
        public QiangBingModel()
        {
            AttackDistanceType = GameServer.Proto.Commom.EnumAttackDistanceType.Near;
        }
    }
}
