/*
 * Models one hero card and recomputes its stats from config, bonuses, equipment and servants. Init
 * is the central step: it zeroes FixedAdd and PercentAdd, adds marriage, friendship and clan-skill
 * percentages, then calls base.Init with the card config and level. Every constructor,
 * RefreshCardInfo and the private clone constructor lead into it. ServantsAddAttr, reached through
 * the InitServantAdds override, adds each servant's contribution from the Servants dictionary, and
 * InitEquipmentProperty folds in equipment from FormationMgr. The AsServant and MaidShiQi methods
 * compute the same servant bonuses from the servant's side, finding the master through HeroMgr.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Equipment;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using cfg;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using UnityEngine;

public class HeroInfo : ArmyBase
{
    /// <summary>
    /// Copied from the registered hero by the clone constructor; ServantsAddAttr reads the ShenYi,
    /// XunNv, ZhongCheng and ShiNv entries, and any other key is ignored there.
    /// </summary>
    public Dictionary<EnumServantType, HeroInfo> Servants = new Dictionary<EnumServantType, HeroInfo>();
 
    /// <summary>
    /// Fired at the end of every Init; during construction it is still null, so only later
    /// refreshes notify subscribers.
    /// </summary>
    public VoidDelegate OnPropertyChange;
 
    /// <summary>
    /// Keeps the caller's list reference when non-empty, so later edits to that list show up here;
    /// null or empty input is replaced by a copy of the config skills.
    /// </summary>
    public List<int> Skills;
 
    // servant hero info
    public HeroInfo(Troop troop)
    {
        // Heroes built from a Troop get exp 0 and army level and capacity fixed at 1.
        Init(troop.HeroId, troop.CfgId, 0, troop.Level, troop.Skills, 1,1);
    }

    public HeroInfo(Hero hero)
    {
        Init(hero.HeroId, hero.TypeId, hero.Exp, hero.Level, hero.Skills, hero.ArmyLevel, hero.ArmyPeopleCountLevel);
        // Set after Init, which never touches IsLock, so a refresh keeps the lock state.
        IsLock = hero.Locked;
    }

    public HeroInfo(int heroTypeId)
    {
        // An empty skill list makes Init log a warning and fall back to the config skills.
        Init(0, heroTypeId, 0, 1, new List<int>());
    }

    public HeroInfo(int heroTypeId, long id)
    {
        Init(id, heroTypeId, 0, 1, new List<int>());
    }

    /// <summary>
    /// With isClone, servant entries are copied from the hero registered under id before Init runs;
    /// if none is registered it logs and returns without calling Init.
    /// </summary>
    HeroInfo(long id, int cfgId, int exp, int level, List<int> skills, bool isClone = false)
    {
        if (isClone)
        {
            var heroInfo = Singleton<HeroMgr>.Instance.GetHero(id);
            if (heroInfo == null)
            {
                Debug.LogError(string.Format("HeroClone Error!Original Hero (id:{0}.CfgId:{1}) is null", id, cfgId));
                return;
            }

            foreach (var servant in heroInfo.Servants)
            {
                Servants[servant.Key] = servant.Value;
            }
        }

        Init(id, cfgId, exp, level, skills);
    }

    int Exp { get; set; }
    public bool IsLock { get; set; }
    public HeroInfo Master { get; set; }
    public int ArmyLevel { get; set; }
    public int ArmyCapacity { get; set; }

    public bool IsMaxQuality
    {
        get
        {
            // Example: if configs sharing this GroupId have qualities 3, 5 and 7, only a quality
            // of 7 or more returns true.
            return Cfg.Quality >= CfgGenericity<HeroCfg>.AllList.FindAll(t => t.GroupId == Cfg.GroupId).Max(t => t.Quality);
        }
    }

    public EnumHeroStatus Status { get; set; }
    public int MarriageLevel { get; set; }
    public int FriendShipLevel { get; set; }
    public Dictionary<int, int> ItemsClanSkill { get; set; }


    //强制克隆
    public static HeroInfo Clone(long heroId, int cfgId, int level)
    {
        // Exp and skills come from the registered hero, while cfgId and level come from the
        // arguments; an unregistered id yields null.
        HeroInfo orginHeroInfo = Singleton<HeroMgr>.Instance.GetHero(heroId);
        if (orginHeroInfo != null)
        {
            HeroInfo heroInfo = new HeroInfo(heroId, cfgId, orginHeroInfo.Exp, level, orginHeroInfo.Skills, true);
            return heroInfo;
        }
        GameDebug.LogError("heroInfo clone error. can't find hero , hero id: " + heroId + ", cfgId : " + cfgId + ", level: " + level);
        return null;
    }

    public void RefreshCardInfo(int exp, int level, int cfgId, List<int> skills, int armyLevel,int armyCapacity)
    {
        Init(Id, cfgId, exp, level, skills, armyLevel, armyCapacity);
    }

    /// <summary>
    /// Re-runs Init with the stored values so changed marriage, friendship or clan-skill levels
    /// take effect, then refreshes Master the same way.
    /// </summary>
    public override void RefreshCardInfo()
    {
        RefreshCardInfo(Exp, Level, CfgId, Skills,ArmyLevel,ArmyCapacity);
        if(Master!=null)
            Master.RefreshCardInfo();
    }

    protected override IEnumerable<int> GetPasssiveSkills()
    {
        var skills = new List<int>();
        // A result that is already a List<Equipment> is used as is; otherwise the lookup is called
        // again and copied with ToList.
        var equips = (Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(Id, EnumItemType.Equipment) as List<Equipment>) ??
                  Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(Id, EnumItemType.Equipment).ToList();
        equips.ForEach(s =>
        {
            var equip = CfgGenericity<EquipmentCfg>.Get(s.CfgId);
            // Only equipment whose PrivilegeHeroGroupId matches this hero's group adds its
            // Privilege skill id.
            if (equip.PrivilegeHeroGroupId == Cfg.GroupId)
                skills.Add(equip.Privilege);
        });
        return skills;
    }

    void Init(long id, int cfgId, int exp, int level, List<int> skills, int armyLevel = 1, int armyCapacity=1)
    {
        // Clearing first keeps repeated Init calls from piling up bonuses; ChangeInitCd(0) runs
        // once per FixedAdd element.
        for (int i = 0; i < FixedAdd.Length; i++)
        {
            FixedAdd[i] = 0;
            ChangeInitCd(0);
        }
        for (int i = 0; i < PercentAdd.Length; i++)
        {
            PercentAdd[i] = 0f;
        }
        var cardCfg = CardsCfg.Get(cfgId);
        //婚姻属性
        if (MarriageLevel != 0)
        {
            // MarriageLevel, FriendShipLevel and ItemsClanSkill are read here, so they must be set
            // before RefreshCardInfo; a level of 0 skips the lookup, as does a missing config.
            var marriageLevelCfg = CfgGenericity<MarriageLevel>.Get(MarriageLevel);
            if (marriageLevelCfg != null)
            {
                foreach (var addCfg in marriageLevelCfg.lstPro)
                {
                    // Entries with ProType 0 add nothing.
                    if (addCfg.ProType == 0)
                        continue;
                    addPercent((ArmyPropertyType) addCfg.ProType, addCfg.AddRatio);
                }
            }
        }

        if (FriendShipLevel != 0)
        {
            var friendShipLevelCfg = CfgGenericity<FriendShipLevel>.Get(FriendShipLevel);
            if (friendShipLevelCfg != null)
            {
                addPercent(ArmyPropertyType.ArmyPropertyAttack, friendShipLevelCfg.PerAtt);
                addPercent(ArmyPropertyType.ArmyPropertyDefense, friendShipLevelCfg.PerDef);
                addPercent(ArmyPropertyType.ArmyPropertyHPMax, friendShipLevelCfg.PerHp);
            }
        }

        if (ItemsClanSkill != null)
        {
            foreach (var item in ItemsClanSkill)
            {
                // The clan skill config id is built from the skill key and its level; ids with no
                // config are skipped.
                var cfgClanSkill = CfgGenericity<ClanSkillCfg>.Get(ClanSkillCfg.ConvClanSkillID(item.Key, item.Value));
                if (cfgClanSkill == null)
                    continue;

                addPercent((ArmyPropertyType)cfgClanSkill.PropertyID, cfgClanSkill.Ratio);
            }
        }

        base.Init(id, cardCfg, level, RoleMgr.GetJiYiAddition, RoleMgr.GetCombineHeroEffectAddtion);
        // These are assigned only after base.Init returns.
        ArmyLevel = armyLevel;
        ArmyCapacity = armyCapacity;
        Exp = exp;
        if (skills == null || skills.Count == 0)
        {
            Debug.LogWarning("skill is null?  cfgId: " + cfgId + ", heroId: " + Id);
            // Copied so that later edits to Skills do not change the shared config list.
            Skills = new List<int>(_cfg.Skills);
        }
        else
        {
            Skills = skills;
        }
        if (OnPropertyChange != null)
        {
            OnPropertyChange();
        }
    }

    public void SetExp(int exp, int level)
    {
        // Changes Level and Exp without calling Init, so stats stay stale until RefreshCardInfo;
        // it raises heroPropsChanged, not OnPropertyChange.
        int lastLevel = Level;
        if (lastLevel != level)
        {
            Level = level;
        }
        Exp = exp;
        if (HeroEvent.heroPropsChanged != null)
            HeroEvent.heroPropsChanged(this);
    }

    public override void InitEquipmentProperty()
    {
        var equips = Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(Id, EnumItemType.Equipment);
        foreach (var equip in equips)
        {
            // Example: AddProVal 100, ExtraAttributePercent 0.2, upgrade Per 0.1 and Add 15 give
            // 15 + RoundToInt(100 × 1.3) = 145 for that property.
            var effectivePer = 1f;
            var cfg = equip.EquipmentCfg;
            // Equipment without a config contributes nothing.
            if (cfg != null)
            {
                if (cfg.PrivilegeHeroGroupId == Cfg.GroupId)
                {
                    //改成假定武将属性成长与武将自己的紫装属性成长相同
                    effectivePer += (float)cfg.ExtraAttributePercent;
                }

                if (equip.Level > 0)
                {
                    // Level 0 skips the upgrade table; higher levels index UpgradeCfgs by the
                    // equipment level.
                    effectivePer += cfg.UpgradeCfgs[equip.Level].Per;
                    BaseEquipmentEffectValue[cfg.ProType] += cfg.UpgradeCfgs[equip.Level].Add;
                }
                BaseEquipmentEffectValue[cfg.ProType] += Mathf.RoundToInt(cfg.AddProVal * effectivePer);
            }
        }
    }

    protected override void InitServantAdds()
    {
        ServantsAddAttr();
    }

    #region 侍女影响
    public int CfgId
    {
        get { return Cfg.CfgId; }
    }

    float ShiNvAddShiQi(HeroInfo shiNvInfo)
    {
        // Example: MaidServantAdds 10 and a tie Add of 0.5 give 10 + 5 = 15.
        return ShiNvAddShiQiBase(shiNvInfo) + ShiNvAddShiQiExtra(shiNvInfo);
    }

    int ShiNvAddShiQiBase(HeroInfo shiNvInfo)
    {
        return shiNvInfo.Cfg.ServantAdds.MaidServantAdds;
    }

    float ShiNvAddShiQiExtra(HeroInfo shiNvInfo)
    {
        var servantTie = GetJiBanCfg(shiNvInfo.Cfg.GroupId);
        return servantTie == null ? 0 : servantTie.Add * ShiNvAddShiQiBase(shiNvInfo);
    }

    ServantTieCfg GetJiBanCfg(int fuJiangGroupId)
    {
        // Looks in this hero's (the master's) tie list; null when the servant's group has no tie.
        return Cfg.ServantTies.Find(s => s.ServantGroupId == fuJiangGroupId);
    }

    void ServantsAddAttr()
    {
        //神医增加武力
        if (Servants.ContainsKey(EnumServantType.ShenYi))
        {
            // Each servant type is applied only when present.
            var shenyiInfo = Servants[EnumServantType.ShenYi];
            ServantAdds[(int) ArmyPropertyType.ArmyPropertyAttack] +=
                ServantAdd(EnumServantType.ShenYi, ArmyPropertyType.ArmyPropertyAttack, shenyiInfo);
        }

        //迅猛增加防御
        if (Servants.ContainsKey(EnumServantType.XunNv))
        {
            var xunmengInfo = Servants[EnumServantType.XunNv];
            ServantAdds[(int) ArmyPropertyType.ArmyPropertyDefense] +=
                ServantAdd(EnumServantType.XunNv, ArmyPropertyType.ArmyPropertyDefense, xunmengInfo);
        }
        //忠心增加生命
        if (Servants.ContainsKey(EnumServantType.ZhongCheng))
        {
            var zhongchengInfo = Servants[EnumServantType.ZhongCheng];
            ServantAdds[(int) ArmyPropertyType.ArmyPropertyHp] +=
                ServantAdd(EnumServantType.ZhongCheng, ArmyPropertyType.ArmyPropertyHp, zhongchengInfo);
        }
        // 侍女增加士气
        if (Servants.ContainsKey(EnumServantType.ShiNv))
        {
            var shiNvInfo = Servants[EnumServantType.ShiNv];
            // Rounded up before being passed to ChangeInitCd, so 12.1 becomes 13.
            var shiqi = Mathf.CeilToInt(ShiNvAddShiQi(shiNvInfo));
            Debug.Log("侍女增加的初始士气:" + shiqi);
            ChangeInitCd(shiqi);
        }
    }


    int ServantAdd(EnumServantType type, ArmyPropertyType propertyType, HeroInfo fuJiangInfo)
    {
        // Rounding happens once on the sum. Example: ratio 205, v 0.1 gives 20.5; a tie Add of 0.5
        // adds 10.25; 30.75 rounds up to 31.
        return Mathf.CeilToInt(ServantAddBase(type, propertyType, fuJiangInfo) + ServantAddExtra(type, propertyType, fuJiangInfo));
    }

    float ServantAddBase(EnumServantType type, ArmyPropertyType propertyType, HeroInfo fuJiangInfo)
    {
        var servantAdd = fuJiangInfo.Cfg.ServantAdds;
        // The enum name selects a property by reflection, e.g. ShenYi looks up
        // "ShenYiServantAdds"; types with no such property add 0.
        string propertyName = string.Format("{0}ServantAdds", type.ToString().Split('.').LastOrDefault());
        var p = servantAdd.GetType().GetProperty(propertyName);
        if (p == null)
            return 0;
        // The servant's current property value is truncated to int before use as the multiplier.
        float ratio = (int) fuJiangInfo.getValue(propertyType);
        // The property must hold a float, because the boxed value is unboxed straight to float.
        float v = (float) p.GetValue(fuJiangInfo.Cfg.ServantAdds, null);
        return v * ratio;
    }

    float ServantAddExtra(EnumServantType type, ArmyPropertyType propertyType, HeroInfo fuJiangInfo)
    {
        var servantTie = GetJiBanCfg(fuJiangInfo.Cfg.GroupId);
        return servantTie == null ? 0 : ServantAddBase(type, propertyType, fuJiangInfo) * servantTie.Add;
    }

    public bool IsJiBan(HeroInfo fuJiangInfo)
    {
        return Cfg.ServantTies.Exists(s => s.ServantGroupId == fuJiangInfo.Cfg.GroupId);
    }

    /// <summary>
    /// Called on the maid with the master's id; mirrors ShiNvAddShiQi, but a master not registered
    /// in HeroMgr gives no extra.
    /// </summary>
    public float OriginalShiQi(long masterId)
    {
        return MaidShiQiBase() + MaidShiQiExtra(masterId);
    }

    public int MaidShiQiBase()
    {
        return Cfg.ServantAdds.MaidServantAdds;
    }

    public float MaidShiQiExtra(long masterId)
    {
        var servantTie = GetMasterTie(masterId);
        return servantTie == null ? 0 : servantTie.Add*MaidShiQiBase();
    }

    ServantTieCfg GetMasterTie(long masterId)
    {
        // Finds the master through HeroMgr, then searches the master's ties for this hero's group.
        var masterInfo = Singleton<HeroMgr>.Instance.GetHero(masterId);
        return masterInfo == null
            ? null
            : masterInfo.Cfg.ServantTies.Find(s => s.ServantGroupId == Cfg.GroupId);
    }

    /// <summary>
    /// Mirrors ServantAdd from the servant's side, but uses BaseValue instead of getValue and
    /// returns an unrounded float.
    /// </summary>
    public float AsServantAdd(EnumServantType type, ArmyPropertyType propertyType, long masterId)
    {
        return AsServantAddBase(type, propertyType) + AsServantAddExtra(type, propertyType, masterId);
    }

    public float AsServantAddBase(EnumServantType type, ArmyPropertyType propertyType)
    {
        var servantAdd = Cfg.ServantAdds;
        string propertyName = string.Format("{0}ServantAdds", type.ToString().Split('.').LastOrDefault());
        var p = servantAdd.GetType().GetProperty(propertyName);
        if (p == null)
            return 0;
        return (float)p.GetValue(Cfg.ServantAdds, null) * BaseValue[(int)propertyType];
    }

    public float AsServantAddExtra(EnumServantType type, ArmyPropertyType propertyType, long masterId)
    {
        var servantTie = GetMasterTie(masterId);
        return servantTie == null ? 0 : AsServantAddBase(type, propertyType) * servantTie.Add;
    }
    #endregion

    public float GetHeroProp(ArmyPropertyType propType)
    {
        float val = 0;
        // Property types whose int value exceeds 24 return 0.
        if ((int)propType <= 24)
        {
            val = getValue(propType);
        }
        return val;
    }

    public int GetArmyProp(ArmyPropertyType propType, int armyLevel = 0)
    {
        return 0;
    }
    #region 客户端调用接口(放到BattleCardInfo中更合适)
    public string ArmyIcon
    {
        get
        {
            return string.Empty;
        }
    }

    public string ArmyName
    {
        get
        {
            return string.Empty;
        }
    }

    public string ArmyDesc
    {
        get
        {
            return "未配置";
        }
    }

    //基础卡牌数据(旧版本写作 hero.Base.Xxx)
    public HeroInfo Base { get { return this; } }

    public string GetPrintInfo()
    {
        // Compact one-line summary of id, config, name, level and status.
        return string.Format("id:{0} cfgId:{1} name:{2} lv:{3} status:{4}", Id, CfgId, Name, Level, Status);
    }

    public int NextDNANum
    {
        get
        {
            // Quality 7 returns -1. Otherwise it returns the DNANum of config CfgId + 1, so the
            // next stage must have the next id; a missing config logs an error and returns 1.
            if (Cfg.Quality == 7)
            {
                return -1;
            }

            var nextHeroInfo = CfgGenericity<HeroCfg>.Get(CfgId + 1);
            if (nextHeroInfo == null)
            {
                Debug.LogError("wrong cfgId");
                return 1;
            }

            return nextHeroInfo.DNANum;
        }
    }

    #endregion
}
