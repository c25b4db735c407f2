/*
 * Works like the single-action base but adds a status filter. After the chance roll and target
 * search, only armies whose CurrentStatusInt equals the configured status are kept and changed.
 * The list constructor reads eleven config numbers, the last being that status, and Init scales
 * the chance and builds the range context once. Subclasses call Process on a "before" event and
 * subtract _arg2 from _targets afterwards. Because filtered armies are removed from _targets, the
 * revert reaches only the armies that actually received the change.
 */
using GameServer.Proto.Commom;
using System;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using static GameDebug;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{

	public class MayChangePropertySingleAtActionByTargetStatus : IEffect
	{
		public int _arg0;
		public IEffect.EffectTargetType _arg1;
		public float _arg2;
		public ArmyPropertyType _arg3;

		private SkillRangeType _mRangeType;
		private float _mRangeArg1;
		private float _mRangeArg2;
		private SkillTargetArmyType _mTargetArmyType;
		private int _mSize;
		public IEffect.ReferenceArmyType _mReferenceArmyType;
		private SkillRangeContext _mRangeContext;
		public List<Army> _targets;
		/// <summary>
		/// The status value a target's CurrentStatusInt must equal to be affected.
		/// </summary>
		private int _mStatus;
		protected MayChangePropertySingleAtActionByTargetStatus(float arg0,
			IEffect.EffectTargetType arg1,
			float arg2,
			ArmyPropertyType arg3,
			SkillRangeType rangeType, 
			float rangeArg1,
			float rangeArg2,
			SkillTargetArmyType targetArmyType,
			int size,
			IEffect.ReferenceArmyType referenceArmyType,
			int status)
		{
			Init(arg0, arg1, arg2, arg3, rangeType, rangeArg1, rangeArg2, targetArmyType, size, referenceArmyType,
				status);
		}
		/// <summary>
		/// Same order as the single-action base for indices 0 to 9, with index 10 read as the
		/// status integer.
		/// </summary>
		protected MayChangePropertySingleAtActionByTargetStatus(List<float> args)
			: this(
				args[0], (IEffect.EffectTargetType) (int) args[1], args[2], (ArmyPropertyType) (int) args[3],
				(SkillRangeType) (int) args[4], args[5], args[6], (SkillTargetArmyType) (int) args[7],
				(int) args[8], (IEffect.ReferenceArmyType) (int) args[9],(int) args[10])
		{
		}

		protected void Init(float arg0,
			IEffect.EffectTargetType arg1,
			float arg2,
			ArmyPropertyType arg3,
			SkillRangeType rangeType, 
			float rangeArg1,
			float rangeArg2,
			SkillTargetArmyType targetArmyType,
			int size,
			IEffect.ReferenceArmyType referenceArmyType,
			int status)
		{
			// The fraction is truncated to a whole percent: 0.6 gives 60.
			_arg0 = (int) (arg0 * 100);
			_arg1 = arg1;
			_arg1 = arg1;
			_arg2 = arg2;
			_arg3 = arg3;
			_mRangeType = rangeType;
			_mRangeArg1 = rangeArg1;
			_mRangeArg2 = rangeArg2;
			_mTargetArmyType = targetArmyType;
			_mSize = size;
			_mReferenceArmyType = referenceArmyType;
			_mRangeContext = new SkillRangeContext();
			_mRangeContext.RangeType = _mRangeType;
			_mRangeContext.Arg1 = _mRangeArg1;
			_mRangeContext.Arg2 = _mRangeArg2;
			_mStatus = status;
			_targets = new List<Army>();
		}

		public override void Attach(Army releaser,Army target,Skill skill)
		{
			base.Attach(releaser, target, skill);
		}

		protected void Process(object sender, Army.SkillEventArgs args)
        {
			var random = Utils.Random(0, 100);

			// Applies only when the roll is below _arg0. A miss empties _targets so the later
			// revert changes nothing.
			if (_arg0 <= random)
            {
				_targets.Clear();
				return;
            }
            SetReferenceArmy(sender,args,_mReferenceArmyType);
            _targets.Clear();
            GetTargetsEx(ReferenceArmy, args, _arg1, ref _targets, _mRangeContext, _mTargetArmyType,_mSize);
            // Filters the list itself rather than only skipping armies in the loop, so the
            // subclass revert, which walks _targets, skips armies in another status. Example: of
            // three found armies, if only one has status 2 and _mStatus is 2, only that one is
            // changed and later reverted.
            _targets.RemoveAll(target => _mStatus != target.CurrentStatusInt);
            foreach (var target in _targets)
            {
                if (_mStatus == target.CurrentStatusInt)
                {
                    target.ChangeProperty(_arg3, _arg2);
                    SkillLog.Log("MayChangePropertySingleAtAction.Process--->--->" +
                                 $"Id: {target.Id}" +
                                 $",Name: {target.Cfg.Name}" +
                                 $" ,Type: {_arg3}" +
                                 $",add: {_arg2}" +
                                 $",value: {target.getValue(_arg3)}" +
                                 $",attachTime: {Time.time}");
                }
            }
        }

		public override void Detach(Army target)
        {
			base.Detach(target);
        }
	}
}
