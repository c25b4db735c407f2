/*
 * Applies periodic damage or healing for as long as the effect stays attached, driven by a battle
 * ticker rather than by army events. Attach records the combat time, sets the tick counter to 1
 * and creates the target list. Each tick checks whether the next period boundary has passed, rolls
 * the chance, rebuilds the target list around the reference army and changes each target's hp
 * based on a releaser property. Detach removes the ticker and clears all state set up by Attach.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.Effects
{
  /// <summary>
  /// 持续伤害/治疗
  ///
  /// 统一参数格式
  /// 0: Rnd
  /// 1: EffectTargetType
  /// 2: Value
  /// 3: ArmyPropertyType
  /// 4: 间隔时间.
  /// 5: SkillRangeType
  /// 6: SkillRangeTarget1
  /// 7: SkillRangeTarget2
  /// 8: SkillTargetArmyType
  /// 9: 是否伤害
  /// 10: 目标数量
  /// 11: ReferenceArmyType
  /// 
  /// </summary>
  public sealed class ChangeHpPeriod: IEffect
  {
    private readonly int _period;

    public float _arg0;
    public EffectTargetType _arg1;
    public float _arg2;
    public ArmyPropertyType _arg3;

    private readonly SkillRangeType _mRangeType;
    private readonly float _mRangeArg1;
    private readonly float _mRangeArg2;

    private readonly SkillTargetArmyType _mTargetArmyType;

    private readonly bool _mIsDamage;
    private float _startTime;
    private int _times;
    private Skill _mSkill;
    private readonly int _mSize;
    private readonly ReferenceArmyType _mReferenceArmyType;

    public List<Army> _targets;

    private SkillRangeContext _mRangeContext;

    public ChangeHpPeriod(List<float> args)
    {
      // The chance is scaled to a percentage, so 0.25 becomes 25, and is stored in a float field.
      _arg0 = (int)(args[0] * 100);
      _arg1 = (EffectTargetType) (int) args[1];
      _arg2 = args[2];
      _arg3 = (ArmyPropertyType)(int)args[3];
      // The period is truncated to a whole number, so 1.5 becomes 1.
      _period = (int) args[4];

      _mRangeType = (SkillRangeType)(int)args[5];
      _mRangeArg1 = args[6];
      _mRangeArg2 = args[7];
      _mTargetArmyType = (SkillTargetArmyType) (int) args[8];
      _mIsDamage = (int) args[9] == 1;
      _mSize = (int) args[10];
      _mReferenceArmyType = (ReferenceArmyType) (int) args[11];
      _mRangeContext = new cfg.SkillRangeContext();
      _mRangeContext.RangeType = _mRangeType;
      _mRangeContext.Arg1 = _mRangeArg1;
      _mRangeContext.Arg2 = _mRangeArg2;
    }

    public static ChangeHpPeriod CreateObject(List<float> args)
    {
      return new ChangeHpPeriod(args);
    }

    public override void Attach(Army releaser, Army target, Skill skill)
    {
      base.Attach(releaser, target, skill);
      Battle.Instance.AddTicker(OnTick);
      _startTime = Battle.DurationTimeOfCombat;
      // _times starts at 1, so the first change fires one period after attach rather than
      // immediately.
      _times = 1;
      _mSkill = skill;

      _targets = new List<Army>();
    }

    public override void Detach(Army target)
    {
      Battle.Instance.RemoveTicker(OnTick);
      _startTime = 0;
      _times = 0;
      _mSkill = null;
      _targets.Clear();
      _targets = null;
      base.Detach(target);
    }

    private void OnTick(float time)
    {
      if (TargetArmy != null)
      {
        // Example: with start 10 and period 2, changes fire once time reaches 12, 14 and 16 as
        // _times goes 1, 2, 3; only one period is handled per tick, so a long gap is caught up
        // over several ticks.
        if (time >= _startTime + _times * _period)
        {
          // The counter advances before the chance roll, so a failed roll still uses up that
          // period.
          ++_times;
          int rnd = Assets.Scripts.Public.Utils.Random(0, 100);
          if (_arg0 <= rnd)
          {
            return;
          }
          // Ticks carry no event data, so SkillEventArgs are built from the stored releaser,
          // target and current skill for the reference-army and target lookups.
          SetReferenceArmy(ReleaserArmy, new Army.SkillEventArgs(ReleaserArmy, TargetArmy, CurrentSkill), _mReferenceArmyType);
          _targets.Clear();
          GetTargetsEx(ReferenceArmy, new Army.SkillEventArgs(ReleaserArmy, TargetArmy, CurrentSkill), _arg1, ref _targets,_mRangeContext, _mTargetArmyType, _mSize);
          foreach (Army target in _targets)
          {
            int hpChange = 0;
            if (_mIsDamage)
            {
              hpChange = DamageCalcUtils.CalcContinualDamageWithProperty(ReleaserArmy, target, _arg3, _arg2);
            }
            else
            {
              hpChange = DamageCalcUtils.CalcZhiLiaoWithProperty(ReleaserArmy, target, _arg3,_arg2);
            }
            target.ChangeHpAndShowHp(ReleaserArmy,_mSkill, false, hpChange);
            SkillLog.LogError("--->ChangeHpPeriod.OnTick.Time: "+time+",index: "+_times+",ArmyId: "+target.Id+",ArmyName: "+target.Name+",IsDamage: "+ _mIsDamage+",HpChange: "+hpChange);

            if (_targets == null || _targets.Count == 0)
              break;
          }
        }
      }
    }
  }
}
