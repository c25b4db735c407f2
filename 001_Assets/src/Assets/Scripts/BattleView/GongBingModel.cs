/*
 * Soldier model that sets its attack distance type to Long when constructed.
 */
namespace Assets.Scripts.BattleView
{
    public class GongBingModel : BaseShiBingModel
    {
        public GongBingModel()
        {
            AttackDistanceType = GameServer.Proto.Commom.EnumAttackDistanceType.Long;
        }
    }
}
