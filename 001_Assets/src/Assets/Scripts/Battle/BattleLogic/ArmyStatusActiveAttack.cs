/*
 * Runs the host's active skill once on entry and raises DoingActionActiveSkill, which makes
 * ArmyStatusBase.Tick return true. Tick calls BaseWorkFlow to choose the next status only after
 * that flag is cleared.
 */
using Assets.Scripts.Battle;

namespace Assets.Scripts.Battle.BattleLogic
{
    public class ArmyStatusActiveAttack : ArmyStatusBase
    {
        public ArmyStatusActiveAttack(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.ActiveAttack)
        {
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            BaseWorkFlow();
            return true;
        }

        public override void Play(Army targetArmy)
        {
            HostArmy.DoingActionActiveSkill = true;

            HostArmy.RunActiveSkill();
        }

        public override void ProcessStuck()
        {
        }
    }
}
