/*
 * Parses active and normal skill rows, attaching SkillBaseCfg and SkillBuffCfg objects through
 * ReadBasesAndBuffs while each row is read, and merges active, passive and normal skills into one
 * id-keyed table. MergeSkillCfg must run after all three skill tables are loaded; before that, and
 * for unknown ids, SkillCfgs.Get returns null. The file also holds row types for battle effects,
 * squad presets, monster line-ups and terrain, and MonsterCfg parses its army cells through
 * ReadArmys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cfg
{
    public class ActiveSkillCfg : SkillCfg
    {
        public const string Path = "ActiveSkillCfg.CSV";
        public float Cd;
        public string TargetEnemyEffect;
        public float TargetEnemyEffectScale;
        public string TargetFriendEffect;
        public float TargetFriendEffectScale;
        public int TargetSound;
        public bool Vibrate;
        public string SkillTypeAtlas;
        public string SkillTypeSprite;
        public float SecondStageEffectDuration;
        public bool Direction;
        public bool IsFirstPositionShowEffect;
        //表里没有的两列(ActionPerformActivSkill): 技能名提示的额外时长, 第二段特效的开始偏移
        public float PromptTime;
        public float SecondStageEffectPlayTime;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            Level = PublicFun.ToInt32(strArray[idx++]);
            SkillQuality = (SkillQuality)PublicFun.ToInt32(strArray[idx++]);
            ActionEffect = (SkillActionEffect)PublicFun.ToInt32(strArray[idx++]);
            // Flag takes the skill's own id; no column supplies it.
            Flag = CfgId;
            Cd = PublicFun.ToFloat(strArray[idx++]);
            // Consumes exactly six cells, three base ids then three buff ids, between Cd and the
            // effect columns, so a row is 24 cells in all.
            SkillCfgs.ReadBasesAndBuffs(this, strArray, ref idx);
            TargetEnemyEffect = PublicFun.ToString(strArray[idx++]);
            TargetEnemyEffectScale = PublicFun.ToFloat(strArray[idx++]);
            TargetFriendEffect = PublicFun.ToString(strArray[idx++]);
            TargetFriendEffectScale = PublicFun.ToFloat(strArray[idx++]);
            TargetSound = PublicFun.ToInt32(strArray[idx++]);
            Vibrate = CfgRead.Bool(strArray[idx++]);
            SkillTypeAtlas = PublicFun.ToString(strArray[idx++]);
            SkillTypeSprite = PublicFun.ToString(strArray[idx++]);
            SecondStageEffectDuration = PublicFun.ToFloat(strArray[idx++]);
            Direction = CfgRead.Bool(strArray[idx++]);
            IsFirstPositionShowEffect = CfgRead.Bool(strArray[idx++]);
        }
    }

    public class NormalSkillCfg : SkillCfg
    {
        public const string Path = "NormalSkillCfg.CSV";

        /// <summary>
        /// Reads nine cells: id, name, action effect and the six base/buff ids; Desc, Level and
        /// SkillQuality keep their default values.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            ActionEffect = (SkillActionEffect)PublicFun.ToInt32(strArray[idx++]);
            Flag = CfgId;
            SkillCfgs.ReadBasesAndBuffs(this, strArray, ref idx);
        }
    }

    /// <summary>
    /// 主动、被动、普通技能合并后的技能表
    /// </summary>
    public static class SkillCfgs
    {
        /// <summary>
        /// Static and filled only by MergeSkillCfg, so every caller in the process shares one
        /// table.
        /// </summary>
        static readonly Dictionary<int, SkillCfg> mAll = new Dictionary<int, SkillCfg>();

        public static void MergeSkillCfg()
        {
            // Cleared first so that a merge after a reload drops ids that no longer exist.
            mAll.Clear();
            foreach (SkillCfg cfg in CfgGenericity<ActiveSkillCfg>.AllList.Cast<SkillCfg>()
                .Concat(CfgGenericity<PassiveSkillCfg>.AllList).Concat(CfgGenericity<NormalSkillCfg>.AllList))
            {
                // Indexer assignment, so a duplicate CfgId does not throw and the later table wins
                // in the order active, passive, normal; id 500 present in both ActiveSkillCfg and
                // NormalSkillCfg ends up as the NormalSkillCfg row.
                mAll[cfg.CfgId] = cfg;
            }
        }

        public static SkillCfg Get(int id)
        {
            SkillCfg cfg;
            // An unknown id yields null rather than an exception; CardBase.Init relies on this and
            // filters the nulls with OfType.
            mAll.TryGetValue(id, out cfg);
            return cfg;
        }

        public static List<SkillCfg> GetAllList()
        {
            // Builds a new list on each call, so callers may change it without affecting the
            // table.
            return mAll.Values.ToList();
        }

        // 3个技能基础ID，再3个BUFF ID（0为空）
        internal static void ReadBasesAndBuffs(SkillCfg cfg, string[] strArray, ref int idx)
        {
            // Always reads all six cells even when an id resolves to nothing, keeping later
            // columns aligned; unresolved ids are skipped, so each list gets zero to three entries
            // in column order. Bases 101,0,0 and buffs 0,7,0 give one base (101) and one buff (7)
            // when those ids exist.
            for (int i = 0; i < 3; i++)
            {
                // Lookups run while the row is parsed, so only SkillBaseCfg and SkillBuffCfg rows
                // already loaded at that moment can be attached.
                SkillBaseCfg b = CfgGenericity<SkillBaseCfg>.Get(PublicFun.ToInt32(strArray[idx++]));
                if (b != null)
                {
                    cfg.SkillBases.Add(b);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                SkillBuffCfg b = CfgGenericity<SkillBuffCfg>.Get(PublicFun.ToInt32(strArray[idx++]));
                if (b != null)
                {
                    cfg.SkillBuffs.Add(b);
                }
            }
        }
    }

    /// <summary>
    /// 效果ID对应的效果类名（EffectManager注册的类）
    /// </summary>
    public class BattleEffectCfg : CfgBase
    {
        public const string Path = "BattleEffectCfg.CSV";
        public string ClassName;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Trimmed so that stray spaces around the class name in the cell do not become part of
            // it.
            ClassName = strArray[idx++].Trim();
        }

        public static Dictionary<int, BattleEffectCfg> GetAll()
        {
            return CfgGenericity<BattleEffectCfg>.GetAll();
        }
    }

    /// <summary>
    /// 小队阵型：兵数、碰撞半径、士兵相对武将的偏移（x*z|x*z...）
    /// </summary>
    public class BattlePresetCfg : CfgBase
    {
        public const string Path = "BattlePresetCfg.CSV";
        public int MaxNum;
        public float ColliderRadius;
        public float MoveColliderRadius;
        public List<SVector2> BattleArray = new List<SVector2>();

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            MaxNum = PublicFun.ToInt32(strArray[idx++]);
            ColliderRadius = PublicFun.ToFloat(strArray[idx++]);
            MoveColliderRadius = PublicFun.ToFloat(strArray[idx++]);
            foreach (string s in strArray[idx++].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = s.Split('*');
                // The second number of each x*z pair goes into SVector2.y; "0*1.5|-1*0" gives (0,
                // 1.5) and (-1, 0), and an entry without '*' throws IndexOutOfRangeException.
                BattleArray.Add(new SVector2 { x = PublicFun.ToFloat(p[0]), y = PublicFun.ToFloat(p[1]) });
            }
        }
    }

    public class ArmyInfo
    {
        public int ArmyId;
        public int ArmyPos;
    }

    /// <summary>
    /// 怪物阵容：上阵与援军为"NPC ID*站位|..."
    /// </summary>
    public class MonsterCfg : CfgBase
    {
        public const string Path = "MonsterCfg.CSV";
        public List<int> Scenes;
        public List<ArmyInfo> MonsterList;
        public List<ArmyInfo> Backups;
        public BackupsAppearMode BackupsAppearMode;
        public string BackupsAppearArg;
        public string ObstacleRes;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Scenes = CfgRead.Ints(strArray[idx++]);
            MonsterList = ReadArmys(strArray[idx++]);
            Backups = ReadArmys(strArray[idx++]);
            BackupsAppearMode = (BackupsAppearMode)PublicFun.ToInt32(strArray[idx++]);
            BackupsAppearArg = strArray[idx++];
            ObstacleRes = strArray[idx++];
        }

        static List<ArmyInfo> ReadArmys(string cell)
        {
            List<ArmyInfo> list = new List<ArmyInfo>();
            foreach (string s in cell.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = s.Split('*');
                // Entries that do not split into exactly two parts, or whose id part is "0", are
                // dropped; "1001*1|0*2|1002" yields only ArmyId 1001 at ArmyPos 1, and an empty
                // cell yields an empty list.
                if (p.Length == 2 && p[0] != "0")
                {
                    list.Add(new ArmyInfo { ArmyId = PublicFun.ToInt32(p[0]), ArmyPos = PublicFun.ToInt32(p[1]) });
                }
            }
            return list;
        }
    }

    public class TerrainCfg : CfgBase
    {
        public const string Path = "TerrainCfg.CSV";
        public string Resouce;
        public int MusicId;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Resouce = PublicFun.ToString(strArray[idx++]);
            MusicId = PublicFun.ToInt32(strArray[idx++]);
        }
    }
}
