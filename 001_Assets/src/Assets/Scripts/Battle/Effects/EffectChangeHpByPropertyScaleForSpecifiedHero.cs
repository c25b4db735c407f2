/*
 * For one skill cast by the releaser, at the skill's mid-point event, changes the hp of every
 * living army on the releaser's side, or on the enemy side when flagged, whose config GroupId
 * equals the configured group. The amount comes from a releaser property scaled by a value,
 * applied either as real damage or as healing. The handler unsubscribes itself at the end of its
 * run, so each Attach yields at most one such pass.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 统一参数格式
    /// 0: ArmyPropertyType
    /// 1: Value
    /// 2: GroupId
    /// 3: 是否敌方
    /// 4: 是否伤害
    /// 
    /// 针对指定英雄发动的技能，根据伤害属性和伤害系数对指定英雄的目标进行持续伤害和治疗，并且是对所有目标都加
    /// </summary>
    public sealed class ChangeHpByPropertyScaleForSpecifiedHero : IEffect
    {
        private readonly ArmyPropertyType _arg0;

        private readonly float _arg1;

        private readonly int _arg2;

        private readonly bool _mIsEnemy;
        private readonly bool _mIsDamage;
        public ChangeHpByPropertyScaleForSpecifiedHero(List<float> args)
        {
            _arg0 = (ArmyPropertyType)(int)args[0];
            _arg1 = args[1];
            _arg2 = (int)args[2];
            _mIsEnemy = (int) args[3] == 1;
            _mIsDamage = (int) args[4] == 1;
        }

        public static ChangeHpByPropertyScaleForSpecifiedHero CreateObject(List<float> args)
        {
            return new ChangeHpByPropertyScaleForSpecifiedHero(args);
        }

        private void OnEventPerformSkillMiddle(object sender, Army.SkillEventArgs args)
        {
            // Sides are chosen relative to the event's releaser, which is the army whose skill
            // raised the event.
            List<Army> listArmy = Battle.Instance.GetAllFriend(args.Releaser);
            if (_mIsEnemy)
            {
                listArmy = Battle.Instance.GetAllEnemy(args.Releaser);
            }

            foreach (Army army in listArmy)
            {
                // Dead armies are skipped, and only armies whose config GroupId matches args[2]
                // are affected.
                if (!army.IsDead() && army.Cfg.GroupId == _arg2)
                {
                    var hpChange = 0;
                    if (_mIsDamage)
                    {
                        hpChange = DamageCalcUtils.CalcRealDamageWithProperty(ReleaserArmy, army, _arg0, _arg1);
                    }
                    else
                    {
                        hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, army, _arg0, _arg1);
                    }
                    army.ChangeHpAndShowHp(ReleaserArmy,args.Skill, false, hpChange);

                    if (listArmy == null || listArmy.Count == 0)
                        break;
                }
            }
            // Removing the handler here, rather than in Detach, ends the effect after this single
            // pass.
            args.Releaser.EventPerformSkillMiddle -= OnEventPerformSkillMiddle;
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            releaser.EventPerformSkillMiddle += OnEventPerformSkillMiddle;
        }

        public override void Detach(Army target)
        {
            base.Detach(target);
        }
    }
}
