/*
 * Battle status enums whose values equal ArmyStatusBase constants, so integer codes and enum
 * members convert directly.
 */
namespace Assets.Scripts.Battle.BattleLogic
{
    //部队状态号, 与 ArmyStatusBase 的常量一致
    public enum ArmyStatus
    {
        Idle = ArmyStatusBase.Idle,
        Run = ArmyStatusBase.Run,
        NormalAttack = ArmyStatusBase.NormalAttack,
        ActiveAttack = ArmyStatusBase.ActiveAttack,
        Die = ArmyStatusBase.Die,
        Rush = ArmyStatusBase.Rush,
    }

    public enum MonsterStatus
    {
        /// <summary>
        /// Shares Idle's number.
        /// </summary>
        STANDBY = ArmyStatusBase.Idle,
    }
}
