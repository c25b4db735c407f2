/*
 * Gives selected armies an immune state, with a configured chance, each time the army this effect
 * is attached to raises EventPerformNormalSkillBefore. The constructor turns a flat float list
 * into a whole-number percent chance, a range context and target-selection settings. Attach hooks
 * the handler onto that event and Detach removes it. Each event rolls the chance, resolves a
 * reference army, refills a reused target list through GetTargetsEx and adds the configured
 * ImmuneType to every army found.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayAddImmuneToTargetAtNormalAttack : IEffect
    {
        /// <summary>
        /// Whole-number percent: args[0] = 0.5 becomes 50.
        /// </summary>
        public int _mArg0; //概率
        private readonly SkillRangeType _mRangeType;
        private readonly float _mRangeArg1;
        private readonly float _mRangeArg2;
        public EffectTargetType _mArg2; //对攻击方、反弹对象、被反弹对象加免疫
        public ImmuneType _mArg3; //免疫类型
        public SkillTargetArmyType _mTargetArmyType;
        private readonly int _mSize;
        private readonly ReferenceArmyType _mReferenceArmyType;
        private SkillRangeContext _mRangeContext;
        private List<Army> _mTargetArmies;
        /// <summary>
        /// Reads args[0] to args[8] by position, so the list needs at least nine entries; enum
        /// values go through an int cast, which truncates a float such as 3.0 to 3.
        /// </summary>
        public MayAddImmuneToTargetAtNormalAttack(List<float> args)
        {
            _mArg0 = (int)(args[0] * 100);
            _mRangeType = (SkillRangeType)(int)args[1];
            _mRangeArg1 = args[2];
            _mRangeArg2 = args[3];
            _mArg2 = (EffectTargetType)(int)args[4];
            _mArg3 = (ImmuneType)(int)args[5];
            _mTargetArmyType = (SkillTargetArmyType)(int)args[6];
            _mSize = (int)args[7];
            _mReferenceArmyType = (ReferenceArmyType)(int)args[8];
            // Built once and passed to every GetTargetsEx call; the range settings never change
            // after construction.
            _mRangeContext = new SkillRangeContext();
            _mRangeContext.RangeType = _mRangeType;
            _mRangeContext.Arg1 = _mRangeArg1;
            _mRangeContext.Arg2 = _mRangeArg2;
            // One list reused by every event; the handler clears it before each fill.
            _mTargetArmies = new List<Army>();
        }
        public static MayAddImmuneToTargetAtNormalAttack CreateObject(List<float> args)
        {
            return new MayAddImmuneToTargetAtNormalAttack(args);
        }
        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
        }
        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // Runs on every event, before the chance roll, and dereferences args.Releaser,
            // args.Target and their Cfg, so all of these must be set.
            SkillLog.LogError("--->MayAddImmuneToTargetAtNormalAttack.OnEventPerformSkillBefore.  " +
          ",releaserId: " + args.Releaser.Id +
          " ,releaserName: " + args.Releaser.Cfg.Name +
          " ,targetId: " + args.Target.Id +
          " ,targetName: " + args.Target.Cfg.Name
          );

            int randValue = Utils.Random(0, 100);
            // Continues only when the roll is below _mArg0: with _mArg0 = 50, a roll of 49
            // continues and 50 returns; with _mArg0 = 0 the effect never applies.
            if (_mArg0 <= randValue)
            {
                return;
            }

            // With no releaser the roll is spent but no immunity is added.
            if (ReleaserArmy == null)
            {
                return;
            }
            SetReferenceArmy(sender, args, _mReferenceArmyType);
            // Cleared so armies picked by an earlier event are not given immunity again.
            _mTargetArmies.Clear();
            GetTargetsEx(ReferenceArmy, args, _mArg2, ref _mTargetArmies, _mRangeContext, _mTargetArmyType, _mSize);

            foreach (var t in _mTargetArmies)
            {
                t.AddImmuneState(_mArg3);
            }
        }
        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
            base.Detach(target);
        }
    }
}
