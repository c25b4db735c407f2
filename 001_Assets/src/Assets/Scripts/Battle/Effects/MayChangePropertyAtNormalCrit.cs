/*
 * Runs the inherited property-change logic whenever the releaser army lands a critical normal
 * attack. Attach subscribes after base.Attach and Detach unsubscribes before base.Detach. The
 * handler logs both armies, sets the inherited _createTime and then calls Process with the
 * original arguments.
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
    public sealed class MayChangePropertyAtNormalCrit : MayChangePropertyAtAction
    {
        public MayChangePropertyAtNormalCrit(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyAtNormalCrit CreateObject(List<float> args)
        {
            return new MayChangePropertyAtNormalCrit(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformNormalSkillCrit += OnEventPerformSkillCrit;
        }

        public void OnEventPerformSkillCrit(object sender, Army.SkillEventArgs args)
        {
            // Reads Cfg.Name on both armies, so both must be non-null with a loaded Cfg or this
            // throws before Process.
            SkillLog.LogError("--->MayChangePropertyAtNormalCrit.OnEventPerformSkillCrit. " +
                ",releaserId: " + args.Releaser.Id + " ,name: " + args.Releaser.Cfg.Name +
                " ,targetId: " + args.Target.Id + " ,name: " + args.Target.Cfg.Name);
            // Current Unity game time plus _arg5, set before Process is called so the new value is
            // already in place during that call.
            _createTime = _arg5 + Time.time;
            this.Process(sender, args);
        }

        public override void Detach(Army target)
        {
            ReleaserArmy.EventPerformNormalSkillCrit -= OnEventPerformSkillCrit;
            base.Detach(target);
        }
    }
}
