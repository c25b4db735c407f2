/*
 * While attached, each time the target army reaches the middle of a normal skill, deals
 * normal-attack damage to a set of armies chosen by shape and filters. The constructor turns seven
 * numbers into a range context and target filters. Attach hooks
 * TargetArmy.EventPerformNormalSkillMiddle. On each event the handler sets the reference army,
 * gathers targets around it with GetTargetsEx, and damages each one. Detach unhooks the same event
 * from TargetArmy.
 */
using System.Collections.Generic;
using GameServer.Proto.Commom;
using UnityEngine;
using cfg;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public class NormalSkillDamageInVariousShape : IEffect
    {
        private readonly SkillRangeType _mSkillRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly EffectTargetType _mTargetType;
        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        /// <summary>
        /// Set from args[6]. It chooses which army SetReferenceArmy uses as the centre for target
        /// selection.
        /// </summary>
        public ReferenceArmyType _mReferenceArmyType;

        private SkillRangeContext _mSkillRangeContext;

        public NormalSkillDamageInVariousShape(List<float> args)
        {
            // Argument layout: 0 range type, 1 and 2 range values, 3 effect target type, 4 target
            // army type, 5 size passed to GetTargetsEx, 6 reference army type. Floats are cast to
            // int for the enum and count fields.
            _mSkillRangeType = (SkillRangeType)(int)args[0];
            _mRangeArg1 = args[1];
            _mRangeArg2 = args[2];
            _mTargetType = (EffectTargetType)(int)args[3];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[4];
            _mSize = (int)args[5];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[6];

            // Built once here and reused for every event, because the range settings never change
            // after construction.
            _mSkillRangeContext = new SkillRangeContext();
            _mSkillRangeContext.RangeType = _mSkillRangeType;
            _mSkillRangeContext.Arg1 = _mRangeArg1;
            _mSkillRangeContext.Arg2 = _mRangeArg2;
        }

        public static NormalSkillDamageInVariousShape CreateObject(List<float> args)
        {
            return new NormalSkillDamageInVariousShape(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillMiddle += OnEventPerformNormalSkillMiddle;
        }

        private void OnEventPerformNormalSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError("--->NormalSkillDamageInVariousShape.OnEventPerformNormalSkillMiddle., "
                              + "ReleaserId: " + args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name +
                              " ,TargetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name
                              + " ,SkillId: " + args.Skill.CfgId);

            // Must run before GetTargetsEx, which reads ReferenceArmy.
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // A new list is made on each event, so targets from an earlier event never carry over.
            var targetArmies = new List<Army>();
            GetTargetsEx(ReferenceArmy, args, _mTargetType, ref targetArmies,
                _mSkillRangeContext, _mTargetArmyType, _mSize);
            foreach (var armyTmp in targetArmies)
            {
                // Damage is worked out from the event's releaser against each army in the list.
                var hpChange = DamageCalcUtils.CalcNormalAttackDamage(args.Releaser, armyTmp);
                // The hp change is credited to this effect's ReleaserArmy and the event's skill.
                armyTmp.ChangeHpAndShowHp(ReleaserArmy, args.Skill, true, hpChange);

                if (targetArmies == null || targetArmies.Count == 0)
                {
                    break;
                }
            }
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillMiddle -= OnEventPerformNormalSkillMiddle;
            base.Detach(target);
        }
    }
}
