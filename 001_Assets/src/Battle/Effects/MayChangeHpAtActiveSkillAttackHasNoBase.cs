/*
 * Rolls the inherited chance whenever the attached army raises EventActiveSkillEnd, then heals or
 * damages every army picked by GetTargetsEx. It receives SkillEndEventArgs rather than
 * SkillEventArgs but otherwise follows the same steps as MayChangeHpAtActiveSkillAttack. The
 * amount is based on args.Releaser, and ReleaserArmy is passed as the source of the change.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangeHpAtActiveSkillAttackHasNoBase : MayChangeHpAtAction
    {
        public MayChangeHpAtActiveSkillAttackHasNoBase(List<float> args) : base(args) { }

        public static MayChangeHpAtActiveSkillAttackHasNoBase CreateObject(List<float> args)
        {
            return new MayChangeHpAtActiveSkillAttackHasNoBase(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Subscribed only after base.Attach; Detach removes it before base.Detach in mirror
            // order.
            TargetArmy.EventActiveSkillEnd += OnEventActiveSkillEnd;
        }
        public override void Detach(Army target)
        {
            TargetArmy.EventActiveSkillEnd -= OnEventActiveSkillEnd;
            base.Detach(target);
        }

        public void OnEventActiveSkillEnd(object sender, Army.SkillEndEventArgs args)
        {
            int randValue = Utils.Random(0, 100);
            // Continues only when the roll is below _arg0; _arg0 = 0 never continues.
            if (_arg0 <= randValue)
            {
                return;
            }

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // Clearing the shared list keeps targets from an earlier skill end out of this one.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var t in _targets)
            {
                int hpChange = 0;
                // Heal or real damage, both scaled by _arg2 on property _arg3 of the event's
                // releaser and target.
                if (_IsAdd)
                {
                    hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(args.Releaser, t, _arg3, _arg2);
                }
                else
                {
                    hpChange = DamageCalcUtils.CalcRealDamageWithProperty(args.Releaser, t, _arg3, _arg2);
                }
                t.ChangeHpAndShowHp(ReleaserArmy, args.Skill, false, hpChange);
                // Breaks out once the shared list is found empty after an HP change.
                if (_targets == null || _targets.Count == 0)
                {
                    break;
                }
            }
        }
    }
}
