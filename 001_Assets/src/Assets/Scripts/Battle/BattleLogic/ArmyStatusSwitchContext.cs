/*
 * Flag set to queue an active skill; ArmyStatusBase.Tick reads it and clears it.
 */
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.BattleLogic
{
    public class ArmyStatusSwitchContext
    {
        public bool ReadyToSwitch;
    }
}
