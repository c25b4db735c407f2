/*
 * Deals one extra hit of true damage, based on a property of the releaser's choice, when the
 * releaser reaches the middle of a skill. Attach hooks ReleaserArmy.EventPerformSkillMiddle. The
 * handler unhooks itself after one event, whether it dealt damage or found the target dead. Detach
 * unhooks again, which is a no-op if the handler already removed itself.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public class RealDamageScaleByProperty : IEffect
    {
        private readonly ArmyPropertyType _mArmyProperty;
        private readonly float _skillDamageScale;

        public RealDamageScaleByProperty(List<float> args)
        {
            // args[0] is cast to the property used in the damage formula, and args[1] is the
            // scale.
            _mArmyProperty = (ArmyPropertyType) ((int) args[0]);
            _skillDamageScale = args[1];
        }

        public static RealDamageScaleByProperty CreateObject(List<float> args)
        {
            return new RealDamageScaleByProperty(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
        }

        private void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            var armyTmp = args.Target;
            // A dead target takes no damage, but the one-time hook is still used up.
            if (armyTmp.IsDead())
            {
                args.Releaser.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
                return;
            }
            var hpChange = DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy, armyTmp, _mArmyProperty, _skillDamageScale);
            args.Target.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);

            // Removed from args.Releaser; this matches the subscription when the event comes from
            // ReleaserArmy.
            args.Releaser.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
        }

        public override void Detach(Army target)
        {
            // Covers the case where no middle event came before detach.
            ReleaserArmy.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            base.Detach(target);
        }
    }
}
