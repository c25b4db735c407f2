/*
 * Rolls the inherited chance whenever the attached army raises EventPerformNormalSkillBefore, then
 * heals or damages every army chosen by GetTargetsEx. Amounts come from ReleaserArmy with property
 * _arg3 and ratio _arg2. The change is applied with true as the third argument, like the crit
 * variant.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangeHpAtNormalAttack : MayChangeHpAtAction
    {

        public MayChangeHpAtNormalAttack(List<float> args) : base(args) { }

        public static MayChangeHpAtNormalAttack CreateObject(List<float> args)
        {
            return new MayChangeHpAtNormalAttack(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Same event as MayAddImmuneToTargetAtNormalAttack, so both effects react to the same
            // normal-skill moment.
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
        }
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
            base.Detach(target);
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // Passes only when the roll is below _arg0, e.g. _arg0 = 20 passes on 19.
            int randValue = Utils.Random(0, 100);
            if (_arg0 <= randValue)
            {
                return;
            }
            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // Cleared so targets of an earlier attack are not changed again.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var t in _targets)
            {
                int hpChange = 0;
                // Heal when _IsAdd, otherwise real damage.
                if (_IsAdd)
                {
                    hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, t, _arg3, _arg2);
                }
                else
                {
                    hpChange = DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy, t, _arg3, _arg2);
                }

                t.ChangeHpAndShowHp(ReleaserArmy, args.Skill, true, hpChange);
                // Breaks out once the shared list is found empty after a change.
                if (_targets == null || _targets.Count == 0)
                {
                    break;
                }
            }
        }
    }
}
