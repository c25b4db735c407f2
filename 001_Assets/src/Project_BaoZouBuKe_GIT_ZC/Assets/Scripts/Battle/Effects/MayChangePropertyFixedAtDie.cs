/*
 * Chance-based fixed property change fired when the target army dies. Each death event rolls the
 * chance and then adds _arg2 to property _arg3 on every army that GetTargetsEx selects around the
 * reference army. It has no expiry, no cap and no record of the changes. Detach only unsubscribes,
 * so the changes stay on the targets.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedAtDie : IEffect {
        public float _arg0;
        public EffectTargetType _arg1;
        public float _arg2;
        public ArmyPropertyType _arg3;

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;

        private readonly SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;

        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;

        public List<Army> _targets;

        public MayChangePropertyFixedAtDie(List<float> args) {
            // Kept as a float without truncation, so 0.255 becomes 25.5 and the roll must be below
            // that value.
            _arg0 = args[0] * 100;
            _arg1 = (EffectTargetType) args[1];
            _arg2 = args[2];
            _arg3 = (ArmyPropertyType) args[3];

            // This layout has no cap or duration entries, so the range values start at index 4,
            // and the list needs at least ten entries.
            _mRangeType = (SkillRangeType) args[4];
            _mRangeArg1 = args[5];
            _mRangeArg2 = args[6];

            _mTargetArmyType = (SkillTargetArmyType) args[7];
            _mSize = (int) args[8];
            _mReferenceArmyType = (ReferenceArmyType) args[9];

            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _targets = new List<Army>();
        }

        public static MayChangePropertyFixedAtDie CreateObject(List<float> args) {
            return new MayChangePropertyFixedAtDie(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            TargetArmy.EventArmyDie += OnEventArmyDie;
        }

        public override void Detach(Army target) {
            TargetArmy.EventArmyDie -= OnEventArmyDie;
            base.Detach(target);
        }

        /// <summary>
        /// Re-runs target selection on every event, because _targets is cleared first and holds
        /// only the current event's armies.
        /// </summary>
        private void OnEventArmyDie(object sender, Army.SkillEventArgs args) {
            var rand = Utils.Random(0, 100);

            if (_arg0 <= rand) {
                return;
            }

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            _targets.Clear();

            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var target in _targets) {
                // Applied once per selected army for each event that passes the roll; nothing is
                // stored to undo it later.
                target.ChangeProperty(_arg3, _arg2);
                SkillLog.LogError("MayChangePropertyFixedAtDie.OnEventArmyDie--->Id: " + target.Id + ", Name: " +
                              target.Cfg.Name +
                              ", Type: " + _arg3 +
                              ", percent: " + _arg2);
            }
        }
    }
}
