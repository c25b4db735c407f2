/*
 * Skill effects that are built from flat float argument lists and that change army properties or
 * hit points in battle. Each constructor reads its settings from fixed positions in the list and
 * casts the enum ones through int, and most types expose a static CreateObject factory for
 * building them. Attach applies the effect to the target army after the base IEffect.Attach runs,
 * and Detach undoes what the type tracked before or after base.Detach. The periodic heal/damage
 * effect registers a callback with the battle ticker so it can act between Attach and Detach. Some
 * effects keep a running total so that repeated Attach calls add up to a cap.
 */
using Assets.Scripts.Public;
using GameServer.Proto.Commom;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 间隔增加目标血量X%{数值/百分比}|百分点 并按照本身某属性固定比例计算时长Y秒 
    /// 时长Y秒 间隔T秒{美术表现}(0)|1 目标{参考兵种}类型|范围类型(0)|1 范围类型的参数 目标匹配兵种 目标数量 参考兵种 |{攻击}
    /// </summary>
    public sealed class ChangeHpPeriodByPropertyAddtion : MayChangeHpAtAction
    {
        /// <summary>
        /// Combat-clock value captured at Attach, used as tick zero for the period schedule.
        /// </summary>
        private float _startTime;
        /// <summary>
        /// Count of the next tick to wait for. Attach sets it to 1 so the first tick falls one full
        /// period after Attach.
        /// </summary>
        private int _times;
        /// <summary>
        /// Seconds between ticks, truncated to int from args[11]. For example, a configured 2.5
        /// becomes 2.
        /// </summary>
        private readonly int _period;//间隔
        /// <summary>
        /// Amount by which Attach actually moved the _arg3 property on the target, as an int
        /// difference of the before and after values. Every tick's heal or damage is computed from
        /// this amount, not from _arg2 directly.
        /// </summary>
        private int _mPropertyValueDelta;

        /// <summary>
        /// Scaling factor from args[12], passed unchanged to the damage and heal calculators.
        /// </summary>
        private readonly float _mPercent;

        /// <summary>
        /// Skill that attached this effect, handed to ChangeHpAndShowHp on each tick and cleared on
        /// Detach.
        /// </summary>
        private Skill _mSkill;

        /// <summary>
        /// The base constructor consumes the leading arguments. This class reads only positions 11
        /// and 12, so the list must hold at least 13 entries.
        /// </summary>
        public ChangeHpPeriodByPropertyAddtion(List<float> args)
            : base(args)
        {
            _period = (int)args[11];
            _mPercent = args[12];
        }

        public static new ChangeHpPeriodByPropertyAddtion CreateObject(List<float> args)
        {
            return new ChangeHpPeriodByPropertyAddtion(args);
        }

        /// <summary>
        /// Applies the property change once, then lets OnTick apply heal or damage every _period
        /// seconds until Detach.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);

            // The ticker is registered before the state below is set. OnTick itself waits for
            // _startTime plus one period before acting.
            Singleton<Battle>.Instance.AddTicker(OnTick);
            this._startTime = Battle.DurationTimeOfCombat;
            this._times = 1;
            this._mSkill = skill;
            // The value is read before and after ChangeProperty so the delta reflects what the
            // army really received. Example: 100 before and 130 after gives 30, whether _arg2 was
            // a flat or a percentage amount.
            int beginPropertyValue = (int)target.getValue(this._arg3);
            target.ChangeProperty(this._arg3, this._arg2);
            int endPropertyValue = (int)target.getValue(this._arg3);
            _mPropertyValueDelta = endPropertyValue - beginPropertyValue;
        }

        /// <summary>
        /// Reverses Attach: it removes the property change, stops the ticker and clears per-attach
        /// state so the instance can be attached again.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            // This subtracts the configured _arg2, not the measured _mPropertyValueDelta.
            target.ChangeProperty(this._arg3, -this._arg2);
            Singleton<Battle>.Instance.RemoveTicker(OnTick);
            this._startTime = 0f;
            this._times = 0;
            // The heal/damage selector is reset to damage. The base type decides when it becomes
            // true.
            this._IsAdd = false;
            this._mSkill = null;
            this._mPropertyValueDelta = 0;
            // The base detach runs last, so TargetArmy and the other base state are still
            // available to the lines above.
            base.Detach(target);
        }

        /// <summary>
        /// Ticker callback. It acts once per elapsed period. With _startTime 10 and _period 2, it
        /// acts at the first tick with time &gt;= 12, then &gt;= 14, then &gt;= 16, and so on.
        /// </summary>
        private void OnTick(float time)
        {
            // It does nothing while the base has no target army. Because _times only advances
            // here, a late tick catches up just one slot per call.
            if (this.TargetArmy != null && time >= (this._startTime + this._times * this._period))
            {
                SkillLog.LogError("--->ChangeHpPeriodByPropertyAddtion.times: " + _times + ",time: " + time);
                // The slot is used up before the chance roll, so a failed roll skips this period
                // instead of retrying on the next tick.
                _times++;
                int round = Utils.Random(0, 100);
                // _arg0 is the trigger chance: the tick proceeds only when the rolled value is
                // below _arg0. If _arg0 is 0 or less, the tick never proceeds.
                if (this._arg0 <= round)
                {
                    return;
                }
                // The reference army and target list are rebuilt on every tick, so the armies hit
                // can differ from one period to the next.
                SetReferenceArmy(this.ReleaserArmy, new BattleLogic.Army.SkillEventArgs(this.ReleaserArmy, this.TargetArmy, this.CurrentSkill), this._mReferenceArmyType);
                _targets.Clear();
                GetTargetsEx(ReferenceArmy, new BattleLogic.Army.SkillEventArgs(this.ReleaserArmy, this.TargetArmy, this.CurrentSkill),
                    this._arg1, ref _targets, this._mRangeContext, this._mTargetArmyType, this._mSize);
                foreach (var tmpTargetArmy in _targets)
                {
                    int damageMusicea = 0;
                    // When _IsAdd is true, the value goes through the healing calculation;
                    // otherwise it goes through continual damage. Both receive the same delta and
                    // percent.
                    if (_IsAdd)
                    {
                        damageMusicea = DamageCalcUtils.CalcZhiLiaoWithValue(ReleaserArmy, tmpTargetArmy, this._mPropertyValueDelta, this._mPercent);
                    }
                    else
                    {
                        damageMusicea = DamageCalcUtils.CalcContinualDamageWithValue(ReleaserArmy, tmpTargetArmy, this._mPropertyValueDelta, this._mPercent);
                    }

                    // The computed amount is applied by the target itself, with the releaser and
                    // skill recorded as its source.
                    tmpTargetArmy.ChangeHpAndShowHp(ReleaserArmy, _mSkill, false, damageMusicea);
                    // The loop stops once _targets is null or empty at the end of an iteration.
                    if (_targets == null || _targets.Count == 0)
                    {
                        break;
                    }
               }
            }
        }
    }

    /// <summary>
    /// 改变属性
    /// 无条件施放时间{美术表现}(1:无论成功与否立刻判定 2:只有在target成功的时候才触发) 属性类型 固定数值|百分比 {备注},
    /// </summary>
    public class ChangeProperty : IEffect
    {
        /// <summary>
        /// Property to change, decoded from args[0] as an int enum value.
        /// </summary>
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        /// <summary>
        /// Change amount from args[1]. Process adds it and RollBack adds its negation.
        /// </summary>
        private readonly float _arg1;

        public ChangeProperty(List<float> args)
        {
            this._arg0 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[0];
            this._arg1 = args[1];
        }

        public static ChangeProperty CreateObject(List<float> args)
        {
            return new ChangeProperty(args);
        }

        /// <summary>
        /// Logs the releaser's and target's current property values, runs the base attach, then
        /// applies Process to the target once.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangeProperty.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);

            // Process is virtual, so subclasses that override it change what Attach applies.
            this.Process(target);

            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);

        }

        /// <summary>
        /// RollBack runs before base.Detach, while the base state is still in place.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            this.RollBack(target);
            base.Detach(target);
            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",DetachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// 设定属性
        /// </summary>
        /// <param name="excuteArmy"></param>
        public virtual void Process(BattleLogic.Army excuteArmy)
        {
            excuteArmy.ChangeProperty(this._arg0, this._arg1);
        }

        /// <summary>
        /// 回滚属性
        /// </summary>
        /// <param name="excuteArmy"></param>
        public virtual void RollBack(BattleLogic.Army excuteArmy)
        {
            // This is the exact inverse of Process: the same property with the negated amount.
            // Attach/Detach pairs therefore cancel only when each Process is matched by one
            // RollBack.
            excuteArmy.ChangeProperty(this._arg0, -this._arg1);
        }
    }

    /// <summary>
    /// A property change that is also applied again each time the target is about to perform a
    /// normal skill. It stays subscribed to that event between Attach and Detach.
    /// </summary>
    public class ChangePropertyAtAction : ChangeProperty
    {
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        private readonly float _arg1;
        /// <summary>
        /// Trigger from args[2]. Only EventPerformNormalSkillBefore is handled; any other value
        /// attaches just the base change.
        /// </summary>
        private readonly IEffect.SkillActionType _arg2;
        /// <summary>
        /// Flag from args[3], true only when the value is exactly 1. It makes Detach apply Process
        /// one more time.
        /// </summary>
        private readonly bool _arg3;

        /// <summary>
        /// The base constructor already reads args[0] and args[1] into its own fields, and Process
        /// and RollBack use those.
        /// </summary>
        public ChangePropertyAtAction(List<float> args)
            : base(args)
        {
            this._arg2 = (SkillActionType)(int)args[2];
            this._arg3 = ((int)args[3]) == 1;
        }

        public static new ChangePropertyAtAction CreateObject(List<float> args)
        {
            return new ChangePropertyAtAction(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyAtAction.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            // The base attach applies Process to the target once before the event hook is added.
            base.Attach(releaser, target, skill);
            var actionType = this._arg2;
            switch (actionType)
            {
                case SkillActionType.EventPerformNormalSkillBefore:
                    {
                        // The handler is a method group, so the matching -= in Detach removes an
                        // equal delegate.
                        this.TargetArmy.EventPerformNormalSkillBefore += new BattleLogic.Army.PerformSkillDelegate(OnEventPerformNormalSkillBefore);
                        break;
                    }
            }

            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Order of steps: unsubscribe first so no further event applications occur, optionally
        /// apply once more, then base.Detach rolls back a single application.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            this.TargetArmy.EventPerformNormalSkillBefore -= new BattleLogic.Army.PerformSkillDelegate(OnEventPerformNormalSkillBefore);
            if (this._arg3)
            {
                // This extra Process is not matched by a RollBack here, so with _arg3 set, the
                // base's one rollback leaves one application in effect.
                this.Process(target);
            }
            base.Detach(target);
            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",DetachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Each call applies the base change to the event's target. Nothing in this class rolls
        /// these applications back individually.
        /// </summary>
        public void OnEventPerformNormalSkillBefore(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            this.Process(args.Target);
        }
    }

    /// <summary>
    /// 在某项属性比较的条件上改变目标的属性
    /// 生命值百分比 boos的攻击力还是自己的攻击力 改变的属性类型 属性值(具体数值、百分比) 比较条件(大于|小于) 1villian,2boss,3generals,4Boss血量,5自己,6目标,7自己,8目标 改变的属性类型 1villian,2boss,3generals,4Boss血量,5自己,6目标,7自己,8目标 改变的属性类型
    /// </summary>
    public class ChangePropertyAtHpCondition : IEffect
    {
        /// <summary>
        /// Five settings read from args[0..4]. In the shown code they are only stored, and Attach,
        /// Detach and the two handlers do not read them.
        /// </summary>
        protected float _arg0;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg1;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg2;

        protected IEffect.Condition _arg3;

        protected float _arg4;

        public ChangePropertyAtHpCondition(List<float> args)
        {
            this._arg0 = args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[2];
            this._arg3 = (IEffect.Condition)(int)args[3];
            this._arg4 = args[4];
        }

        /// <summary>
        /// Adds nothing beyond the base attach. No property is changed and no event is subscribed
        /// here.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }

        /// <summary>
        /// Handler shape matching the army skill events. It only logs and leaves properties
        /// unchanged.
        /// </summary>
        public virtual void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtHpCondition.Execution do not implement");
        }

        /// <summary>
        /// Like Execution, this only logs.
        /// </summary>
        public virtual void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtHpCondition.Rollback do not implement");
        }
    }

    /// <summary>
    /// 在某项属性比较的条件上改变目标的属性
    /// 改变的属性值(具体数值、百分比) 谁的攻击力 改变的属性类型 血量 比较条件(大于|小于) 改变的属性类型 0自己 1目标 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型
    /// </summary>
    public class ChangePropertyAtPropertyCondition : IEffect
    {
        /// <summary>
        /// Seven settings read from args[0..6]. The shown methods store them but do not use them.
        /// </summary>
        protected float _arg0;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg1;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg2;

        protected float _arg3;

        protected IEffect.Condition _arg4;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg5;

        protected float _arg6;

        public ChangePropertyAtPropertyCondition(List<float> args)
        {
            this._arg0 = args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[2];
            this._arg3 = args[3];
            this._arg4 = (IEffect.Condition)(int)args[4];
            this._arg5 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[5];
            this._arg6 = args[6];
        }

        /// <summary>
        /// Attach and Detach only forward to the base. Execution and Rollback below only log.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }

        /// <summary>
        /// Event-handler signature, with a log call as its only action.
        /// </summary>
        public virtual void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtPropertyCondition.Execution do not implement");
        }

        public virtual void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtPropertyCondition.Rollback do not implement");
        }
    }

    /// <summary>
    /// 在某项属性比较的条件上改变目标的属性
    /// 改变的属性值(具体数值、百分比) 改变的属性类型 免疫对象 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型
    /// </summary>
    public class ChangePropertyAtTargetStatus : IEffect
    {
        /// <summary>
        /// Amount, property and immunity kind from args[0..2]. Only the constructor touches them.
        /// </summary>
        protected float _arg0;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg1;

        protected ImmuneType _arg2;

        public ChangePropertyAtTargetStatus(List<float> args)
        {
            this._arg0 = args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = (ImmuneType)(int)args[2];
        }

        /// <summary>
        /// Forwards to the base only, so attaching this effect leaves the target's properties
        /// unchanged.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }

        /// <summary>
        /// Logs only, and changes no property.
        /// </summary>
        public virtual void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtTargetStatus.Execution do not implement");
        }

        public virtual void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyAtTargetStatus.Rollback do not implement");
        }
    }

    /// <summary>
    /// 改变属性
    /// 施放时间 属性类型 固定数值|百分比
    /// </summary>
    public class ChangePropertyFixed : IEffect
    {
        /// <summary>
        /// Property from args[0] and amount from args[1], applied directly without the virtual
        /// Process/RollBack hooks.
        /// </summary>
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        private readonly float _arg1;

        public ChangePropertyFixed(List<float> args)
        {
            this._arg0 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[0];
            this._arg1 = args[1];
        }

        public static ChangePropertyFixed CreateObject(List<float> args)
        {
            return new ChangePropertyFixed(args);
        }

        /// <summary>
        /// Logs the current values, runs the base attach, then adds _arg1 to the target's property
        /// once.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyFixed.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);

            target.ChangeProperty(this._arg0, this._arg1);

            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Subtracts the same _arg1 from the same target before base.Detach, undoing one Attach.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            target.ChangeProperty(this._arg0, -this._arg1);
            base.Detach(target);
        }
    }

    /// <summary>
    /// 改变属性
    /// 在某项属性改变后改变自身某项属性 改变的属性类型 属性值(具体数值、百分比) 比较条件(大于|小于) 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型
    /// </summary>
    public class ChangePropertyFixedAtHpCondition : IEffect
    {
        /// <summary>
        /// Five settings from args[0..4], stored but not read by the shown methods.
        /// </summary>
        protected float _arg0;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg1;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg2;

        protected IEffect.Condition _arg3;

        protected float _arg4;

        public ChangePropertyFixedAtHpCondition(List<float> args)
        {
            this._arg0 = args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[2];
            this._arg3 = (IEffect.Condition)(int)args[3];
            this._arg4 = args[4];
        }

        /// <summary>
        /// Pure pass-through to the base. Execution and Rollback below only log.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }

        /// <summary>
        /// Log-only handler.
        /// </summary>
        public virtual void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyFixedAtHpCondition.Execution do not implement");
        }

        public virtual void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyFixedAtHpCondition.Rollback do not implement");
        }
    }

    /// <summary>
    /// 改变属性
    /// 改变的属性值(具体数值、百分比) 改变的属性类型 免疫对象 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型 1villian,2boss,3generals,4Boss血量,5自己,6目标 改变的属性类型
    /// </summary>
    public class ChangePropertyFixedAtTargetStatus : IEffect
    {
        /// <summary>
        /// Amount, property and immunity kind from args[0..2], stored only.
        /// </summary>
        protected float _arg0;

        protected GameServer.Proto.Commom.ArmyPropertyType _arg1;

        protected ImmuneType _arg2;

        public ChangePropertyFixedAtTargetStatus(List<float> args)
        {
            this._arg0 = args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = (ImmuneType)(int)args[2];
        }

        /// <summary>
        /// Forwards to the base and applies no change.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
        }

        public override void Detach(BattleLogic.Army target)
        {
            base.Detach(target);
        }

        /// <summary>
        /// Log-only handler, matching the skill-event delegate shape.
        /// </summary>
        public virtual void Execution(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyFixedAtTargetStatus.Execution do not implement");
        }

        public virtual void Rollback(object sender, BattleLogic.Army.SkillEventArgs args)
        {
            SkillLog.LogError("ChangePropertyFixedAtTargetStatus.Rollback do not implement");
        }
    }


    /// <summary>
    /// 改变属性 , 效果维持至死亡
    /// 可以指定属性最大改变量
    /// </summary>
    public class ChangePropertyFixedLastToDie : IEffect
    {
        /// <summary>
        /// Property from args[0], per-attach step from args[1] and cap from args[2].
        /// </summary>
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        private readonly float _arg1;
        private readonly float _arg2;

        /// <summary>
        /// Running total of steps applied across every Attach on this instance. It starts at 0 and
        /// Detach never lowers it.
        /// </summary>
        private float _mCurrentValue;

        public ChangePropertyFixedLastToDie(List<float> args)
        {
            this._arg0 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[0];
            this._arg1 = args[1];
            this._arg2 = args[2];
            _mCurrentValue = 0f;
        }

        /// <summary>
        /// 创建类实例
        /// </summary>
        public static ChangePropertyFixedLastToDie CreateObject(List<float> args)
        {
            return new ChangePropertyFixedLastToDie(args);
        }

        /// <summary>
        /// Attach
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyFixedLastToDie.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);

            // Cap check in the step's direction. At a total of 0, neither check fires, so the
            // first Attach always applies. Example: step 5 and cap 12 give totals 5, 10 and 15 (10
            // is still under 12), then later attaches stop.
            if (_mCurrentValue > 0 && _mCurrentValue >= _arg2)
            {
                return;
            }
            // Mirror check for negative steps. Step -5 and cap -12 give -5, -10 and -15, then
            // stop.
            if (_mCurrentValue < 0 && _mCurrentValue <= _arg2)
            {
                return;
            }
            _mCurrentValue += _arg1;

            target.ChangeProperty(this._arg0, this._arg1);

            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Detach
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            // The property is not reverted here, so the accumulated change stays on the target
            // after Detach.
            base.Detach(target);
            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",DetachTime: " + UnityEngine.Time.time);
        }

    }

    /// <summary>
    /// 改变属性 , 可累加至最大改变量 , 移除时回滚累加值
    /// </summary>
    public class ChangePropertyFixedWithAddition : IEffect
    {
        /// <summary>
        /// Property from args[0], per-attach step from args[1] and cap from args[2].
        /// </summary>
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        private readonly float _arg1;
        private readonly float _arg2;

        /// <summary>
        /// Sum of every step applied so far. Detach subtracts this whole sum, not a single step.
        /// </summary>
        private float _mCurrentValue;

        public ChangePropertyFixedWithAddition(List<float> args)
        {
            this._arg0 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[0];
            this._arg1 = args[1];
            this._arg2 = args[2];
            _mCurrentValue = 0f;
        }

        /// <summary>
        /// 创建类实例
        /// </summary>
        public static ChangePropertyFixedWithAddition CreateObject(List<float> args)
        {
            return new ChangePropertyFixedWithAddition(args);
        }

        /// <summary>
        /// Attach
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyFixedWithAddition.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);

            // Same cap rule as the last-to-die variant: a positive total at or above the cap
            // blocks further steps, and the first Attach at 0 always passes. A step can push the
            // total past the cap; for example, step 4 and cap 10 stop at 12.
            if (_mCurrentValue > 0 && _mCurrentValue >= _arg2)
            {
                return;
            }
            if (_mCurrentValue < 0 && _mCurrentValue <= _arg2)
            {
                return;
            }
            _mCurrentValue += _arg1;

            // The step is added to the running total before it is applied, so the total matches
            // what Detach will remove.
            target.ChangeProperty(this._arg0, this._arg1);

            SkillLog.LogError("ChangePropertyFixedWithAddition.PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Detach
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            // A single call removes every stacked step. Example: three steps of 4 applied, then
            // Detach subtracts 12.
            target.ChangeProperty(this._arg0, -_mCurrentValue);
            base.Detach(target);
            SkillLog.LogError("ChangePropertyFixedWithAddition.PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",DetachTime: " + UnityEngine.Time.time);
        }

    }


    /// <summary>
    /// 改变属性
    /// 施放时间 属性类型 固定数值|百分比
    /// </summary>
    public class ChangePropertyFixedWithSelect : IEffect
    {
        /// <summary>
        /// The first nine arguments are target type, property, amount, range type, two range
        /// parameters, target army type, target count and reference army type, in that order.
        /// </summary>
        private readonly IEffect.EffectTargetType _arg0;
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg1;
        private readonly float _arg2;

        /// <summary>
        /// The range settings are kept as fields and also copied into _mRangeContext, which is what
        /// target selection receives.
        /// </summary>
        private readonly cfg.SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        private readonly cfg.SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;

        /// <summary>
        /// 点|圆的参考系
        /// </summary>
        private readonly IEffect.ReferenceArmyType _mReferenceArmyType;

        /// <summary>
        /// 范围上下文
        /// </summary>
        private cfg.SkillRangeContext _mRangeContext;

        /// <summary>
        /// 目标兵
        /// </summary>
        private List<BattleLogic.Army> _mTargetArmies;

        /// <summary>
        /// _mRangeContext and _mTargetArmies are created once here and reused on every Attach.
        /// </summary>
        public ChangePropertyFixedWithSelect(List<float> args)
        {
            this._arg0 = (EffectTargetType)(int)args[0];
            this._arg1 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[1];
            this._arg2 = args[2];

            this._mRangeType = (cfg.SkillRangeType)(int)args[3];
            this._mRangeArg1 = args[4];
            this._mRangeArg2 = args[5];
            this._mTargetArmyType = (cfg.SkillTargetArmyType)(int)args[6];
            this._mSize = (int)args[7];
            this._mReferenceArmyType = (IEffect.ReferenceArmyType)(int)args[8];

            // A fixed range context is built from args[3..5] so that GetTargetsEx can be called
            // without rebuilding it each time.
            this._mRangeContext = new cfg.SkillRangeContext();
            this._mRangeContext.RangeType = this._mRangeType;
            this._mRangeContext.Arg1 = this._mRangeArg1;
            this._mRangeContext.Arg2 = this._mRangeArg2;

            this._mTargetArmies = new List<BattleLogic.Army>();
        }

        public static ChangePropertyFixedWithSelect CreateObject(List<float> args)
        {
            return new ChangePropertyFixedWithSelect(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyFixedWithSelect.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg1 + " ,PropertyValue: " + releaser.getValue(_arg1)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg1 + " ,PropertyValue: " + target.getValue(_arg1)
                + " ,percent: " + _arg2);
            base.Attach(releaser, target, skill);

            // --- 获取目标
            SetReferenceArmy(ReleaserArmy, new BattleLogic.Army.SkillEventArgs(this.ReleaserArmy, this.TargetArmy, this.CurrentSkill), this._mReferenceArmyType);
            // The list is cleared before selection, so it only ever holds the armies chosen by the
            // most recent Attach.
            this._mTargetArmies.Clear();
            // Targets are chosen around the reference army set just above, limited by army type
            // and by _mSize.
            GetTargetsEx(ReferenceArmy, new BattleLogic.Army.SkillEventArgs(this.ReleaserArmy, this.TargetArmy, this.CurrentSkill),
                this._arg0, ref this._mTargetArmies, this._mRangeContext, this._mTargetArmyType, this._mSize);

            //--- 改变属性
            foreach (var tmpTargetArmy in this._mTargetArmies)
            {
                // Each selected army, not just the attach target, receives the same flat change.
                tmpTargetArmy.ChangeProperty(this._arg1, this._arg2);

                SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg1) + ",AttachTime: " + UnityEngine.Time.time);
            }


        }

        /// <summary>
        /// Rolls back the change on the armies remembered from Attach. It does not select targets
        /// again.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            foreach (var tmpTargetArmy in this._mTargetArmies)
            {

                // Dead armies are skipped, so their change is not subtracted. Only living selected
                // armies are restored.
                if (tmpTargetArmy.IsDead())
                {
                    continue;
                }
                tmpTargetArmy.ChangeProperty(this._arg1, -this._arg2);
                SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg1) + ",DetachTime: " + UnityEngine.Time.time);
            }

            base.Detach(target);
        }
    }


    /// <summary>
    /// 血量上限增加
    /// 增加(具体数值)' hp_max
    /// </summary>
    public sealed class ChangePropertyHpMax : IEffect
    {
        /// <summary>
        /// Amount from args[0], added to the HpMax property.
        /// </summary>
        private readonly float _arg0;

        public ChangePropertyHpMax(List<float> args)
        {
            this._arg0 = args[0];
        }

        public static new ChangePropertyHpMax CreateObject(List<float> args)
        {
            return new ChangePropertyHpMax(args);
        }

        /// <summary>
        /// After the HpMax property changes, RefreshHpMax is called on the target so it can pick up
        /// the new maximum.
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            target.ChangeProperty(GameServer.Proto.Commom.ArmyPropertyType.HpMax, this._arg0);
            target.RefreshHpMax();
        }

        /// <summary>
        /// Subtracts the same amount from the HpMax property, then runs the base detach.
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            target.ChangeProperty(GameServer.Proto.Commom.ArmyPropertyType.HpMax, -this._arg0);
            base.Detach(target);
        }
    }

    /// <summary>
    /// 改变属性
    /// 施放时间 属性类型 固定数值|百分比
    /// </summary>
    public class ChangePropertyLastToDie : IEffect
    {
        /// <summary>
        /// Property from args[0], per-attach step from args[1] and cap from args[2].
        /// </summary>
        private readonly GameServer.Proto.Commom.ArmyPropertyType _arg0;
        private readonly float _arg1;
        private readonly float _arg2;

        /// <summary>
        /// Total applied so far by this instance. It is kept across Attach calls and never reduced.
        /// </summary>
        private float _mCurrentValue;

        public ChangePropertyLastToDie(List<float> args)
        {
            this._arg0 = (GameServer.Proto.Commom.ArmyPropertyType)(int)args[0];
            this._arg1 = args[1];
            this._arg2 = args[2];

            _mCurrentValue = 0f;
        }

        /// <summary>
        /// 创建类实例
        /// </summary>
        public static new ChangePropertyLastToDie CreateObject(List<float> args)
        {
            return new ChangePropertyLastToDie(args);
        }

        /// <summary>
        /// Attach
        /// </summary>
        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            SkillLog.LogError("--->ChangePropertyLastToDie.attach. , releaserId: " + releaser.Id + " ,Name: " + releaser.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + releaser.getValue(_arg0)
                + " ,targetId: " + target.Id + " ,Name: " + target.Cfg.Name + " ,Property: " + _arg0 + " ,PropertyValue: " + target.getValue(_arg0)
                + " ,percent: " + _arg1);
            base.Attach(releaser, target, skill);

            // Stops further steps once a positive total reaches the cap. At 0, both checks are
            // false, so the first Attach applies. Example: step 10 and cap 25 give 10, 20 and 30,
            // then stop.
            if (_mCurrentValue > 0 && _mCurrentValue >= _arg2)
            {
                return;
            }
            // Negative counterpart: step -10 and cap -25 give -10, -20 and -30, then stop.
            if (_mCurrentValue < 0 && _mCurrentValue <= _arg2)
            {
                return;
            }
            _mCurrentValue += _arg1;

            target.ChangeProperty(this._arg0, this._arg1);

            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",AttachTime: " + UnityEngine.Time.time);
        }

        /// <summary>
        /// Detach
        /// </summary>
        public override void Detach(BattleLogic.Army target)
        {
            // The change is left on the target after Detach. Only the base detach runs, followed
            // by a log line.
            base.Detach(target);
            SkillLog.LogError("PropertyType: " + this._arg0 + ", Value: " + target.getValue(_arg0) + ",DetachTime: " + UnityEngine.Time.time);
        }

    }

}
