/*
 * Edits the buff entries in a skill's configuration whose CfgId, with its last decimal digit
 * dropped, equals _arg0. Each entry of _parameters either sets the buff's Duration directly or is
 * passed to ChangeParameter against the entry's Condition, SecondCondition or both, together with
 * its TargetRange.
 */
namespace Assets.Scripts.Battle.Effects
{
    public sealed class ChangeSkillBuffParameter : ChangeSkillParameterBase
    {
        public ChangeSkillBuffParameter(System.Collections.Generic.List<float> args)
            : base(args)
        {
        }

        public new static ChangeSkillBuffParameter CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSkillBuffParameter(args);
        }

        public override void ChangeSkillParameters(Skill skill)
        {
            if (null == skill)
            {
                SkillLog.LogError("ChangeSkillBuffParameter find error!");
                return;
            }
            int skillId = _arg0;
            // The last decimal digit of each CfgId is removed before the comparison, so 20051 is
            // matched against 2005. A one-digit CfgId leaves an empty string, and int.Parse
            // throws.
            foreach (cfg.SkillBuffCfg skillBaseCfg in skill.SkillCfgClone.SkillBuffs)
            {
                string sCfgId = skillBaseCfg.CfgId.ToString();
                int cfgId = int.Parse(sCfgId.Remove(sCfgId.Length - 1));
                if (skillId != cfgId)
                {
                    continue;
                }
                foreach (SkillParameter skillParameter in _parameters)
                {
                    // EffectDuration is assigned, not added: Duration becomes the parameter's
                    // value, a later EffectDuration parameter overwrites an earlier one, and such
                    // parameters never reach ChangeParameter.
                    if (IEffect.SkillParameterType.EffectDuration == skillParameter.Type)
                    {
                        skillBaseCfg.Duration = skillParameter.Value;
                        continue;
                    }
                    // Type 0, RangeArg1 and RangeArg2 are applied to both conditions; any other
                    // type goes to one condition chosen by Index.
                    if ((0 == (int) skillParameter.Type || IEffect.SkillParameterType.RangeArg1 == skillParameter.Type || IEffect.SkillParameterType.RangeArg2 == skillParameter.Type))
                    {
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.Condition, skillBaseCfg.TargetRange);
                        ChangeParameter(skillParameter.Type, skillParameter.Value, skillBaseCfg.SecondCondition, skillBaseCfg.TargetRange);
                        continue;
                    }
                    // Index 1 selects Condition; every other Index selects SecondCondition.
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
