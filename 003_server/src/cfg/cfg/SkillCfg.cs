/*
 * Shared base for skill rows: it holds the fields common to active, passive and normal skills
 * together with their resolved SkillBaseCfg and SkillBuffCfg lists, and Clone yields a copy whose
 * two lists can be changed without altering the loaded config.
 */
using System;
using System.Collections.Generic;

namespace cfg
{
    /// <summary>
    /// 技能配置的基类（主动、被动、普攻技能）
    /// </summary>
    [Serializable]
    public abstract class SkillCfg : CfgBase
    {
        public string Name;

        public string Desc;

        //技能系数
        public float SkillModifyFactor;

        public SkillActionEffect ActionEffect;

        public SkillQuality SkillQuality;

        //同组技能标记
        public int Flag;

        public int Level;

        public List<SkillBaseCfg> SkillBases = new List<SkillBaseCfg>();

        public List<SkillBuffCfg> SkillBuffs = new List<SkillBuffCfg>();

        //战斗中每个技能持有一份副本，效果可增删其中的 SkillBases、SkillBuffs
        public SkillCfg Clone()
        {
            // MemberwiseClone is shallow, so the list elements stay shared.
            SkillCfg copy = (SkillCfg)MemberwiseClone();
            copy.SkillBases = new List<SkillBaseCfg>(SkillBases);
            copy.SkillBuffs = new List<SkillBuffCfg>(SkillBuffs);
            return copy;
        }
    }
}
