/*
 * Boosts positive hp changes reported through the releaser's final hp-change event when the
 * affected army's hp percent is below a threshold. Attach hooks SkillLastChangeHp on the releaser
 * and Detach unhooks it.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using System;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 挂buff的人为目标，（xxx-血量小于X%）的时候为目标回复的时候，回复值增加Y。比如挂buff后，给武力值低于40%的门客回复值，增加20%
    /// </summary>
    public sealed class RecoverHpIncreaseAtTargetHpUnder : IEffect
    {
        private readonly float _arg0;
        private readonly float _arg1;

        public RecoverHpIncreaseAtTargetHpUnder(List<float> args)
        {
            _arg0 = args[0];
            _arg1 = args[1];
        }
        public static RecoverHpIncreaseAtTargetHpUnder CreateObject(List<float> args)
        {
            return new RecoverHpIncreaseAtTargetHpUnder(args);
        }

        public void SkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            // Guards the percentage check against a zero or negative max hp.
            if (args.Target.HpMax <= 0)
            {
                return;
            }
            var targetHpPercent = args.Target.GetHpPercent();
            // _arg0 must use the same scale as GetHpPercent returns. Zero or negative changes are
            // never altered.
            if (args.HpChange > 0 && targetHpPercent < _arg0)
            {
                // Rewrites the shared event args, so later readers see the boosted value. With
                // HpChange 333 and _arg1 0.2 this gives 399.6, truncated to 399.
                args.HpChange = (Int32)(args.HpChange * (1.0f + _arg1));
            }
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.SkillEventLastChangeHp += new Army.SkillLastChangeHpDelegate(SkillLastChangeHp);
        }
        public override void Detach(Army target)
        {
            ReleaserArmy.SkillEventLastChangeHp -= new Army.SkillLastChangeHpDelegate(SkillLastChangeHp);
            base.Detach(target);
        }
    }

}
