/*
 * Edits the skill-base entries in a skill's configuration whose CfgId, with its last decimal digit
 * dropped, equals _arg0. Every entry of _parameters is passed to ChangeParameter against the
 * matching entry's Condition, SecondCondition or both, together with its TargetRange.
 */
namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSkillBaseParameter : ChangeSkillParameterBase
    {
        public ChangeSkillBaseParameter(System.Collections.Generic.List<float> args)
            : base(args)
        {
        }

        public new static ChangeSkillBaseParameter CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSkillBaseParameter(args);
        }

        public override void ChangeSkillParameters(Skill skill)
        {
            if (null == skill)
            {
                SkillLog.LogError("ChangeSkillParameters find error!");
                return;
            }
            int skillId = _arg0;
            // Each CfgId loses its final decimal digit before the comparison, so 10023 gives
            // "1002" and then 1002. A one-digit CfgId leaves an empty string, and int.Parse
            // throws.
            foreach (cfg.SkillBaseCfg skillBaseCfg in skill.SkillCfgClone.SkillBases)
            {
                string sCfgId = skillBaseCfg.CfgId.ToString();
                int cfgId = int.Parse(sCfgId.Remove(sCfgId.Length - 1));
                if (cfgId != skillId)
                {
                    continue;
                }
                foreach (SkillParameter skillParameter in _parameters)
                {
                    // Type 0, RangeArg1 and RangeArg2 are applied to both Condition and
                    // SecondCondition; every other type is routed to one of them by Index.
                    if (0 == (int) skillParameter.Type || IEffect.SkillParameterType.RangeArg1 == skillParameter.Type || IEffect.SkillParameterType.RangeArg2 == skillParameter.Type)
                    {
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.Condition, skillBaseCfg.TargetRange);
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.SecondCondition, skillBaseCfg.TargetRange);
                        continue;
                    }
                    // Index 1 selects Condition; any other Index, including 0 and 2, selects
                    // SecondCondition.
                    if (1 == skillParameter.Index)
                    {
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.Condition, skillBaseCfg.TargetRange);
                    }
                    else
                    {
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.SecondCondition, skillBaseCfg.TargetRange);
                    }
                }
            }

        }
    }
}
