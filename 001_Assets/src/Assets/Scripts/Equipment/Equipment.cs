/*
 * Wraps a server item record with equipment rules read from config tables: level and quality caps,
 * whether an upgrade or an advance is affordable, and attribute values. EquipmentCfg looks up the
 * config by CfgId on each access, so derived properties always follow the current CfgId and Level.
 * The affordability checks read shared state: the role's level and LiangShi from RoleMgr, and
 * owned items from BackpackMgr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Role;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using GameServer.Proto.Cfg.Equip;
using UnityEngine;
using cfg;

namespace Assets.Scripts.Equipment
{
    public class Equipment : SItem
    {
        /// <summary>
        /// Copies the fields of a received SItem. ItemProperties gets a new list holding the same
        /// entries, so adding or removing entries here leaves the source list unchanged.
        /// </summary>
        public Equipment(SItem item)
        {
            Id = item.Id;
            Type = item.Type;
            CfgId = item.CfgId;
            Quality = item.Quality;
            IsUsing = item.IsUsing;
            PrivilegeId = item.PrivilegeId;
            ItemProperties = new List<SItemProperty>();
            item.ItemProperties.ForEach(s =>
            {
                ItemProperties.Add(s);
            });
            
            CurrentExp = item.CurrentExp;
            Level = item.Level;
            
            UseHero = item.UseHero;
        }

        public Equipment()
        {
        }

        /// <summary>
        /// Builds a level 1 equipment from config alone. It gets one property, whose type comes
        /// from ProType and whose amount comes from AddProVal.
        /// </summary>
        public Equipment(int cfgId)
        {
            CfgId = cfgId;
            Level = 1;
            Quality = (EnumItemQuality)CfgGenericity<EquipmentCfg>.Get(CfgId).Quality;
            PrivilegeId = CfgGenericity<EquipmentCfg>.Get(CfgId).Privilege;
            ItemProperties = new List<SItemProperty>();
            var proty = new SItemProperty();
            proty.Amount = CfgGenericity<EquipmentCfg>.Get(CfgId).AddProVal;
            proty.Type = (ArmyPropertyType)CfgGenericity<EquipmentCfg>.Get(CfgId).ProType;
            ItemProperties.Add(proty);
        }

        /// <summary>
        /// Works like the cfgId constructor but keeps the given Id and does not set Level.
        /// </summary>
        public Equipment(int cfgId, long id)
        {
            Id = id;
            CfgId = cfgId;
            Quality = (EnumItemQuality)CfgGenericity<EquipmentCfg>.Get(CfgId).Quality;
            PrivilegeId = CfgGenericity<EquipmentCfg>.Get(CfgId).Privilege;
            ItemProperties = new List<SItemProperty>();
            var proty = new SItemProperty();
            proty.Amount = CfgGenericity<EquipmentCfg>.Get(CfgId).AddProVal;
            proty.Type = (ArmyPropertyType)CfgGenericity<EquipmentCfg>.Get(CfgId).ProType;
            ItemProperties.Add(proty);
        }

        public string PrivilegeHeroName { get { return EquipmentCfg.PrivilegeHeroName; } }

        public string Desc
        {
            get { return CfgGenericity<EquipmentCfg>.Get(CfgId).Desc; }
        }
        
        public string PropDesc
        {
            get 
            {
                var proType = (ArmyPropertyType)EquipmentCfg.ProType; return proType.GetDesc();
            }
        }

        public void GetBorderSprite(out string atlasName, out string spriteName)
        {
            atlasName = "KuangAtlas";
            // The sprite name is the prefix followed by the quality number; quality 3 gives
            // ZhuangBei3.
            spriteName = string.Format("ZhuangBei{0}", (int)Quality);
        }
        
        public void GetBorderSprite2(out string atlasName, out string spriteName)
        {
            atlasName = "KuangAtlas";
            // Uses the same atlas with the other prefix; quality 3 gives WuJiang3.
            spriteName = string.Format("WuJiang{0}", (int)Quality);
        }

        public EquipmentCfg EquipmentCfg { get { return CfgGenericity<EquipmentCfg>.Get(CfgId); } }

        public int ExpTotal
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 是否已满级
        /// </summary>
        public bool IsMaxLv
        {
            get
            {
                // The level cap is the highest key in the config's UpgradeCfgs, not MaxEquipLevel.
                return Level == EquipmentCfg.UpgradeCfgs.Keys.Max();
            }
        }
        
        /// <summary>
        /// 是否属性满值
        /// </summary>
        public bool IsMaxProperty
        {
            get { return ItemProperties[0].Amount == 0; } 
        }

        /// <summary>
        /// 是否已满阶
        /// </summary>
        public bool IsMaxQuality
        {
            get
            {
                // Takes the highest Quality among all configs in the same GroupID; the result is
                // true once this item's quality reaches it.
                var maxQuality = CfgGenericity<EquipmentCfg>.GetAllList().FindAll(t => (t.GroupID == EquipmentCfg.GroupID)).Max(t => t.Quality);
                
                return maxQuality <= (int)Quality;
            }
        }

        /// <summary>
        /// 装备最大等级
        /// </summary>
        public static int MaxEquipLevel
        {
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// 能否升级
        /// </summary>
        public bool CanAddLevel
        {
            get
            {
                if (IsMaxLv)
                {
                    return false;
                }
                // Level 0 can never be upgraded here.
                if (Level == 0)
                {
                    return false;
                }
                // Level must be below the cap set for the role's current level, and LiangShi must
                // cover the next level's cost. For example, Level 5 with a cap of 10 and a level 6
                // cost of 200 fails when LiangShi is 150.
                var canUpLv = Level < CfgGenericity<RoleUpLevelCfg>.Get(Singleton<RoleMgr>.Instance.Level).EquipLevelLimit;

                var needLs = CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(EquipmentCfg.GroupID, Level + 1)).CurrencyCost;

                canUpLv = canUpLv && needLs <= Singleton<RoleMgr>.Instance.LiangShi;

                return canUpLv;
            }
        }

        /// <summary>
        /// 能否进阶
        /// </summary>
        public bool CanAdvance
        {
            get
            {
                if (IsMaxQuality)
                {
                    return false;
                }
               
                // This check comes before the indexer below, which reads the same key.
                if (!Singleton<BackpackMgr>.Instance.Items.ContainsKey(EquipmentCfg.AdvanceGoodId))
                {
                    return false;
                }

                // The current quality maps through Consts.EquipQualityLevel to the level the item
                // must have reached.
                var canEquipUp = Consts.EquipQualityLevel[EquipmentCfg.Quality] <= Level;

                var needLs = Common.GetNextAdvaceEquipmentNum(EquipmentCfg);

                // All conditions must hold: the level, enough advance items in the backpack, and
                // enough LiangShi for AdvanceCost.
                canEquipUp = canEquipUp && needLs <= Singleton<BackpackMgr>.Instance.Items[EquipmentCfg.AdvanceGoodId].Count;

                canEquipUp = canEquipUp && EquipmentCfg.AdvanceCost <= Singleton<RoleMgr>.Instance.LiangShi;
                
                return canEquipUp;
            }
        }

        /// <summary>
        /// 装备的总属性
        /// </summary>
        public int TotalAttrAdd(long heroId)
        {
            // Adds the config base value and the Add of the current level's UpgradeCfgs entry.
            // When the hero's name equals PrivilegeHeroName, it also adds the first property
            // amount times ExtraAttributePercent, rounded; an amount of 120 at 0.25 adds 30.
            var val = EquipmentCfg.AddProVal;
            var lv = EquipmentCfg.UpgradeCfgs[Level].Add;
            var val2 = 0;
            var hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
            var name = hero.Name;
            if(PrivilegeHeroName.Equals(name))
            {
                var percent = CfgGenericity<EquipmentCfg>.Get(CfgId).ExtraAttributePercent;
                val2 = Mathf.RoundToInt((float)(ItemProperties[0].Amount*percent));
            }
            return val + lv + val2;
        }
        
        /// <summary>
        /// 进阶需要突破材料数量
        /// </summary>
        public int AdvacMaterialNeed
        {
            get
            {
                var currentEquip = CfgGenericity<EquipmentCfg>.Get(CfgId);
                // Quality 7 returns -1 and is treated as having no further advance.
                if(currentEquip.Quality == 7)
                {
                    return -1;
                }

                // The next tier is read from CfgId + 1. A missing entry logs an error and returns
                // 1.
                var nextEquip = CfgGenericity<EquipmentCfg>.Get(CfgId + 1);
                
                if (nextEquip == null)
                {
                    Debug.LogError("Wrong cfg id");
                    return 1;
                }
                return nextEquip.AdvanceGoodCount;
            }
        }

        public int TotalProAmount
        {
            get 
            {
                // Gives the value at the current level through the static overload.
                return PropAtLevel(CfgId, Level);
            }
        }

        public static int PropAtLevel(Equipment mequip)
        {
            // Looks up the upgrade row for the group and the item's level; a missing row logs an
            // error and yields 0.
            var cfg = CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(mequip.EquipmentCfg.GroupID, mequip.Level));
            if (cfg == null)
            {
                Debug.LogError(string.Format("Invalid CFGID in EquipUpgradeCfgNew! EquipmentCfg.GroupID:{0} , EquipLevel: {1}",
                    mequip.EquipmentCfg.GroupID, mequip.Level));
                return 0;
            }
            
           
            // With AddProVal 100, Per 0.5 and Add 20, the result is 100 × 1.5 + 20 = 170; the cast
            // to int drops any fraction.
            return (int)(mequip.EquipmentCfg.AddProVal * (cfg.Per + 1) + cfg.Add);

        }

        /// <summary>
        /// Uses the same formula as the overload above, but takes a config id and a level, so it
        /// can price levels the item has not reached.
        /// </summary>
        public static int PropAtLevel(int cfgid, int level)
        {
            var equipCfg = CfgGenericity<EquipmentCfg>.Get(cfgid);
            var cfg = CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(equipCfg.GroupID, level));
            if (cfg == null)
            {
                Debug.LogError(string.Format("Invalid CFGID in EquipUpgradeCfgNew! EquipmentCfg.GroupID:{0} , EquipLevel: {1}",
                    equipCfg.GroupID, level));
                return 0;
            }

            return (int)(equipCfg.AddProVal * (cfg.Per + 1) + cfg.Add);
        }
    }
}
