/*
 * Runs the inherited property-change logic when the releaser army raises
 * EventBePerformNormalSkillMiddle. It only does so when args.Releaser's Gender equals the value
 * read from the ninth config entry.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Assets.Scripts.Battle;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyBeSexAttack : MayChangePropertyAtAction
    {
        readonly int _mGender = 0;

        public MayChangePropertyBeSexAttack(List<float> args) : base(args)
        {
            // Truncates args[8] to an int, so 1.0 gives 1; the list needs at least nine entries.
            this._mGender = (int)args[8];
        }

        public static MayChangePropertyBeSexAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyBeSexAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventBePerformNormalSkillMiddle += OnEventBePerformNormalSkillMiddle;
        }

        public override void Detach(Army target)
        {
            if (null != ReleaserArmy)
            {
                ReleaserArmy.EventBePerformNormalSkillMiddle -= OnEventBePerformNormalSkillMiddle;
            }
            base.Detach(target);
        }

        public void OnEventBePerformNormalSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // With _mGender at 1, an event whose Releaser has Gender 0 is ignored, while Gender 1
            // reaches Process.
            if (args.Releaser.Gender == _mGender)
            {
                this.Process(sender, args);
            }
        }
    }
}
