/*
 * Gives the releaser army a chance to ignore skill attacks by adding AskSkillImmune to its
 * IsImmuneSkillAttack delegate while attached.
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
    public sealed class MayImmuneAtSkillAttack : IEffect
    {
        /// <summary>
        /// Unscaled chance fraction, compared against the roll after multiplying by 100.
        /// </summary>
        private float _prob;

        public MayImmuneAtSkillAttack(List<float> args)
        {
            _prob = args[0];
        }

        public override void Attach(
            Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            if (ReleaserArmy != null)
            {
                ReleaserArmy.IsImmuneSkillAttack += new Army.AskImmuneSkillAttack(AskSkillImmune);
            }
        }

        /// <summary>
        /// Each call rolls again. With _prob 0.4, a Rand100 result of 40 or less counts as immune.
        /// </summary>
        public bool AskSkillImmune()
        {
            int ret = Battle.Rand100();
            return ret <= _prob * 100;
        }

        public static MayImmuneAtSkillAttack CreateObject(List<float> args)
        {
            return new MayImmuneAtSkillAttack(args);
        }

        public override void Detach(Army target)
        {
            if (ReleaserArmy != null)
            {
                // Removal matches the delegate added in Attach, since delegate equality compares
                // the target and the method.
                ReleaserArmy.IsImmuneSkillAttack -= new Army.AskImmuneSkillAttack(AskSkillImmune);
            }

            base.Detach(target);
        }
    }
}
