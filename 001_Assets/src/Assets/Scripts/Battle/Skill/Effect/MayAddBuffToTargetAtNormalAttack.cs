/*
 * Rolls a chance on each normal attack of the target army, and on success gives a buff config to
 * armies chosen around a reference army. The constructor turns the chance fraction into a
 * percentage and builds the range context once. Attach subscribes to TargetArmy's
 * EventPerformNormalSkillBefore, and Detach unsubscribes. The handler reuses one target list for
 * every event.
 */
using Assets.Scripts.Public;
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayAddBuffToTargetAtNormalAttack : IEffect
    {
        public int _mArg0; // 几率
        private readonly cfg.SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public EffectTargetType _mArg2; // buff作用对象类型
        public int _mArg3; // buffcfgId
        public cfg.SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;

        private cfg.SkillRangeContext _mRangeContext;
        private float _createTime;
        List<Army> _mTargetArmies;

        private float _currentValue;

        /// <summary>
        /// Args layout: 0 chance, 1 range type, 2 and 3 range args, 4 buff target type, 5 buff
        /// config id, 6 target army type, 7 size, 8 reference army type, so nine elements are
        /// required.
        /// </summary>
        public MayAddBuffToTargetAtNormalAttack(List<float> args)
        {
            // The chance fraction becomes a whole percent by truncation: 0.25 gives 25, and
            // anything under 0.01 gives 0.
            _mArg0 = (int)(args[0] * 100);
            _mRangeType = (cfg.SkillRangeType)(int)args[1];
            _mRangeArg1 = args[2];
            _mRangeArg2 = args[3];
            _mArg2 = (EffectTargetType)(int)args[4];
            _mArg3 = (int)args[5];
            _mTargetArmyType = (cfg.SkillTargetArmyType)(int)args[6];
            _mSize = (int)args[7];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[8];


            _mRangeContext = new cfg.SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            _currentValue = 0.0f;
            _mTargetArmies = new List<Army>();
        }

        public static MayAddBuffToTargetAtNormalAttack CreateObject(List<float> args)
        {
            return new MayAddBuffToTargetAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);    
            TargetArmy.EventPerformNormalSkillBefore+= OnEventPerformSkillBefore;
        }

        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError("--->MayAddBuffToTargetAtNormalAttack.OnEventPerformSkillBefore.  ,releaserId: " + args.Releaser.Id + " ,releaserName: " + args.Releaser.Cfg.Name +
                " ,targetId: " + args.Target.Id + " ,targetName: " + args.Target.Cfg.Name);

            // The buff goes ahead only when the roll is strictly below _mArg0, so with 25 a roll
            // of 24 succeeds and 25 fails, and a chance of 0 never succeeds.
            var random = Utils.Random(0, 100);
            if (_mArg0 <= random)
                return;
            // No buff is given once the releaser is gone, even after a successful roll.
            if (ReleaserArmy == null)
                return;

            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // Cleared for each event, so targets from an earlier attack do not carry over.
            _mTargetArmies.Clear();
            GetTargetsEx(ReferenceArmy, args, _mArg2, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);
            foreach (var armyBase in _mTargetArmies)
            {
                // The buff config is looked up by _mArg3 once per chosen army.
                var skillBuffCfg = cfg.CfgGenericity<SkillBuffCfg>.Get(_mArg3);

                if (skillBuffCfg == null)
                {
                    GameDebug.LogError("--->MayAddBuffToTargetAtNormalAttack.OnEventPerformSkillBefore.ERROR! cfg == null,cfgId: " + _mArg3);
                }

                // The buff is credited to ReleaserArmy, not to the army making the attack.
                armyBase.AddStatus(ReleaserArmy, skillBuffCfg);
            }
        }

        public override void Detach(Army target)
        {
            // Unsubscribes from TargetArmy, so it must still refer to the army that Attach
            // subscribed to.
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore; 
            base.Detach(target);
        }
    }
}
