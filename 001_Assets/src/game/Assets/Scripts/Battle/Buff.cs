/*
 * A buff wraps one SkillBuffCfg entry. The constructor builds one effect per configured effect
 * parameter through EffectManager. Attach sets an end time on the battle clock and attaches every
 * effect, and Dettach detaches them and marks the buff finished. Tick is polled with the current
 * battle time and reports expiry; an end time below zero marks the buff inactive, and Tick then
 * returns false.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle
{
   public class Buff
   {
      private static int _buffIdx = 1;

      private cfg.SkillBuffCfg _buffCfgCfg;
      private readonly float _duration = 0.0f;
      private List<IEffect> _effects = new List<IEffect>();
      private float _endTime = -1f;
      private float _mDeltaTime;
      private float _mStartTime;

      public int BuffId;

      public Buff(cfg.SkillBuffCfg skillBuffCfg)
      {
         _buffIdx++;
         // The shared static counter is bumped before it is read, so every new buff gets a
         // distinct id.
         BuffId = _buffIdx;

         _buffCfgCfg = skillBuffCfg;
         foreach (var effparam in _buffCfgCfg.EffectParams)
         {
            _effects.Add(EffectManager.Instance.CreateEffect(effparam.Id, effparam.Args));
         }
         _duration = _buffCfgCfg.Duration;
         _mDeltaTime = 0f;
      }

      public bool CanReplaceTo(int id)
      {
         cfg.SkillBuffCfg newSkillBuffCfg = cfg.CfgGenericity<cfg.SkillBuffCfg>.Get(id);
         // Replacement needs the same Flag and a strictly higher Priority, so an equal priority
         // does not replace.
         return newSkillBuffCfg.Flag == _buffCfgCfg.Flag && newSkillBuffCfg.Priority > _buffCfgCfg.Priority;
      }

      public void Destroy()
      {
         _buffCfgCfg = null;
         _endTime = -1f;
         _effects = null;
      }

      public void Attach(Army releaser, Army army)
      {
         // Example: combat time 5 plus a duration of 3 gives an end time of 8.
         _endTime = Battle.DurationTimeOfCombat + _duration;
         foreach (var effect in _effects)
         {
            effect.Attach(releaser, army, null);
         }
      }

      public void Dettach(Army army)
      {
         foreach (IEffect effect in _effects)
            effect.Detach(army);
         _endTime = -1f;
      }

      public bool IsTheSameSerial(int id)
      {
         return cfg.CfgGenericity<cfg.SkillBuffCfg>.Get(id).Flag == _buffCfgCfg.Flag;
      }

      //有结束返回true
      public bool Tick(float time)
      {
         if (_endTime < 0f) //已经被处理过，不会再responce
            return false;

         _mDeltaTime = _endTime - time;
         
         if (time >= _endTime)
         {
            return true;
         }
         return false;
      }

      public float DeltaTime { get { return _mDeltaTime; } }
      /// <summary>
      /// Equals the time passed to the last Tick: with an end of 10 and a tick at 7, DeltaTime is 3
      /// and BuffMoment is 7.
      /// </summary>
      public float BuffMoment { get { return _endTime - _mDeltaTime; } }

      public float EndTime { get { return _endTime; } set { _endTime = value; } }

      public int CfgId
      {
         get { return _buffCfgCfg.CfgId; }
      }

      public BuffType Type
      {
         get { return _buffCfgCfg.buffType; }
      }

      public List<IEffect> GetBuffEffects()
      {
         return _effects;
      }
   }
}
