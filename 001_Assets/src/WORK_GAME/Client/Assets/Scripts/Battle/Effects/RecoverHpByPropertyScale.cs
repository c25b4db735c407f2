/*
 * Heals the target of the releaser's next skill once, by an amount computed from a chosen releaser
 * property and a scale. Attach hooks the releaser's mid-skill event, and the handler unhooks
 * itself after its first run, whether or not it heals.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using System.Collections.Generic;
using Skill = Assets.Scripts.Battle.Skill;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 治疗：最终值 = 我的物攻（或魔攻）* 物治疗系数（或魔治疗系数）* (1+治疗效果加成 + 技能治疗效果加成），
    /// 如果受治疗目标（友方）身上存在“重伤”状态，则“技能治疗效果加成”乘以0。向受治疗目标发送属性变化包：hp，  自己新的hp。
    /// </summary>
    public sealed class RecoverHpByPropertyScale : IEffect
    {
        private readonly ArmyPropertyType _arg0;
        private readonly float _arg1;

        public RecoverHpByPropertyScale(List<float> args)
        {
            _arg0 = (ArmyPropertyType)(int)args[0];
            _arg1 = args[1];
        }
        public static RecoverHpByPropertyScale CreateObject(List<float> args)
        {
            return new RecoverHpByPropertyScale(args);
        }

        void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {

            var hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(args.Releaser, args.Target, _arg0, _arg1);
            // A dead target gets no heal, but the handler still unsubscribes, so the effect is
            // spent either way.
            if (args.Target.IsDead())
            {
                args.Releaser.EventPerformSkillMiddle -= new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
                return;
            }
            args.Target.ChangeHpAndShowHp(ReleaserArmy, args.Skill,false, hpChange);
            args.Releaser.EventPerformSkillMiddle -= new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        }
        
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.EventPerformSkillMiddle += new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        }
        public override void Detach(Army target)
        {
        // Unsubscribing again after the handler has already removed itself is harmless, since
        // removing a delegate that is not in the invocation list leaves the event unchanged.
        ReleaserArmy.EventPerformSkillMiddle -= new Army.PerformSkillDelegate(OnEventPerformSkillMiddle);
        base.Detach(target);
        }
    }

}
