/*
 * Defines the row types for commander levels, random names, audio, daily resets, chat, login
 * rewards and hero and tech progression. Some tables pack several keys into CfgId through
 * WuJiangShengJiCfg.GetConfigID and DrunkeryRecruitCfg.MakeCfgId, so a lookup must build its id
 * with the same formula. RoleUpLevelCfg.BuildOpenBuildList fills a static building-to-level map
 * and must run after the level rows load. Tables derived from IdOnlyCfg keep their id and skip the
 * rest of each row.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;

namespace cfg
{
    /// <summary>
    /// 指挥官等级：升级经验与各项上限；OpenBuilds为该等级开放的建筑（EnumOpenBuilding|...）
    /// </summary>
    public class RoleUpLevelCfg : CfgBase
    {
        public const string Path = "RoleUpLevelCfg.CSV";
        public int Exp;
        public int HeroLevelLimit;
        public int EquipLevelLimit;
        public int BattleHeroCount;
        public int PowerLimit;
        public List<int> OpenBuilds;

        // 建筑 -> 开放等级
        public static readonly Dictionary<EnumOpenBuilding, int> OpenBuildLevels = new Dictionary<EnumOpenBuilding, int>();

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Exp = PublicFun.ToInt32(strArray[idx++]);
            HeroLevelLimit = PublicFun.ToInt32(strArray[idx++]);
            EquipLevelLimit = PublicFun.ToInt32(strArray[idx++]);
            BattleHeroCount = PublicFun.ToInt32(strArray[idx++]);
            PowerLimit = PublicFun.ToInt32(strArray[idx++]);
            // A blank or "0" cell means this level opens nothing.
            OpenBuilds = CfgRead.Ints(strArray[idx++]);
        }

        /// <summary>
        /// CfgId doubles as the level, so Get(level) returns that level's row.
        /// </summary>
        public static RoleUpLevelCfg Get(int level)
        {
            return CfgGenericity<RoleUpLevelCfg>.Get(level);
        }

        public static void BuildOpenBuildList()
        {
            // Cleared first so a rebuild does not keep entries from an earlier load.
            OpenBuildLevels.Clear();
            foreach (RoleUpLevelCfg cfg in CfgGenericity<RoleUpLevelCfg>.AllList)
            {
                foreach (int b in cfg.OpenBuilds)
                {
                    // Only the first row in AllList order that lists a building is kept: if levels
                    // 3 and 5 both list building 2 and level 3 comes first, the map holds 2 -> 3.
                    // Integers are cast to EnumOpenBuilding without checking that they name a
                    // defined member.
                    if (!OpenBuildLevels.ContainsKey((EnumOpenBuilding)b))
                    {
                        OpenBuildLevels[(EnumOpenBuilding)b] = cfg.CfgId;
                    }
                }
            }
        }
    }

    // 随机名字的姓、名、后缀
    public class Name1Cfg : CfgBase
    {
        public const string Path = "Name1Cfg.CSV";
        public string content;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Stored as raw cell text, without passing through PublicFun.ToString.
            content = strArray[idx++];
        }

        public static Name1Cfg Get(int id)
        {
            return CfgGenericity<Name1Cfg>.Get(id);
        }
    }

    /// <summary>
    /// Reuses the parent's two-column parsing; new hides Path and Get, so Name2Cfg.Get searches the
    /// Name2Cfg table while Name1Cfg.Get still searches Name1Cfg's.
    /// </summary>
    public class Name2Cfg : Name1Cfg
    {
        public new const string Path = "Name2Cfg.CSV";

        public new static Name2Cfg Get(int id)
        {
            return CfgGenericity<Name2Cfg>.Get(id);
        }
    }

    /// <summary>
    /// Same pattern as Name2Cfg, bound to its own table through the hiding Path and Get.
    /// </summary>
    public class Name3Cfg : Name1Cfg
    {
        public new const string Path = "Name3Cfg.CSV";

        public new static Name3Cfg Get(int id)
        {
            return CfgGenericity<Name3Cfg>.Get(id);
        }
    }

    /// <summary>
    /// 音频：Resource为Resources下的路径，LoopInterval为毫秒
    /// </summary>
    public class AudioCfg : CfgBase
    {
        public const string Path = "AudioCfg.CSV";
        public AudioType Type;
        public string Resource;
        public float Volume;
        public bool loop;
        public float LoopInterval;
        public AudioMode Mode;
        public float MinDistance;
        public float MaxDistance;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Type and Mode are plain integer casts, so an undefined number becomes an unnamed
            // enum value rather than an error.
            Type = (AudioType)PublicFun.ToInt32(strArray[idx++]);
            Resource = PublicFun.ToString(strArray[idx++]);
            Volume = PublicFun.ToFloat(strArray[idx++]);
            // Follows CfgRead.Bool, so looping is on only for "1", "true" or "True".
            loop = CfgRead.Bool(strArray[idx++]);
            LoopInterval = PublicFun.ToFloat(strArray[idx++]);
            Mode = (AudioMode)PublicFun.ToInt32(strArray[idx++]);
            MinDistance = PublicFun.ToFloat(strArray[idx++]);
            MaxDistance = PublicFun.ToFloat(strArray[idx++]);
        }
    }

    public class ChangeNameCfg : CfgBase
    {
        public const string Path = "ChangeNameCfg.CSV";
        public int CostAmount;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            CostAmount = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 每日重置项的默认次数
    public class RoleResetsCfg : CfgBase
    {
        public const string Path = "RoleResetsCfg.CSV";
        public EnumResetType Type;
        public int DefaultVal;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Type = (EnumResetType)PublicFun.ToInt32(strArray[idx++]);
            DefaultVal = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    public class InterfaceDescCfg : CfgBase
    {
        public const string Path = "InterfaceDescCfg.CSV";
        public string Title;
        public string Content;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Title = PublicFun.ToString(strArray[idx++]);
            Content = PublicFun.ToString(strArray[idx++]);
        }
    }

    // 聊天发言间隔（秒）
    public class ChatCfg : CfgBase
    {
        public const string Path = "ChatCfg.CSV";
        public float WorldChatInterval;
        public float AssociationChatInterval;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            WorldChatInterval = PublicFun.ToFloat(strArray[idx++]);
            AssociationChatInterval = PublicFun.ToFloat(strArray[idx++]);
        }
    }

    public class DailyLoginRewardCfg : CfgBase
    {
        public const string Path = "DailyLoginRewardCfg.CSV";
        public DayOfWeek DayOfWeek;
        public List<AwardItem> Rewards;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // System.DayOfWeek counts from 0 for Sunday to 6 for Saturday, so the column must use
            // that numbering.
            DayOfWeek = (DayOfWeek)PublicFun.ToInt32(strArray[idx++]);
            Rewards = CfgRead.Awards(strArray[idx++]);
        }
    }

    // 武将升级：累计消耗，ID = 组ID*1000 + 等级
    public class WuJiangShengJiCfg : CfgBase
    {
        public const string Path = "WuJiangShengJiCfg.CSV";
        public int CurrencyCost;

        public override void String2Item(string[] strArray, ref int idx)
        {
            // C# evaluates arguments left to right, so the first column is the group and the
            // second the level: group 7 at level 25 gives CfgId 7025. This row reads three columns
            // but stores two values.
            CfgId = GetConfigID(PublicFun.ToInt32(strArray[idx++]), PublicFun.ToInt32(strArray[idx++]));
            CurrencyCost = PublicFun.ToInt32(strArray[idx++]);
        }

        public static int GetConfigID(int groupId, int level)
        {
            // Same formula as EquipUpgradeCfgNew.GetConfigID; keys stay distinct only while the
            // level is between 0 and 999.
            return groupId * 1000 + level;
        }
    }

    // 武将进阶消耗，ID = 星级*10 + 目标品质
    public class WuJiangShengPinCfg : CfgBase
    {
        public const string Path = "WuJiangShengPinCfg.CSV";
        public int CurrencyCost;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            CurrencyCost = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 科技：ID = 10000 + 类型*100 + 等级
    public class JiYiCfg : CfgBase
    {
        public const string Path = "JiYiCfg.CSV";
        public int SkillValue;
        public int CostAmount;
        public int NeedRoleLevel;
        public int MaxLev;
        public string SkillAtlas;
        public string SkillSprite;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            SkillValue = PublicFun.ToInt32(strArray[idx++]);
            CostAmount = PublicFun.ToInt32(strArray[idx++]);
            NeedRoleLevel = PublicFun.ToInt32(strArray[idx++]);
            MaxLev = PublicFun.ToInt32(strArray[idx++]);
            SkillAtlas = PublicFun.ToString(strArray[idx++]);
            SkillSprite = PublicFun.ToString(strArray[idx++]);
        }
    }

    public class JiYiLevelLimitCfg : CfgBase
    {
        public const string Path = "JiYiLevelLimitCfg.CSV";
        public int LevelLimit;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            LevelLimit = PublicFun.ToInt32(strArray[idx++]);
        }
    }

    // 招募：ID由等级、高级与十连组成，DropId为掉落
    public class DrunkeryRecruitCfg : CfgBase
    {
        public const string Path = "DrunkeryRecruitCfg.CSV";
        public int DropId;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            DropId = PublicFun.ToInt32(strArray[idx++]);
        }

        public static int MakeCfgId(int level, bool gaoJi, bool tenTime)
        {
            // Level 3 advanced single pull gives 3*100 + 10 + 0 = 310, and ten pulls give 311; the
            // two flags only fill the last two digits, so ids for non-negative levels never
            // collide.
            return level * 100 + (gaoJi ? 10 : 0) + (tenTime ? 1 : 0);
        }

        public static DrunkeryRecruitCfg Get(int id)
        {
            return CfgGenericity<DrunkeryRecruitCfg>.Get(id);
        }
    }

    // 以下表只按ID注册，客户端不读其列
    public class MaxLvCfg : IdOnlyCfg { public const string Path = "MaxLvCfg.CSV"; }
    public class FirstHeroCfg : IdOnlyCfg { public const string Path = "FirstHeroCfg.CSV"; }
    public class TipsCfg : IdOnlyCfg { public const string Path = "TipsCfg.CSV"; }
    public class DropGroupCfg : IdOnlyCfg { public const string Path = "DropGroupCfg.CSV"; }
    public class ItemDayMaxOutputCfg : IdOnlyCfg { public const string Path = "ItemDayMaxOutputCfg.CSV"; }
    public class OpenBoxGiftEffectCfg : IdOnlyCfg { public const string Path = "OpenBoxGiftEffectCfg.CSV"; }
    public class DuiHuan : IdOnlyCfg { public const string Path = "DuiHuanCfg.CSV"; }
    public class ShopMunitionsDiscountCfg : IdOnlyCfg { public const string Path = "ShopMunitionsDiscountCfg.CSV"; }
    public class ShopMunitionsTeamCfg : IdOnlyCfg { public const string Path = "ShopMunitionsTeamCfg.CSV"; }

    /// <summary>
    /// Base for tables registered by id alone; each subclass only supplies a Path, and every row
    /// must have at least one column.
    /// </summary>
    public abstract class IdOnlyCfg : CfgBase
    {
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            // Jumping idx to the row length makes every remaining column count as consumed,
            // however many columns the table has.
            idx = strArray.Length;
        }
    }
}
