/*
 * Defines the row types for the chapter, stage, task and dungeon tables. Each String2Item consumes
 * its columns in a fixed order from strArray and advances the shared idx by one per column, and
 * list cells go through CfgRead. After loading, ChapterCfg.Init copies chest rows into each
 * chapter, and StageCfg.SetItemPaths and SatgeDropItems resolve each stage's DropId against
 * DropCfg rows. Those source tables must therefore be loaded before these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace cfg
{
    /// <summary>
    /// 章节宝箱：达到StarCount星可领取AwardItems
    /// </summary>
    public class ChapterReward
    {
        /// <summary>
        /// Minimum star total for this chest, copied from the chest row's NeedStarNum.
        /// </summary>
        public int StarCount;
        public List<AwardItem> AwardItems;
    }

    public class ChapterCfg : CfgBase
    {
        public const string Path = "ChapterCfg.CSV";
        public string Name;
        public string Desc;
        public float PositionX;
        public float PositionY;
        public int DependChapterId;
        public int OpenLevel;
        public string NameAtlas;
        public string NameSprite;
        public string IconAtlas;
        public string IconSprite;
        public string BgAtlas;
        public string BgSprite;
        /// <summary>
        /// Starts empty and is replaced as a whole by Init; a chapter with no chest rows gets an
        /// empty list.
        /// </summary>
        public List<ChapterReward> Rewards = new List<ChapterReward>();

        /// <summary>
        /// Columns must appear in exactly this order; inserting or moving a CSV column means
        /// changing this sequence, since every read advances idx by one.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Desc = PublicFun.ToString(strArray[idx++]);
            PositionX = PublicFun.ToFloat(strArray[idx++]);
            PositionY = PublicFun.ToFloat(strArray[idx++]);
            DependChapterId = PublicFun.ToInt32(strArray[idx++]);
            OpenLevel = PublicFun.ToInt32(strArray[idx++]);
            NameAtlas = PublicFun.ToString(strArray[idx++]);
            NameSprite = PublicFun.ToString(strArray[idx++]);
            IconAtlas = PublicFun.ToString(strArray[idx++]);
            IconSprite = PublicFun.ToString(strArray[idx++]);
            BgAtlas = PublicFun.ToString(strArray[idx++]);
            BgSprite = PublicFun.ToString(strArray[idx++]);
        }

        // 由章节宝箱表（ChapterBaoXiangRewardsCfg）填充各章节的宝箱，按所需星数排序
        public static void Init()
        {
            // Each chapter rescans the whole chest table, so this must run after ChapterCfg and
            // ChapterBaoXiangRewardsCfg rows are loaded, and its cost grows with chapters times
            // chests.
            foreach (ChapterCfg chapter in CfgGenericity<ChapterCfg>.AllList)
            {
                // OrderBy is stable, so chests needing the same stars keep their table order; rows
                // needing 15, 5 and 10 stars become 5, 10, 15. AwardItems is the chest row's own
                // list, not a copy.
                chapter.Rewards = CfgGenericity<ChapterBaoXiangRewardsCfg>.AllList.Where(s => s.ChapterId == chapter.CfgId).OrderBy(s => s.NeedStarNum)
                    .Select(s => new ChapterReward { StarCount = s.NeedStarNum, AwardItems = s.Rewards }).ToList();
            }
        }
    }

    /// <summary>
    /// 关卡：普通1-9999，精英10001-19999；DropId为掉落表（DropCfg）
    /// </summary>
    public class StageCfg : CfgBase
    {
        public const string Path = "StageCfg.CSV";
        public int chapterId;
        public string name;
        public int cost;
        public int monsterId;
        public int fightCount;
        public string iconAtlas;
        public string iconSprite;
        public float positionX;
        public float positionY;
        public int FirstPassAwardId;
        public int DropId;
        /// <summary>
        /// Not a CSV column; stays empty until SatgeDropItems runs.
        /// </summary>
        public List<AwardItem> dropAwards = new List<AwardItem>();

        // 物品配置ID -> 可掉落它的关卡
        static readonly Dictionary<int, List<int>> mItemPaths = new Dictionary<int, List<int>>();

        /// <summary>
        /// Twelve columns in this order; dropAwards is filled later, not here.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            chapterId = PublicFun.ToInt32(strArray[idx++]);
            name = PublicFun.ToString(strArray[idx++]);
            cost = PublicFun.ToInt32(strArray[idx++]);
            monsterId = PublicFun.ToInt32(strArray[idx++]);
            fightCount = PublicFun.ToInt32(strArray[idx++]);
            iconAtlas = PublicFun.ToString(strArray[idx++]);
            iconSprite = PublicFun.ToString(strArray[idx++]);
            positionX = PublicFun.ToFloat(strArray[idx++]);
            positionY = PublicFun.ToFloat(strArray[idx++]);
            FirstPassAwardId = PublicFun.ToInt32(strArray[idx++]);
            DropId = PublicFun.ToInt32(strArray[idx++]);
        }

        /// <summary>
        /// A DropId that has no DropCfg row yields a fresh empty list; otherwise the DropCfg's own
        /// Items list is returned without copying.
        /// </summary>
        static List<AwardItem> Drops(StageCfg stage)
        {
            DropCfg drop = CfgGenericity<DropCfg>.Get(stage.DropId);
            return drop == null ? new List<AwardItem>() : drop.Items;
        }

        public static void SetItemPaths()
        {
            // Clearing first makes a repeated call rebuild the index instead of adding every stage
            // a second time.
            mItemPaths.Clear();
            foreach (StageCfg stage in CfgGenericity<StageCfg>.AllList)
            {
                foreach (AwardItem item in Drops(stage))
                {
                    List<int> paths;
                    if (!mItemPaths.TryGetValue(item.CfgId, out paths))
                    {
                        // Example: stages 101 and 205 both drop item 3001, giving 3001 -> [101,
                        // 205] in AllList order; a drop table that lists the item twice puts that
                        // stage in the list twice.
                        mItemPaths[item.CfgId] = paths = new List<int>();
                    }
                    paths.Add(stage.CfgId);
                }
            }
        }

        /// <summary>
        /// Each stage's dropAwards becomes the same list object as its DropCfg's Items, so stages
        /// sharing a DropId share one list and a change through any of them shows in all.
        /// </summary>
        public static void SatgeDropItems()
        {
            foreach (StageCfg stage in CfgGenericity<StageCfg>.AllList)
            {
                stage.dropAwards = Drops(stage);
            }
        }

        public static List<int> GetItemPaths(int itemCfgId)
        {
            List<int> paths;
            // Returns a copy, so callers may change the result without touching the shared index;
            // an item no stage drops gives an empty list.
            return mItemPaths.TryGetValue(itemCfgId, out paths) ? new List<int>(paths) : new List<int>();
        }
    }

    public class FirstPassStageRewardsCfg : CfgBase
    {
        public const string Path = "FirstPassStageRewardsCfg.CSV";
        public List<AwardItem> Rewards;

        /// <summary>
        /// Reads the id and one award cell; award entries with fewer than three '*' parts are
        /// dropped by CfgRead.Awards.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Rewards = CfgRead.Awards(strArray[idx++]);
        }
    }

    // 星数排名奖励：名次StartIndex至EndIndex
    public class StageStarRankRewardsCfg : CfgBase
    {
        public const string Path = "StageStarRankRewardsCfg.CSV";
        public bool IsDiff;
        public int StartIndex;
        public int EndIndex;
        public List<AwardItem> RankRewards;

        /// <summary>
        /// StartIndex and EndIndex are stored as read; this method neither orders them nor compares
        /// rows with each other.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            IsDiff = CfgRead.Bool(strArray[idx++]);
            StartIndex = PublicFun.ToInt32(strArray[idx++]);
            EndIndex = PublicFun.ToInt32(strArray[idx++]);
            RankRewards = CfgRead.Awards(strArray[idx++]);
        }
    }

    /// <summary>
    /// 战役（旧）：同GroupId的战役依次开放
    /// </summary>
    public class ZhanYiCfg : CfgBase
    {
        /// <summary>
        /// Carries only the type and config id of a drop entry; the amount is not kept.
        /// </summary>
        public class DropShow
        {
            public EnumRewardType Type;
            public int CfgId;
        }

        public const string Path = "ZhanYiCfg.CSV";
        public int GroupId;
        public int MonsterId;
        public int Cost;
        public int SuggestZhanLi;
        public string JianZhuAtlas;
        public string JianZhuName;
        public string NameAtlas;
        public string NameSprite;
        public AwardItem AwardMoney;
        public List<DropShow> DropShows;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            GroupId = PublicFun.ToInt32(strArray[idx++]);
            MonsterId = PublicFun.ToInt32(strArray[idx++]);
            Cost = PublicFun.ToInt32(strArray[idx++]);
            SuggestZhanLi = PublicFun.ToInt32(strArray[idx++]);
            JianZhuAtlas = PublicFun.ToString(strArray[idx++]);
            JianZhuName = PublicFun.ToString(strArray[idx++]);
            NameAtlas = PublicFun.ToString(strArray[idx++]);
            NameSprite = PublicFun.ToString(strArray[idx++]);
            // Only the first award in the cell is kept; an empty or "0" cell yields a default
            // AwardItem instead of null, so readers need no null check.
            AwardMoney = CfgRead.Awards(strArray[idx++]).FirstOrDefault() ?? new AwardItem();
            // Amounts in this cell are parsed but then discarded.
            DropShows = CfgRead.Awards(strArray[idx++]).Select(s => new DropShow { Type = s.AwardType, CfgId = s.CfgId }).ToList();
        }
    }

    public class DungeonStageInfo
    {
        public int IDStage;
        public int Lv;
    }

    /// <summary>
    /// 征战（战役）：StageInfo为"关卡ID*等级|..."，UnlockCondition为需先通关的战役序号
    /// </summary>
    public class DungeonCfg : CfgBase
    {
        public const string Path = "DungeonCfg.CSV";
        public string Name;
        public int ActorLv;
        public int UnlockCondition;
        public List<DungeonStageInfo> StageInfo = new List<DungeonStageInfo>();

        /// <summary>
        /// StageInfo is created with the object and only appended to here.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            ActorLv = PublicFun.ToInt32(strArray[idx++]);
            UnlockCondition = PublicFun.ToInt32(strArray[idx++]);
            // Unlike CfgRead, this split does not treat "0" as empty, and each entry needs at
            // least two '*' parts; "1001*5|1002*8" gives stage 1001 at level 5 and stage 1002 at
            // level 8.
            foreach (string s in strArray[idx++].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = s.Split('*');
                StageInfo.Add(new DungeonStageInfo { IDStage = PublicFun.ToInt32(p[0]), Lv = PublicFun.ToInt32(p[1]) });
            }
        }
    }

    /// <summary>
    /// 任务：LinkType为任务链类型（日/周/成就），Count为目标次数，Items为奖励
    /// </summary>
    public class TaskCfg : CfgBase
    {
        public const string Path = "TaskCfg.CSV";
        public string Title;
        public string Des;
        public string Atlas;
        public string Image;
        public int LinkType;
        public int FuncitonType;
        public int Count;
        public List<int> lstPar;
        public List<AwardItem> Items;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            Title = PublicFun.ToString(strArray[idx++]);
            Des = PublicFun.ToString(strArray[idx++]);
            Atlas = PublicFun.ToString(strArray[idx++]);
            Image = PublicFun.ToString(strArray[idx++]);
            LinkType = PublicFun.ToInt32(strArray[idx++]);
            FuncitonType = PublicFun.ToInt32(strArray[idx++]);
            Count = PublicFun.ToInt32(strArray[idx++]);
            // Parameter and award cells that are blank or "0" become empty lists, not null.
            lstPar = CfgRead.Ints(strArray[idx++]);
            Items = CfgRead.Awards(strArray[idx++]);
        }
    }

    // 任务链：items[0]为链上第一个任务ID，LinkUi为前往的界面（EnumUI）
    public class TaskLinkCfg : CfgBase
    {
        public const string Path = "TaskLinkCfg.CSV";
        public int LinkType;
        public int LinkUi;
        public List<int> items;

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            LinkType = PublicFun.ToInt32(strArray[idx++]);
            LinkUi = PublicFun.ToInt32(strArray[idx++]);
            // Cell order is preserved, which is what lets items[0] be the first task of the chain.
            items = CfgRead.Ints(strArray[idx++]);
        }
    }
}
