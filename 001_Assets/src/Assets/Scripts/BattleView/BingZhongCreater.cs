/*
 * Picks which 3D model class to create from an attack distance type.
 */
using GameServer.Proto.Commom;

namespace Assets.Scripts.BattleView
{
    public class BingZhongCreater
    {
        public static Base3DModel Create(EnumAttackDistanceType attackDistanceType)
        {
            switch (attackDistanceType)
            {
                case EnumAttackDistanceType.OFFENSE:
                    return new GongBingModel();
                case EnumAttackDistanceType.DEFENSE:
                    return new QiangBingModel();
                // OFFENSE gives GongBingModel; DEFENSE and every other value give QiangBingModel.
                default:
                    return new QiangBingModel();
            }
        }

        public static Base3DModel CreateTongShuai(EnumAttackDistanceType attackDistanceType)
        {
            // Always builds WuJianModel and passes the type on to it.
            return new WuJianModel(attackDistanceType);
        }
    }
}
