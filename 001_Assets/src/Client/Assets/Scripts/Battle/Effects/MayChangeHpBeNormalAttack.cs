/*
 * Gives an attached army a chance to deal damage or healing each time a normal attack is about to
 * hit it. Attach subscribes to the army's before-normal-attack-received event and Detach
 * unsubscribes. Each event rolls against the trigger chance, picks targets relative to a reference
 * army, and changes each target's HP by an amount computed from the releaser's properties. The
 * heal-or-damage choice comes from _IsAdd in the MayChangeHpAtAction base.
 */
using Assets.Scripts.Public;
using CampaignMode = Assets.Scripts.Battle;

namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    public sealed class MayChangeHpBeNormalAttack : MayChangeHpAtAction
    {
        public MayChangeHpBeNormalAttack(List<float> args):
            base(args)
        {        
        }

        public static MayChangeHpBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangeHpBeNormalAttack(args);
        }

        public override void Attach(Assets.Scripts.Battle.BattleLogic.Army releaser, Assets.Scripts.Battle.BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventBePerformNormalSkillBefore += OnEventBePerformSkillBefore;//被普攻攻击
        }

        public override void Detach(Assets.Scripts.Battle.BattleLogic.Army target)
        {
            // Unsubscribes from the same TargetArmy event before base.Detach runs, mirroring the
            // order used in Attach.
            TargetArmy.EventBePerformNormalSkillBefore -= OnEventBePerformSkillBefore;
            base.Detach(target);
        }

        public void OnEventBePerformSkillBefore(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args)
        {
            // Trigger check: a roll below _arg0 continues. For example, _arg0 = 50 lets about half
            // of the incoming normal attacks through.
            int rand = Utils.Random(0, 100);
            if (_arg0 <= rand)
            {
                return;
            }

            // 设置有效目标
            SetReferenceArmy(sender, args, _mReferenceArmyType);

            // The shared _targets list is emptied first, so armies chosen for an earlier attack
            // are not hit again.
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType, _mSize);
            
            foreach (var target in _targets)
            {
                int baseValue = 0;
                if(_IsAdd)
                {
                    // _IsAdd selects healing through CalcZhiLiaoWithProperty; otherwise real
                    // damage is computed. Both helpers take _arg3 and _arg2 in the same order.
                    baseValue = CampaignMode.DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, target, _arg3, _arg2);
                }
                else
                {
                    baseValue = CampaignMode.DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy, target, _arg3, _arg2);
                }
                target.ChangeHpAndShowHp(ReleaserArmy, args.Skill, true, baseValue);//应该是发生伤害或治疗以后触发生命值变化

                if(_targets==null || _targets.Count==0)
                {
                    break;
                }
            }
        }
    }
}
