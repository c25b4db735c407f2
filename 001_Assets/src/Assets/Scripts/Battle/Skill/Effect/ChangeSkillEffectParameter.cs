/*
 * Rewrites selected numeric arguments in the effect parameters of the target army's active skill.
 * The constructor reads a group id, an effect id and then (index, value) pairs from one flat float
 * list. Attach acts only when the target has an active skill. ChangeSkillEffectParameters then
 * walks the buff configs and then the base configs of that skill's SkillCfgClone. For each config
 * whose id, minus its last digit, equals the group id, it overwrites Args at every stored index in
 * each effect param whose Id equals the effect id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public class ChangeSkillEffectParameter : IEffect
    {
        /// <summary>
        /// Group id, compared with a config id whose last decimal digit has been dropped, so group
        /// 1234 matches config ids 12340 to 12349.
        /// </summary>
        protected readonly int _arg0;
        /// <summary>
        /// Matched against the Id of each entry in a config's EffectParams.
        /// </summary>
        protected readonly int _arg1; //效果
        protected List<SkillEffect> _parameters; //需要修改的技能效果的参数 

        public ChangeSkillEffectParameter(List<float> args)
        {
            _parameters = new List<SkillEffect>();
            _arg0 = (int)args[0];
            _arg1 = (int)args[1];
            var index = 2;
            // A pair is read only while both its index and its value remain, so a trailing lone
            // element is ignored: args [5, 7, 0, 1.5, 2] yield just the pair (0, 1.5).
            while (index + 1 < args.Count)
            {
                _parameters.Add(new SkillEffect
                {
                    Index = (int)args[index++],
                    Value = args[index++]
                });
            }
        }

        public static ChangeSkillEffectParameter CreateObject(List<float> args)
        {
            return new ChangeSkillEffectParameter(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            // Without a target or an active skill nothing happens at all, and base.Attach is not
            // called either.
            if (target != null && target.GetActiveSkill() != null)
            {
                base.Attach(releaser, target, skill);
                ChangeSkillEffectParameters(target.GetActiveSkill());
            }
        }

        public void ChangeSkillEffectParameters(Skill skill)
        {
            if (skill == null)
            {
                SkillLog.LogError("ChangeSkillEffectParameters find error!");
                return;
            }

            // Buff configs are changed before base configs, using the same matching rules.
            ChangeSkillBuffEffectParamter(skill);
            ChangeSkillBaseEffectParamter(skill);
        }

        private void ChangeSkillBaseEffectParamter(Skill skill)
        {
            int groupId = _arg0;
            foreach (var skillCfg in skill.SkillCfgClone.SkillBases)
            {
                int id = skillCfg.CfgId;
                string idStr = id.ToString();
                // Drops the last decimal digit by string removal, e.g. 12345 becomes "1234" and
                // then 1234.
                id = int.Parse(idStr.Remove(idStr.Length - 1));
                if (groupId != id)
                    continue;

                foreach (var effectParam in skillCfg.EffectParams)
                {
                    if (effectParam.Id != _arg1)
                        continue;

                    // Every stored pair is applied to each matching param, so if two pairs share
                    // an index, the later one wins.
                    foreach (var changeParam in _parameters)
                    {
                        ChangeParameter(effectParam, changeParam.Index, changeParam.Value);
                    }
                }
            }
        }

        private void ChangeSkillBuffEffectParamter(Skill skill)
        {
            int groupId = _arg0;
            foreach (var skillCfg in skill.SkillCfgClone.SkillBuffs)
            {
                int id = skillCfg.CfgId;
                string idStr = id.ToString();
                id = int.Parse(idStr.Remove(idStr.Length - 1));
                if (groupId != id)
                    continue;

                foreach (var effectParam in skillCfg.EffectParams)
                {
                    if (effectParam.Id != _arg1)
                        continue;

                    foreach (var changeParam in _parameters)
                    {
                        ChangeParameter(effectParam, changeParam.Index, changeParam.Value);
                    }
                }
            }
        }

        protected void ChangeParameter(cfg.SkillEffectParams skillEffectParams, int index, float value)
        {
            // Overwrites the argument in place on the config object reached through the skill,
            // rather than returning a changed copy.
            skillEffectParams.Args[index] = value;
        }

        protected struct SkillEffect
        {
            public int Index;
            public float Value;
        }
    }
}
