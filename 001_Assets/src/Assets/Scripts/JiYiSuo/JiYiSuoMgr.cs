/*
 * Keeps the client-side levels of the eight JiYiSuo techs, turns them into config ids, effect
 * multipliers and display strings, and talks to the server about them. Init must run first: it
 * seeds every type at level 0 and subscribes to the data and upgrade replies. A full data reply
 * replaces the stored message. An upgrade reply changes one level. Both copy their levels into the
 * dictionary exposed as TechLevels, which other code keeps a reference to. Callers then raise the
 * matching event. The getters recompute their results from TechLevels on every call. Release
 * unsubscribes and drops all state, so Init is needed again after it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.NetMsg.JiYiSuo;
using Assets.Scripts.NetMsg.Online;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.JiYiSuo;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using UnityEngine;
using cfg;
using SJiYiData = GameServer.Proto.Protocol.JiYiSuo.SJiYiData;
using SJiYiUpgrade = GameServer.Proto.Protocol.JiYiSuo.SJiYiUpgrade;


namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuoMgr : Singleton<JiYiSuoMgr>
    {
        //目前我们暂时用兵种表的ID 来计算吉亿所的配置ID， [1万为兵种ID]+[100为吉亿所的类型ID]+[等级, 两位数]
        public int BingZhongMul = 10000;
        /// <summary>
        /// The level fills the last two digits, so a level must stay between 0 and 99, or its id
        /// runs into the next type's block.
        /// </summary>
        public int JiYiTypeMul = 100;
        
        /// <summary>
        /// Raised after each full data reply from the server, with the newly stored message.
        /// </summary>
        public event Action<SJiYiData> SJiYiSuoInfoEvent;
        /// <summary>
        /// Raised for every upgrade reply, failed ones included, so handlers must check
        /// ActionResult.
        /// </summary>
        public event Action<SJiYiUpgrade> SJiYiUpgradeEvent;
        
        /// <summary>
        /// Latest data message. Until the first server reply it is the locally built all-zero
        /// message.
        /// </summary>
        private SJiYiData _mJiYiData;
        /// <summary>
        /// Starts as the same dictionary object as the seeded message. When a server message
        /// replaces _mJiYiData, this dictionary stays and only receives copied values, so
        /// references to TechLevels remain valid.
        /// </summary>
        private Dictionary<EnumJiYiType, int> _mTechLevels;

        public void Init()
        {
            // Both handlers are removed again in Release; calling Init twice would register them
            // twice.
            MsgEx<SJiYiData>.handler += OnUpdateJiYiData;
            MsgEx<SJiYiUpgrade>.handler += OnSJiYiLevelUpgrade;
            InitJiYisLevel();
        }

        /// <summary>
        /// 初始化8个吉亿所技能的等级
        /// </summary>
        private void InitJiYisLevel()
        {
            // Builds a local message so TechLevels has all eight keys at level 0 before any server
            // data arrives. Lookups such as the panel's indexer depend on these keys existing.
            _mJiYiData = new SJiYiData();
            _mJiYiData.TechLevels = new Dictionary<EnumJiYiType, int>();
            _mJiYiData.TechLevels.Add(EnumJiYiType.GONG_JI, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.FANG_YU, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.SHENG_MING, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.BAO_JI, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.MING_ZHONG, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.SHAN_BI, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.TU_SHA_JIA_SHEN, 0);
            _mJiYiData.TechLevels.Add(EnumJiYiType.TU_SHA_JIANG_MIAN, 0);
            _mTechLevels = _mJiYiData.TechLevels;
        }

        public SJiYiData JiYiData
        {
            get { return _mJiYiData; }
        }

        public Dictionary<EnumJiYiType, int> TechLevels
        {
            get { return _mTechLevels; }
        }

        /// <summary>
        /// 通过科技ID获取科技加成的效果(倍数)
        /// </summary>
        /// <returns></returns>
        // {GONG_JI, 0.02} => 攻击力为原来的1.02倍
        public Dictionary<EnumJiYiType, float> GetJiYiEffects()
        {
            // Each value is SkillValue / 100 for the current level's config. For example,
            // SkillValue 2 gives 0.02. A config row must exist for every type at its current
            // level, because cfg is used without a check.
            var dic = new Dictionary<EnumJiYiType, float>();
            foreach (var jiYiPair in TechLevels)
            {
                var cfgId = GetJiYiCfgId(jiYiPair.Key, jiYiPair.Value);
                var cfg = CfgGenericity<JiYiCfg>.Get(cfgId);

                dic[jiYiPair.Key] = cfg.SkillValue/100f;
            }
            return dic;
        }
       
        /// <summary>
        ///   [科技，效果]字典
        ///   {"gj", 0.02} => 攻击力增加 2%
        /// </summary>
        /// <returns></returns>
        public Dictionary<EnumJiYiType, string> GetShuXingZhiDic()
        {
            var dic = new Dictionary<EnumJiYiType, string>();
            foreach (KeyValuePair<EnumJiYiType, int> jiYiPair in TechLevels)
            {
                
                // The level-0 row is the baseline, so the text shows only what upgrades have added
                // on top of it.
                var beforeCfgId = GetJiYiCfgId(jiYiPair.Key, 0);      //吉亿所0级配置[基础等级的配置]
                var beforeCfg = CfgGenericity<JiYiCfg>.Get(beforeCfgId);  

                var cfgId = GetJiYiCfgId(jiYiPair.Key, jiYiPair.Value);  //吉亿等级配置[当前级的配置]
                var cfg = CfgGenericity<JiYiCfg>.Get(cfgId);

                // A missing row stops the loop and returns what was built so far, so later types
                // are left out of the result.
                if(cfg == null)
                {
                    GameDebug.LogError("==========cfg is NULL,cfgId: " + cfgId);
                    return dic;
                }
                // The gain is (current SkillValue - level-0 SkillValue) / 100, formatted as a
                // whole percent. For example, 5 and 1 give 0.04, shown as about "4 %". The
                // bracketed hex code is an NGUI colour tag placed before the number.
                dic.Add(jiYiPair.Key, GetJiYiTypeStr(jiYiPair.Key) + "[0bfc31]" + ((cfg.SkillValue - beforeCfg.SkillValue)/100f).ToString("P0"));
                
            }
            return dic;
        }
        /// <summary>
        ///  [科技，效果] 附加属性
        ///  {"gj",1"%"} => 攻击(+1.00%)
        /// </summary>
        /// <returns></returns>
        public Dictionary<EnumJiYiType, string> GetShuXingZhiAddtionDic()
        {
            var dic = new Dictionary<EnumJiYiType, string>();
            foreach (KeyValuePair<EnumJiYiType, int> jiYiPair in TechLevels)
            {
                var cfgId = GetJiYiCfgId(jiYiPair.Key, 0);      //零级配置
                var cfg = CfgGenericity<JiYiCfg>.Get(cfgId);  

                var curCfgId = GetJiYiCfgId(jiYiPair.Key, jiYiPair.Value);
                var curCfg = CfgGenericity<JiYiCfg>.Get(curCfgId);

                // At level 0 the previous level is clamped to 0, so the gain comes out as zero
                // instead of reading level -1.
                var lastLv = jiYiPair.Value == 0 ? jiYiPair.Value : jiYiPair.Value - 1;
                var lastCfgId = GetJiYiCfgId(jiYiPair.Key, lastLv);
                var lastCfg = CfgGenericity<JiYiCfg>.Get(lastCfgId);

                if(curCfg == null)
                {
                    GameDebug.LogError("==========cfg is NULL,cfgId: " + curCfgId);
                    return dic;
                }
                // The level-0 terms cancel, leaving current minus previous SkillValue: the gain
                // from the most recent level only. For example, 6 at level 3 and 4 at level 2 give
                // 0.02, shown as "2 %".
                dic.Add(jiYiPair.Key, GetJiYiTypeStr(jiYiPair.Key) + ((curCfg.SkillValue - cfg.SkillValue - (lastCfg.SkillValue - cfg.SkillValue))/100f).ToString("P0"));

            }
            return dic;
        }

        /// <summary>
        /// [科技，效果]字典
        /// 把枚举值 转换成属性字符串
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <returns></returns>
        /// 格式1：{"gj", 0.02} => 攻击力增加 2%
        /// 格式2: {"gj", "1"} => 攻击(+1.00%)
        public string GetJiYiTypeStr(EnumJiYiType jiYiType)
        {
            // Types not listed in the switch return an empty string.
            string st = string.Empty;
            switch (jiYiType)
            {
                case EnumJiYiType.GONG_JI:
                    st = "攻击力 + ";
                    break;
                case EnumJiYiType.FANG_YU:
                    st = "防御力 + ";
                    break;
                case EnumJiYiType.SHENG_MING:
                    st = "血量 + ";
                    break;
                case EnumJiYiType.BAO_JI:
                    st = "暴击 + ";
                    break;
                case EnumJiYiType.MING_ZHONG:
                    st = "命中 + ";
                    break;
                case EnumJiYiType.SHAN_BI:
                    st = "闪避 + ";
                    break;
                case EnumJiYiType.TU_SHA_JIA_SHEN:
                    st = "伤害加深 + ";
                    break;
                case EnumJiYiType.TU_SHA_JIANG_MIAN:
                    st = "伤害减免 + ";
                    break;
            }

            return st;
        }

        /// <summary>
        /// 根据科技类型 和 等级 计算cfgId
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public int GetJiYiCfgId(EnumJiYiType jiYiType, int level)
        {
            // Example: if the type's integer value is 3 and the level is 5, the id is 10000 + 3 *
            // 100 + 5 = 10305.
            return BingZhongMul + (int)jiYiType * JiYiTypeMul + level;
        }

        /// <summary>
        /// 科技名称
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <returns></returns>
        public string GetJiYiName(EnumJiYiType jiYiType)
        {
            string st = string.Empty;
            int stId = 13020;
            int multiValue = -1;
            int offsetValue = -1;

                offsetValue = 0;
                multiValue = (int)jiYiType;
                
                // The offset is always 0, so the string id is the base id plus the enum's integer
                // value.
                stId = stId + offsetValue + multiValue;
            
            st = Utils.GetString(stId);
            return st;
        }

        /// <summary>
        /// 把效果转换成国际化的文本 + 最后一个效果的值
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <param name="effectValue"></param>
        /// <returns></returns>
        public List<string> GetJiYiEffectName(EnumJiYiType jiYiType, double effectValue)
        {
            var stList = new List<string>();
            string st = string.Empty;
            int stId = 13036;
            int multiValue = -1;
            int offsetValue = -1;

                // effectValue is already a percentage and is only rounded to two decimals. For
                // example, 1.234 becomes "1.23%".
                st = string.Format("{0}%", Math.Round(effectValue, 2));

                offsetValue = 0;
                multiValue = (int) jiYiType;
                
                stId = stId + offsetValue + multiValue;
            

            // The result always has two entries: the localized effect name first, then the "+
            // value%" text.
            string strTmp = Utils.GetString(stId);
            
            stList.Add(strTmp);
            stList.Add("+ " + st);
            return stList;
        }

        /// <summary>
        /// 获取8个吉亿所的等级信息
        /// </summary>
        /// <returns></returns>
        public List<int> GetJiYiLevels()
        {
            var jiYiLevelList = new List<int>();

            // In a SevVsSev battle every tech counts as level 0. The list keeps one entry per type
            // so its length matches the normal case.
            if (Singleton<Battle.Battle>.Instance.MBattleType == Battle.Battle.BattleType.SevVsSev)
            {
                for (int i = 0; i < TechLevels.Count; i++)
                {
                    jiYiLevelList.Add(0);
                }
            }
            else
            {
                foreach (var kvp in TechLevels)
                {
                    // Levels come out in the dictionary's enumeration order.
                    jiYiLevelList.Add(kvp.Value);
                }
            }
            return jiYiLevelList;
        }

        /// <summary>
        /// 吉亿所等级是否全部升至某等级
        /// </summary>
        /// <param name="levelLimit"></param>
        /// <returns></returns>
        public bool IsAllJiyiLevelsUptoLimit(int levelLimit)
        {
            // -1 means no further limit, which is the value GetJiYiLevelLimit returns when no
            // threshold remains.
            if (levelLimit == -1)
            {
                return true;
            }
            foreach (var kvp in TechLevels)
            {
                // Only true when every tech is at or above the limit; an empty dictionary also
                // returns true.
                if (kvp.Value < levelLimit)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取吉亿所最低等级
        /// </summary>
        /// <returns></returns>
        public int GetJiYiLevelLimit()
        {
            int levelLimit = -1;
            // 升至的最低等级
            var minJiYiLevel = TechLevels
                                .OrderBy(s => s.Value)
                                .FirstOrDefault().Value;

            // Picks the smallest configured threshold strictly above that minimum. For example,
            // with a minimum of 4 and thresholds {5, 10}, it returns 5. When no threshold is
            // higher it returns -1.
            var jiYiLevelLimitCfgs = CfgGenericity<JiYiLevelLimitCfg>.GetAllList()
                                    .FindAll(t => t.LevelLimit > minJiYiLevel)
                                    .OrderBy(s => s.LevelLimit).ToList();
            if (jiYiLevelLimitCfgs.Count > 0)
            {
                levelLimit = jiYiLevelLimitCfgs[0].LevelLimit;
            }
            else
            {
                levelLimit = -1;
            }
            return levelLimit;
        }

        public void UpgradeJiYi(EnumJiYiType jiYiId, int level)
        {
            var req = new Assets.Scripts.NetMsg.JiYiSuo.CJiYiUpgrade();
            var request = (GameServer.Proto.Protocol.JiYiSuo.CJiYiUpgrade)req.GetData();

            // Only the config id goes to the server; it carries both the type and the level passed
            // in.
            var cfgId = GetJiYiCfgId(jiYiId, level);

            request.JiYiId = cfgId;

            OnlineMgr.Ins.Send(req);
        }

        private void OnSJiYiLevelUpgrade(SJiYiUpgrade msg)
        {
            if (msg.ActionResult)
            {
                // Only a successful reply changes a level; a failed one leaves the levels as they
                // were.
                _mJiYiData.TechLevels[msg.JiYiType] = msg.CurrentLv;

                // Copies into the exposed dictionary, because after a full data reply
                // _mJiYiData.TechLevels and _mTechLevels are separate objects.
                foreach (var kvp in _mJiYiData.TechLevels)
                {
                    _mTechLevels[kvp.Key] = kvp.Value;
                }
            }

            // Both notifications fire even when the upgrade failed.
            if (RoleEvent.JiYiLevelChanged != null)
            {
                RoleEvent.JiYiLevelChanged(msg);
            }
            if (SJiYiUpgradeEvent != null)
            {
                SJiYiUpgradeEvent(msg);
            }
        }

        public void OnUpdateJiYiData(SJiYiData msg)
        {
            // The incoming message replaces the stored one. Its levels are then copied key by key,
            // so holders of TechLevels see the new values. Keys missing from the message keep
            // their old level.
            _mJiYiData = msg;
            foreach (var kvp in _mJiYiData.TechLevels)
            {
                _mTechLevels[kvp.Key] = kvp.Value;
            }
            if (SJiYiSuoInfoEvent != null)
            {
                SJiYiSuoInfoEvent(_mJiYiData);
            }
        }



        public void GetJiYiSuoInfo(GameServer.Proto.Protocol.JiYiSuo.CJiYiData request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Wraps the protocol request in its network message. The server's answer comes back
            // through OnUpdateJiYiData.
            var cjiYiData = new Assets.Scripts.NetMsg.JiYiSuo.CJiYiData();
            cjiYiData.SetData(request);
            OnlineMgr.Ins.Send(cjiYiData);
        }

        /// <summary>
        /// 通过科技ID获取科技加成的效果(倍数)
        /// </summary>
        /// <returns></returns>
        // {GONG_JI, 0.02} => 攻击力为原来的1.02倍
        public float GetJiYiEffectByType(EnumJiYiType jiYiType)
        {
            // Rebuilds the whole effect dictionary on each call. An unknown type logs an error and
            // returns 0.
            var jiyiDic = GetJiYiEffects();
            if (jiyiDic.ContainsKey(jiYiType))
            {
                return jiyiDic[jiYiType];
            }

            GameDebug.LogError("error, EnumJiYiType:" + jiYiType);
            return 0.0f;
        }

        public int GetJiYiLevel(EnumJiYiType jiYiType)
        {
            int jiYiLevel = 0;
            // An unknown type leaves jiYiLevel at its default of 0.
            TechLevels.TryGetValue(jiYiType, out jiYiLevel);
            return jiYiLevel;
        }

        public void UpgradeJiYi(GameServer.Proto.Protocol.JiYiSuo.CJiYiUpgrade request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            var jiyiUpdateData = new Assets.Scripts.NetMsg.JiYiSuo.CJiYiUpgrade();
            jiyiUpdateData.SetData(request);
            OnlineMgr.Ins.Send(jiyiUpdateData);
        }

        /// <summary>
        /// Removes the handlers added in Init and empties both dictionaries. Before the first
        /// server reply they are the same object, so it may be cleared twice.
        /// </summary>
        public void Release()
        {
            MsgEx<SJiYiData>.handler -= OnUpdateJiYiData;
            MsgEx<SJiYiUpgrade>.handler -= OnSJiYiLevelUpgrade;

            if (_mTechLevels != null)
            {
                _mTechLevels.Clear();
                _mTechLevels = null;
            }

            if (_mJiYiData != null)
            {
                _mJiYiData.TechLevels.Clear();
                _mJiYiData.TechLevels = null;
                _mJiYiData = null;
            }
        }
    }
}
