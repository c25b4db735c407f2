/*
 * Plain serializable config types for skills: target selection rules, a range shape with two float
 * arguments whose meaning depends on RangeType, and an effect id with a float argument list that
 * String2Item reads from CSV cells.
 */
using System;
using System.Collections.Generic;

namespace cfg
{
    /// <summary>
    /// 技能目标选择条件
    /// </summary>
    [Serializable]
    public class SkillSelectCondition
    {
        public SkillTargetSelect TargetSelect;

        //目标数量
        public int TargetSize;

        public SkillTargetType TargetType;

        public SkillTargetArmyType TargetArmyType;
    }

    /// <summary>
    /// 技能作用范围：单体/扇形(半径,角度)/矩形(长,宽)/圆形(半径)/环形
    /// </summary>
    [Serializable]
    public class SkillRangeContext
    {
        public SkillRangeType RangeType;

        public float Arg1;

        public float Arg2;
    }

    /// <summary>
    /// 一个技能效果：BattleEffectCfg 的ID 与其参数
    /// </summary>
    [Serializable]
    public class SkillEffectParams
    {
        public int Id;

        public List<float> Args = new List<float>();

        //两格：效果ID，参数（以 | 分隔）
        public void String2Item(string[] strArray, ref int idx)
        {
            Id = PublicFun.ToInt32(strArray[idx++]);
            string args = strArray[idx++];
            // Both cells are consumed before this check, because idx was already advanced. An
            // empty cell or a literal "0" leaves Args as it was.
            if (string.IsNullOrEmpty(args) || args == "0")
                return;
            // Args is never cleared, so calling this twice on one object appends. For example,
            // "1.5|2" adds 1.5 and then 2.
            foreach (string arg in args.Split('|'))
            {
                Args.Add(PublicFun.ToFloat(arg));
            }
        }
    }
}
