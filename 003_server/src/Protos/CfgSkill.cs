/*
 * Parses one CSV row into a skill or buff config record by reading string columns in a fixed order
 * through a shared cursor, idx, passed by reference. Each read advances idx, so the caller can see
 * where the row's columns ended. Both parsers fill two target conditions and a range, then hand
 * the remaining columns to SkillEffectParams blocks. When the range is not Single, SkillBuffCfg
 * reuses SkillBaseCfg.AjustTargetCondition to rewrite the second condition's side.
 */
using System.Collections.Generic;
using System;
using ProtoBuf;

namespace cfg
{ 
	[Serializable]
	public class SkillBaseCfg : CfgBase
	{
        /// <summary>
        /// Only effects with a nonzero Id are kept, at most three per row, in column order.
        /// </summary>
        public List<SkillEffectParams> EffectParams = new List<SkillEffectParams>();

		public const string Path = "SkillBaseCfg.CSV";

		    
        public SkillSelectCondition Condition;

        /// <summary>
        /// Holds the range type and two float arguments, read from three consecutive columns.
        /// </summary>
        public SkillRangeContext TargetRange;

        /// <summary>
        /// Stored as read only while the range is Single; otherwise AjustTargetCondition may
        /// rewrite its TargetType after parsing.
        /// </summary>
        public SkillSelectCondition SecondCondition;

		/// <summary>
		/// Reads id, four condition columns, range type, two range arguments and four
		/// second-condition columns, which is 12 columns, then the effect blocks. Starting at idx
		/// 0, the first effect block begins at idx 12.
		/// </summary>
		public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);

            ////////////////////////////攻击对象条件

            Condition = new SkillSelectCondition();

            // The enum cast does not check the integer, so a value with no matching member is
            // stored unchanged.
            Condition.TargetSelect = (cfg.SkillTargetSelect)PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetSize = PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetType = (cfg.SkillTargetType)PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetArmyType = (cfg.SkillTargetArmyType)PublicFun.ToInt32(strArray[idx++]);

            //////////////////////////// 攻击范围条件

            int Range = PublicFun.ToInt32(strArray[idx++]);

            cfg.SkillRangeType RangeType = (cfg.SkillRangeType)Range;

            float Arg1 = PublicFun.ToFloat(strArray[idx++]);

            float Arg2 = PublicFun.ToFloat(strArray[idx++]);

            TargetRange = new SkillRangeContext();

            TargetRange.RangeType = RangeType;

            TargetRange.Arg1 = Arg1;

            TargetRange.Arg2 = Arg2;

            //特效作用对象条件  主角技能才有该参数

            SecondCondition = new SkillSelectCondition();

            SecondCondition.TargetSelect = (cfg.SkillTargetSelect)PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetSize = PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetType = (cfg.SkillTargetType)PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetArmyType = (cfg.SkillTargetArmyType)PublicFun.ToInt32(strArray[idx++]);

            ////////////////////////////技能效果列表
            for (int iTimes = 0; iTimes < 3; ++iTimes)
            {
                // String2Item runs for every one of the three slots, and the slots are filtered by
                // Id only afterwards.
                SkillEffectParams effect = new SkillEffectParams();
                effect.String2Item(strArray, ref idx);
                // An Id of 0 marks an empty slot, which is left out of EffectParams.
                if (effect.Id != 0)
                    EffectParams.Add(effect);
            }

            // This runs only after both conditions are fully filled, because the rewrite compares
            // the primary TargetType.
            if (TargetRange.RangeType != cfg.SkillRangeType.Single)
            {
                AjustTargetCondition(Condition, SecondCondition);
            }
        }

        /// <summary>
        /// Changes SecondCondition in place and never touches Condition. It acts only when the
        /// primary TargetType is None, NormalTarget or one of the three race-specific enemy types.
        /// For example, with Condition RenZuEnemies and SecondCondition AllOur, the result is
        /// AllEnemies.
        /// </summary>
        public static void AjustTargetCondition(SkillSelectCondition Condition, SkillSelectCondition SecondCondition)
        {
            if (Condition.TargetType == SkillTargetType.None
                || Condition.TargetType == SkillTargetType.ChongZuEnemies
                || Condition.TargetType == SkillTargetType.ShenZuEnemies 
                || Condition.TargetType == SkillTargetType.RenZuEnemies
                || Condition.TargetType == SkillTargetType.NormalTarget )
            {
                // Each Enemies value is swapped with its matching Our value in both directions,
                // and AllEnemiessExceptTarget maps one way to AllFriendsExceptSelf. Self and any
                // unlisted value stay unchanged.
                switch(SecondCondition.TargetType)
                {
                    case SkillTargetType.AllEnemies:
                        SecondCondition.TargetType = SkillTargetType.AllOur;
                        break;
                    case SkillTargetType.AllOur:
                        SecondCondition.TargetType = SkillTargetType.AllEnemies;
                        break;
                    case SkillTargetType.Self:
                        break;
                    case SkillTargetType.RenZuEnemies:
                        SecondCondition.TargetType = SkillTargetType.RenZuOur;
                        break;
                    case SkillTargetType.ShenZuEnemies:
                        SecondCondition.TargetType = SkillTargetType.ShenZuOur;
                        break;
                    case SkillTargetType.ChongZuEnemies:
                        SecondCondition.TargetType = SkillTargetType.ChongZuOur;
                        break;
                    case SkillTargetType.RenZuOur:
                        SecondCondition.TargetType = SkillTargetType.RenZuEnemies;
                        break;
                    case SkillTargetType.ShenZuOur:
                        SecondCondition.TargetType = SkillTargetType.ShenZuEnemies;
                        break;
                    case SkillTargetType.ChongZuOur:
                        SecondCondition.TargetType = SkillTargetType.ChongZuEnemies;
                        break;
                    case SkillTargetType.AllFriendsExceptSelf:
                        // This case only logs and leaves TargetType as it is, and so does the
                        // NormalTarget case below.
                        LogModel.Error("Condition.TargetRange > 0 and SecondCondition.TargetType == SkillTargetType.AllFriendsExceptSelf");
                        break;
                    case SkillTargetType.NormalTarget:
                        LogModel.Error("Condition.TargetRange > 0 and SecondCondition.TargetType == SkillTargetType.NormalTarget");
                        break;
                    case SkillTargetType.AllEnemiessExceptTarget:
                        SecondCondition.TargetType = SkillTargetType.AllFriendsExceptSelf;
                        break;
                }
            }
        }
	}

	#region BUFF配置
	[Serializable]
	public class SkillBuffCfg: CfgBase
	{
        /// <summary>
        /// Filled during parsing with four fixed names, gong_red_00 to gong_red_03, no matter what
        /// the row contains.
        /// </summary>
        public List<string> Sprites = new List<string>();

        /// <summary>
        /// Holds at most two nonzero-Id effects, where skills allow three.
        /// </summary>
        public List<SkillEffectParams> EffectParams = new List<SkillEffectParams>();

		public const string Path = "SkillBuffCfg.CSV";

		    
        public SkillSelectCondition Condition;

        public SkillRangeContext TargetRange;

        public SkillSelectCondition SecondCondition;

	    /// <summary>
	    /// Set to a constant during parsing rather than read from a column.
	    /// </summary>
	    public string Atlas;

		public float Duration;

		public int Flag;

		public string Name;

		public int Priority;

		public string Prompt;

		public string Resource;

		public float ResourceScale;

		public BuffType buffType;

        /// <summary>
        /// Looks up the id through the generic config store, which decides what a missing id
        /// returns.
        /// </summary>
        public static SkillBuffCfg Get(int id)
        {
            return CfgGenericity<SkillBuffCfg>.Get(id);
        }

		/// <summary>
		/// Column order is id, Duration, Flag, Name, Priority, Prompt, then four condition, three
		/// range and four second-condition columns, then Resource, ResourceScale and buffType. That
		/// makes 20 columns before the effect blocks, so from idx 0 the first effect begins at idx
		/// 20.
		/// </summary>
		public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);

            Duration = PublicFun.ToFloat(strArray[idx++]);

            Flag = PublicFun.ToInt32(strArray[idx++]);

            Name = PublicFun.ToString(strArray[idx++]);

            Priority = PublicFun.ToInt32(strArray[idx++]);

            Prompt = PublicFun.ToString(strArray[idx++]);

            ////////////////////////////攻击对象条件

            Condition = new SkillSelectCondition();

            Condition.TargetSelect = (cfg.SkillTargetSelect)PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetSize = PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetType = (cfg.SkillTargetType)PublicFun.ToInt32(strArray[idx++]);

            Condition.TargetArmyType = (cfg.SkillTargetArmyType)PublicFun.ToInt32(strArray[idx++]);
            //////////////////////////// 攻击范围条件

            int Range = PublicFun.ToInt32(strArray[idx++]);

            cfg.SkillRangeType RangeType = (cfg.SkillRangeType)Range;

            float Arg1 = PublicFun.ToFloat(strArray[idx++]);

            float Arg2 = PublicFun.ToFloat(strArray[idx++]);

            TargetRange = new SkillRangeContext();

            TargetRange.RangeType = RangeType;

            TargetRange.Arg1 = Arg1;

            TargetRange.Arg2 = Arg2;

            //特效作用对象条件  主角技能才有该参数

            SecondCondition = new SkillSelectCondition();

            SecondCondition.TargetSelect = (cfg.SkillTargetSelect)PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetSize = PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetType = (cfg.SkillTargetType)PublicFun.ToInt32(strArray[idx++]);

            SecondCondition.TargetArmyType = (cfg.SkillTargetArmyType)PublicFun.ToInt32(strArray[idx++]);
            Resource = PublicFun.ToString(strArray[idx++]);
            ResourceScale = PublicFun.ToFloat(strArray[idx++]);
            // Like the other enum casts, buffType keeps any integer without checking it.
            buffType = (BuffType)PublicFun.ToInt32(strArray[idx++]);
            Atlas = "AtlasBuzhen";

            // Sprites is appended to, not replaced, so each call on the same object adds four more
            // names.
            for (int i = 0; i < 4; ++i)
            {
                string sprite = "gong_red_0" + i;
                Sprites.Add(sprite);
            }

            // Each of the two slots is parsed and then kept only if its Id is nonzero, the same
            // rule skills use.
            for (int iTimes = 0; iTimes < 2; ++iTimes)
            {
                SkillEffectParams effect = new SkillEffectParams();
                effect.String2Item(strArray, ref idx);
                if (effect.Id != 0)
                    EffectParams.Add(effect);
            }

            if (TargetRange.RangeType != cfg.SkillRangeType.Single)
            {
                // Applies the same side-swapping rule as skills, under the same non-Single range
                // condition.
                SkillBaseCfg.AjustTargetCondition(Condition, SecondCondition);
            }

        }
	}
	#endregion
}
