/*
 * While attached, runs the inherited Process from MayChangePropertyAtAction before each normal
 * skill of the releaser. Attach subscribes to the releaser's EventPerformNormalSkillBefore and
 * keeps the releaser, so that Detach unsubscribes from that same army.
 */
using UnityEngine;
using System.Runtime.Remoting;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 该技能作用在普攻上
    /// </summary>
    public sealed class Damage2BloodsuckingAtNormalAttack : MayChangePropertyAtAction
    {
        public Damage2BloodsuckingAtNormalAttack(List<float> args)
            : base(args)
        {
        }

        public static Damage2BloodsuckingAtNormalAttack CreateObject(List<float> args)
        {
            return new Damage2BloodsuckingAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
            _releaser = releaser;
        }

        /// <summary>
        /// Set only between Attach and Detach. Detach checks it, so a repeated Detach skips the
        /// unsubscribe.
        /// </summary>
        private Army _releaser;

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            Process(sender, args);
        }

        public override void Detach(Army target)
        {
            if (_releaser != null)
            {
                _releaser.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
                _releaser = null;
            }
            base.Detach(target);
        }
    }
}
