/*
 * Config rows for cards. CardCfg parses the columns shared by heroes and NPCs, HeroCfg appends
 * hero-only columns and group/quality lookups, NpcCfg adds only its file path, and CardsCfg merges
 * both loaded tables into one id map. HeroModelCfg parses the model and presentation row that a
 * card points to by ModelId. All parsing goes through String2Item with a shared cursor idx, so a
 * subclass calls the base first and reads its columns in file order. Lookups read the static
 * CfgGenericity stores, so the tables must be loaded, and MergeCardCfg run, before the getters
 * return anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Commom;
using GameServer.Proto.Cfg.Servant;
using UnityEngine;

namespace cfg
{
    /// <summary>
    /// 卡牌（武将与NPC共用的列）：武将表HeroCfg与NPC表NpcCfg都由此派生，CardsCfg合并两表
    /// </summary>
    public class CardCfg : CfgBase
    {
        public string Name;
        public string Desc;
        public int GroupId;
        public int Quality;
        public int StarLevel;
        public int Gender; // 1男 0女
        public EnumZhongZuType ZhongZu;
        public int ModelId;
        public EnumAttackDistanceType AttackDistanceType;
        public int BattlePresetCfgId;
        public int BingZhongDengJi;
        public int InitLevel;
        public int Attack;
        public int Defense;
        public int Hp;
        public float AttackRadius;
        public float ViewRange;
        public float InitCd;
        public float SoldierAttackScale;
        public float SoldierHpScale;
        public int NormalSkill;
        public int InitialPassiveSkill;
        public List<int> Skills;
        public List<int> RushStrategyIds;
        public bool IsVisible;
        public int BasePrice;
        public int BasePriceType;

        /// <summary>
        /// Resolved from the loaded model table on each access; null when ModelId has no row.
        /// </summary>
        public HeroModelCfg HeroModelCfg { get { return CfgGenericity<HeroModelCfg>.Get(ModelId); } }

        /// <summary>
        /// Scans the whole ServantAddsCfg list on each get and returns the first row matching both
        /// star level and quality, or null.
        /// </summary>
        public ServantAddsCfg ServantAdds
        {
            get { return CfgGenericity<ServantAddsCfg>.AllList.Find(s => s.StarLv == StarLevel && s.Quality == Quality); }
        }

        /// <summary>
        /// Builds a new list on each get holding every tie row whose MasterGroupId equals this
        /// card's GroupId; the list is empty when none match.
        /// </summary>
        public List<ServantTieCfg> ServantTies
        {
            get { return CfgGenericity<ServantTieCfg>.AllList.FindAll(s => s.MasterGroupId == GroupId); }
        }

        /// <summary>
        /// Reads 28 cells in order from idx and leaves idx just past them, so a subclass continues
        /// from there. A row shorter than that throws IndexOutOfRangeException.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            GroupId = PublicFun.ToInt32(strArray[idx++]);
            Quality = PublicFun.ToInt32(strArray[idx++]);
            StarLevel = PublicFun.ToInt32(strArray[idx++]);
            Gender = PublicFun.ToInt32(strArray[idx++]);
            // Enum casts keep the integer as is, so a number with no named member still becomes
            // that enum value.
            ZhongZu = (EnumZhongZuType)PublicFun.ToInt32(strArray[idx++]);
            ModelId = PublicFun.ToInt32(strArray[idx++]);
            AttackDistanceType = (EnumAttackDistanceType)PublicFun.ToInt32(strArray[idx++]);
            BattlePresetCfgId = PublicFun.ToInt32(strArray[idx++]);
            BingZhongDengJi = PublicFun.ToInt32(strArray[idx++]);
            InitLevel = PublicFun.ToInt32(strArray[idx++]);
            Attack = PublicFun.ToInt32(strArray[idx++]);
            Defense = PublicFun.ToInt32(strArray[idx++]);
            Hp = PublicFun.ToInt32(strArray[idx++]);
            AttackRadius = PublicFun.ToFloat(strArray[idx++]);
            ViewRange = PublicFun.ToFloat(strArray[idx++]);
            InitCd = PublicFun.ToFloat(strArray[idx++]);
            SoldierAttackScale = PublicFun.ToFloat(strArray[idx++]);
            SoldierHpScale = PublicFun.ToFloat(strArray[idx++]);
            NormalSkill = PublicFun.ToInt32(strArray[idx++]);
            InitialPassiveSkill = PublicFun.ToInt32(strArray[idx++]);
            Skills = CfgRead.Ints(strArray[idx++]);
            RushStrategyIds = CfgRead.Ints(strArray[idx++]);
            IsVisible = CfgRead.Bool(strArray[idx++]);
            BasePrice = PublicFun.ToInt32(strArray[idx++]);
            BasePriceType = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    /// <summary>
    /// 武将组合加成：与HeroGroupId组的武将一同出战时PropertyType加PropertyAdd
    /// </summary>
    public class CombineHeroContext
    {
        public int HeroGroupId;
        public ArmyPropertyType PropertyType;
        public float PropertyAdd;
    }

    public class HeroCfg : CardCfg
    {
        public const string Path = "HeroCfg.CSV";
        public int DNAId;
        public int DNANum;
        public int BuyPrice;
        public List<CombineHeroContext> CombineHeroContexts = new List<CombineHeroContext>();

        /// <summary>
        /// Continues after the 28 base cells with three ints and one combo cell, so a hero row
        /// needs 32 cells.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            base.String2Item(strArray, ref idx);
            DNAId = PublicFun.ToInt32(strArray[idx++]);
            DNANum = PublicFun.ToInt32(strArray[idx++]);
            BuyPrice = PublicFun.ToInt32(strArray[idx++]);
            // 组合：组ID*属性类型*加成|...
            foreach (string s in strArray[idx++].Split('|'))
            {
                string[] p = s.Split('*');
                if (p.Length == 3)
                {
                    CombineHeroContexts.Add(new CombineHeroContext { HeroGroupId = PublicFun.ToInt32(p[0]), PropertyType = (ArmyPropertyType)PublicFun.ToInt32(p[1]), PropertyAdd = PublicFun.ToFloat(p[2]) });
                }
            }
        }

        public static HeroCfg Get(int id)
        {
            return CfgGenericity<HeroCfg>.Get(id);
        }

        // 同组武将的配置ID，按品质从低到高
        public static List<int> GetGroupHeroCfgIds(int groupId)
        {
            return CfgGenericity<HeroCfg>.AllList.Where(s => s.GroupId == groupId).OrderBy(s => s.Quality).Select(s => s.CfgId).ToList();
        }

        /// <summary>
        /// Returns 0 for an unknown cfgId. Otherwise it returns the first id of the group list,
        /// which is the lowest quality and may be cfgId itself.
        /// </summary>
        public static int GetLowestQualityCfgId(int cfgId)
        {
            HeroCfg cfg = Get(cfgId);
            return cfg == null ? 0 : GetGroupHeroCfgIds(cfg.GroupId).FirstOrDefault();
        }

        // 下一品质的配置ID，没有则为0
        public static int GetNextQualityHeroCfgId(int cfgId)
        {
            HeroCfg cfg = Get(cfgId);
            HeroCfg next = cfg == null ? null : CfgGenericity<HeroCfg>.AllList.Find(s => s.GroupId == cfg.GroupId && s.Quality == cfg.Quality + 1);
            return next == null ? 0 : next.CfgId;
        }

        /// <summary>
        /// Returns the highest quality row of the group; among equal top qualities the last loaded
        /// wins, since the sort is stable. Null for an unknown cfgId.
        /// </summary>
        public static HeroCfg GetMAXQualityCfg(int cfgId)
        {
            HeroCfg cfg = Get(cfgId);
            return cfg == null ? null : CfgGenericity<HeroCfg>.AllList.Where(s => s.GroupId == cfg.GroupId).OrderBy(s => s.Quality).LastOrDefault();
        }

        // 与本武将有组合关系的其它武将组
        public static List<int> GetMeCombineHeroGroup(int heroCfgId)
        {
            int groupId = Get(heroCfgId).GroupId;
            List<int> groups = new List<int>();
            foreach (HeroCfg cfg in CfgGenericity<HeroCfg>.AllList)
            {
                // For example, with this hero in group 3, a group 8 hero whose combos include
                // group 3 adds 8 once, while other group 3 heroes are skipped.
                if (cfg.GroupId != groupId && !groups.Contains(cfg.GroupId) && cfg.CombineHeroContexts.Exists(s => s.HeroGroupId == groupId))
                {
                    groups.Add(cfg.GroupId);
                }
            }
            return groups;
        }
    }

    public class NpcCfg : CardCfg
    {
        public const string Path = "NpcCfg.CSV";
    }

    /// <summary>
    /// 武将与NPC合并后的卡牌表
    /// </summary>
    public static class CardsCfg
    {
        /// <summary>
        /// Shared static state, filled only by MergeCardCfg and read by Get and GetAllList.
        /// </summary>
        static readonly Dictionary<int, CardCfg> mAll = new Dictionary<int, CardCfg>();
        static readonly List<CardCfg> mAllList = new List<CardCfg>();

        /// <summary>
        /// Rebuilds from the currently loaded hero and NPC tables, so call it after both loads and
        /// again after reloading either. Heroes come first, so on a shared CfgId the NPC row wins
        /// in the map while both stay in the list.
        /// </summary>
        public static void MergeCardCfg()
        {
            mAll.Clear();
            mAllList.Clear();
            foreach (CardCfg cfg in CfgGenericity<HeroCfg>.AllList.Cast<CardCfg>().Concat(CfgGenericity<NpcCfg>.AllList))
            {
                mAll[cfg.CfgId] = cfg;
                mAllList.Add(cfg);
            }
        }

        /// <summary>
        /// Null for an unknown id, including before MergeCardCfg has run.
        /// </summary>
        public static CardCfg Get(int id)
        {
            CardCfg cfg;
            mAll.TryGetValue(id, out cfg);
            return cfg;
        }

        /// <summary>
        /// Returns the live list, so callers see later merges and share any changes made to it.
        /// </summary>
        public static List<CardCfg> GetAllList()
        {
            return mAllList;
        }
    }

    public static class HeroCfgs
    {
        public static List<HeroCfg> AllList { get { return CfgGenericity<HeroCfg>.AllList; } }
    }

    public class HeroModelCfg : CfgBase
    {
        public const string Path = "HeroModelCfg.CSV";
        public string headAtlas;
        public string headSprite;
        public string HeroModelResource;
        public string SoldierModelResource;
        public float HeroModelScale;
        public float SoldierModelScale;
        public float HeroModelShadowSize;
        public float SoldierModelShadowSize;
        public float UiModelScale;
        public Vector3 UiModelRotation;
        public float UiModelHeightOffset;
        public float UiBuZhenModelScale;
        public bool IsOptimizer;
        public float ColliderRadiusHero;
        public float ColliderRadiusSoldier;
        public BulletTypeEnum BulletType;
        public string ActiveSkillResource;
        public float ActiveSkillResourceScale;
        public float DelayPiaoXue;
        public int SoundHero;
        public int SoundNormalAttack2;
        public int SoundDie;
        public int SoundBackup;
        public string card;

        /// <summary>
        /// Reads 25 cells; the rotation cell becomes one Vector3.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            headAtlas = PublicFun.ToString(strArray[idx++]);
            headSprite = PublicFun.ToString(strArray[idx++]);
            HeroModelResource = PublicFun.ToString(strArray[idx++]);
            SoldierModelResource = PublicFun.ToString(strArray[idx++]);
            HeroModelScale = PublicFun.ToFloat(strArray[idx++]);
            SoldierModelScale = PublicFun.ToFloat(strArray[idx++]);
            HeroModelShadowSize = PublicFun.ToFloat(strArray[idx++]);
            SoldierModelShadowSize = PublicFun.ToFloat(strArray[idx++]);
            UiModelScale = PublicFun.ToFloat(strArray[idx++]);
            // 旋转：x*y*z
            string[] r = strArray[idx++].Split('*');
            // A cell that doesn't split into exactly three parts, such as an empty one, gives
            // Vector3.zero. For example, "0*180*0" gives (0, 180, 0).
            UiModelRotation = r.Length == 3 ? new Vector3(PublicFun.ToFloat(r[0]), PublicFun.ToFloat(r[1]), PublicFun.ToFloat(r[2])) : Vector3.zero;
            UiModelHeightOffset = PublicFun.ToFloat(strArray[idx++]);
            UiBuZhenModelScale = PublicFun.ToFloat(strArray[idx++]);
            IsOptimizer = CfgRead.Bool(strArray[idx++]);
            ColliderRadiusHero = PublicFun.ToFloat(strArray[idx++]);
            ColliderRadiusSoldier = PublicFun.ToFloat(strArray[idx++]);
            BulletType = (BulletTypeEnum)PublicFun.ToInt32(strArray[idx++]);
            ActiveSkillResource = PublicFun.ToString(strArray[idx++]);
            ActiveSkillResourceScale = PublicFun.ToFloat(strArray[idx++]);
            DelayPiaoXue = PublicFun.ToFloat(strArray[idx++]);
            SoundHero = PublicFun.ToInt32(strArray[idx++]);
            SoundNormalAttack2 = PublicFun.ToInt32(strArray[idx++]);
            SoundDie = PublicFun.ToInt32(strArray[idx++]);
            SoundBackup = PublicFun.ToInt32(strArray[idx++]);
            card = PublicFun.ToString(strArray[idx++]);
        }

        public static HeroModelCfg Get(int id)
        {
            return CfgGenericity<HeroModelCfg>.Get(id);
        }
    }
}
