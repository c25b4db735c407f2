/*
 * Gives the releaser army a chance to ignore normal attacks by adding AskImmune to its
 * IsImmuneNormalAttack delegate on Attach and removing it on Detach.
 */
using System.Collections.Generic;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// Step4:被攻击时,可免疫.[]
    /// </summary>
    public sealed class MayImmuneAtNormalAttack : IEffect
    {
        /// <summary>
        /// Chance as an unscaled fraction, multiplied by 100 at each check.
        /// </summary>
        private float _prob;

        public MayImmuneAtNormalAttack(List<float> args)
        {
            _prob = args[0];
        }

        public override void Attach(
            Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            if (ReleaserArmy != null)
            {
                ReleaserArmy.IsImmuneNormalAttack += new Army.AskImmuneNormalAttack(AskImmune);
            }
        }

        /// <summary>
        /// Answers one immunity question with a fresh roll. With _prob 0.25, a Rand100 result of 25
        /// or less returns true.
        /// </summary>
        public bool AskImmune()
        {
            int ret = Battle.Rand100();
            return ret <= _prob * 100;
        }

        public static MayImmuneAtNormalAttack CreateObject(List<float> args)
        {
            return new MayImmuneAtNormalAttack(args);
        }

        public override void Detach(Army target)
        {
            if (ReleaserArmy != null)
            {
                // A new delegate instance still removes the one added in Attach, because delegate
                // equality compares the target and the method.
                ReleaserArmy.IsImmuneNormalAttack -= new Army.AskImmuneNormalAttack(AskImmune);
            }

            base.Detach(target);
        }
    }
}
