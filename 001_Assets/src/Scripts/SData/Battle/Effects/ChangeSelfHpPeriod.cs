/*
 * Changes the target army's hp on a fixed period after attach, either as damage or as healing
 * computed from one of its own properties, whenever a percent roll succeeds. Attach registers
 * OnTick with the battle ticker and records the start time, a tick counter and the skill; Detach
 * unregisters it and resets that state. OnTick compares the battle time it is given with the next
 * due time, advances the counter, rolls, then asks DamageCalcUtils for the amount and applies it
 * to the target with the releaser as the source.
 */
namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using Assets.Scripts.Public;
    using GameServer.Proto.Commom;

    /// <summary>
    /// 回合之间生命周期变化的状态
    /// </summary>
    public sealed class ChangeSelfHpPeriod : IEffect
    {
        /// <summary>
        /// 触发点
        /// </summary>
        public float _arg0;

        /// <summary>
        /// 发生瞬间血量损失比例
        /// </summary>
        public float _arg1;

        /// <summary>
        /// 生命周期影响一周产生的损失的属性
        /// </summary>
        public ArmyPropertyType _arg2;

        /// <summary>
        /// 经历周期
        /// </summary>
        private readonly int _period;

        /// <summary>
        /// 是否为伤害
        /// </summary>
        private readonly bool _mIsDamage;

        /// <summary>
        /// 开始的时间点
        /// </summary>
        private float _startTime;

        /// <summary>
        /// 函数被调用的次数
        /// </summary>
        private int _times;

        /// <summary>
        /// 技能
        /// </summary>
        private Skill _mSkill;

        /// <summary>
        /// <see cref="ChangeSelfHpPeriod"/>
        /// </summary>
        /// <param name="args">
        /// 类型:生命周期损失,发生瞬间血量损失比例,属性,经历周期,类型
        /// </param>
        public ChangeSelfHpPeriod(List<float> args)
        {
            // The chance is stored as a whole percent: 0.3 becomes 30, and the int cast drops any
            // fraction of a percent.
            _arg0 = (int)(args[0] * 100);
            _arg1 = args[1];
            _arg2 = (ArmyPropertyType)(int)args[2];
            // The period is truncated to whole units, so 2.5 becomes 2; args[4] equal to 1 selects
            // damage and any other value selects healing.
            _period = (int)args[3];
            _mIsDamage = ((int)args[4] == 1);
        }

        public static ChangeSelfHpPeriod CreateObject(List<float> args)
        {
            return new ChangeSelfHpPeriod(args);
        }

        /// <summary>
        /// 效果附着时
        /// </summary>
        /// <param name="releaser"></param>
        /// <param name="target"></param>
        /// <param name="skill"></param>
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // OnTick is registered as a delegate here; Detach removes the same delegate.
            Battle.Instance.AddTicker(OnTick);
            _startTime = Battle.DurationTimeOfCombat;
            // _times starts at 1, so the first change is due one full period after the start time,
            // not at attach.
            _times = 1;
            _mSkill = skill;
        }

        /// <summary>
        /// 效果脱离时
        /// </summary>
        /// <param name="target"></param>
        public override void Detach(Army target)
        {
            // Unregisters the OnTick delegate added in Attach before the state it reads is reset.
            Battle.Instance.RemoveTicker(OnTick);
            _startTime = 0;
            _times = 0;
            _mSkill = null;
            base.Detach(target);
        }

        /// <summary>
        /// 触发方法
        /// </summary>
        /// <param name="time"></param>
        private void OnTick(float time)
        {
            if ((TargetArmy != null) &&
                (!TargetArmy.IsDead()) &&
                (time >= _startTime + _times * _period))
            {
                // The counter advances before the roll, so a failed roll still uses up that
                // period.
                _times++;
                int r = Utils.Random(0, 100);
                // Proceeds only when the roll r is below _arg0: with _arg0 of 30, an r of 29
                // applies the change and an r of 30 skips it.
                if (_arg0 <= r) // 发生的概率
                {
                    return;
                }

                int damage = 0;
                if (_mIsDamage)
                {
                    // _arg2 names the property the amount is based on and _arg1 is the ratio; both
                    // go unchanged to the calculator.
                    damage = DamageCalcUtils.CalcContinualDamageWithSelfProperty(TargetArmy, _arg2, _arg1);
                }
                else
                {
                    damage = DamageCalcUtils.CalcZhiLiaoWithSelfProperty(TargetArmy, _arg2, _arg1);
                }

                SkillLog.LogError("--->ChangeSelfHpPeriod.OnTick.Time: " + time +
                                  ",index: " + _times +
                                  ",ArmyId: " + TargetArmy.Id +
                                  ",ArmyName: " + TargetArmy.Name +
                                  ",IsDamage: " + _mIsDamage +
                                  ",HpChange: " + damage);
                // The releaser and the skill stored at Attach are passed along with the amount.
                TargetArmy.ChangeHpAndShowHp(ReleaserArmy, _mSkill, false, damage);
            }
        }
    }
}
