/*
 * Chance-based property change whose amount comes from each HP change the target army takes, from
 * normal skills or other skills. Both events go into one Process. It rolls the chance, turns the
 * HP change into a fraction of the releaser's maximum HP, scales it, and applies it to property
 * _arg5 on the selected targets. Nothing is recorded or reverted on Detach.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedByHpChanged : IEffect {
        public float _arg0;
        private float _arg1;
        public EffectTargetType _arg2;

        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;

        public SkillTargetArmyType _mTargetArmyType;
        
        public ArmyPropertyType _arg5;
        public float _mScale;
        private bool _mXiangGuanXing;
        private readonly int _mSize;
        public ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;

        public List<Army> _targets;

        public MayChangePropertyFixedByHpChanged(List<float> args) {
            // Truncated to a whole number in the same way as in the other effects (0.25 becomes
            // 25), then stored in a float field.
            _arg0 = (int)(args[0] * 100);
            _arg1 = args[1];
            _arg2 = (EffectTargetType) args[2];

            _mRangeType = (SkillRangeType) args[3];
            _mRangeArg1 = args[4];
            _mRangeArg2 = args[5];

            _mTargetArmyType = (SkillTargetArmyType) args[6];
            
            _arg5 = (ArmyPropertyType) args[7];
            _mScale = args[8];
            // The flag is true only when args[9] truncates to exactly 1; any other value flips the
            // sign of the amount.
            _mXiangGuanXing = (int)args[9] == 1;
            _mSize = (int) args[10];
            _mReferenceArmyType = (ReferenceArmyType) args[11];
            
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;

            _targets = new List<Army>();
        }

        public static MayChangePropertyFixedByHpChanged CreateObject(List<float> args) {
            return new MayChangePropertyFixedByHpChanged(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Both HP-change events go to the same Process, so a hit of either kind can trigger.
            TargetArmy.NormalSkillEventLastChangeHp += OnNormalLastChangeHp;
            TargetArmy.SkillEventLastChangeHp += OnSkillLastChangeHp;
        }

        public override void Detach(Army target) {
            TargetArmy.NormalSkillEventLastChangeHp -= OnNormalLastChangeHp;
            TargetArmy.SkillEventLastChangeHp -= OnSkillLastChangeHp;

            base.Detach(target);
        }
        public void OnNormalLastChangeHp(object sender, Army.HpChangeLastEventArgs args) {
            Process(sender, args);
        }

        public void OnSkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args) {
            Process(sender, args);
        }

        private void Process(object sender, Army.HpChangeLastEventArgs args) {
            var rand = Utils.Random(0, 100);
            if (_arg0 <= rand) {
                return;
            }

            // Divides by the releaser's maximum HP, not that of the target or the reference army.
            var hpMax = ReleaserArmy.HpMax;
            var percent = (float)args.HpChange / hpMax;
            // Example: HpChange -200 with HpMax 1000 gives -0.2; a scale of 50 then gives -10 when
            // _mXiangGuanXing is true and +10 when it is false.
            var value = (_mXiangGuanXing ? 1 : - 1) * (percent * _mScale);
            // The amount is fixed before the reference army is chosen, so it does not depend on
            // which army the targets are picked around.
            SetReferenceArmy(sender, args, _mReferenceArmyType);
           
            _targets.Clear();

            GetTargetsEx(ReferenceArmy, args, _arg2, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);


            foreach (var target in _targets) {
                // Every selected army gets the same amount on every triggering HP change, and it
                // adds up over repeated hits.
                target.ChangeProperty(_arg5, value);
            }
        }
    }
}
