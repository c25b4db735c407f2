/*
 * Carries one skill event's arguments together with an effect type, property type, integer value
 * and effect scale.
 */
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle
{
    public sealed class SkillEffectContext
    {
        public Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs SkillEventArgs;
        public EffectType EffectType;
        public ArmyPropertyType PropertyType;
        public int Value;
        public float SkillEffectScale;
    }
}
