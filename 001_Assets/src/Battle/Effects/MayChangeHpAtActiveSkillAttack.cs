/*
 * Rolls the inherited chance whenever the attached army raises EventPerformSkillMiddle, then heals
 * or damages every army chosen by GetTargetsEx. The amount is computed from the event's own
 * releaser (args.Releaser). The HP change is applied with ReleaserArmy as its source.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangeHpAtActiveSkillAttack : MayChangeHpAtAction
    {
        public MayChangeHpAtActiveSkillAttack(List<float> args) : base(args) { }

        public static MayChangeHpAtActiveSkillAttack CreateObject(List<float> args)
        {
            return new MayChangeHpAtActiveSkillAttack(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
        }
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
            base.Detach(target);
        }

        public void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Same percent gate as the other handlers: proceeds only when the roll is below _arg0.
            int randValue = Utils.Random(0, 100);
            if (_arg0 <= randValue)
            {
                return;
            }

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // The target list is shared across events and is cleared so earlier targets are not
            // hit again.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var t in _targets)
            {
                int hpChange = 0;
                // _IsAdd picks a heal amount from CalcZhiLiaoWithProperty, otherwise a damage
                // amount from CalcRealDamageWithProperty; both take property _arg3 and ratio
                // _arg2.
                if (_IsAdd)
                {
                    hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(args.Releaser, t, _arg3, _arg2);
                }
                else
                {
                    hpChange = DamageCalcUtils.CalcRealDamageWithProperty(args.Releaser, t, _arg3, _arg2);
                }

                t.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);
                // Stops if the shared _targets list was emptied during the HP change, instead of
                // continuing over a cleared buffer.
                if (_targets == null || _targets.Count == 0)
                {
                    break;
                }
            }
        }
    }
}
