/*
 * Another empty abstract layer over IEffect; its Attach and Detach simply pass through to the
 * base, so derived effects get the same field handling.
 */
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public abstract class ISpecialEffect : IEffect
    {
        protected ISpecialEffect()
        {
        }

        public override void Attach(Assets.Scripts.Battle.BattleLogic.Army releaser, Assets.Scripts.Battle.BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(Assets.Scripts.Battle.BattleLogic.Army target)
        {
            base.Detach(target);
        }
    }
}
