/*
 * Keeps the client's copy of normal and difficult chapter progress and exchanges it with the
 * server. Init must run first: LoadAllStages builds two dictionaries of chapters and stages from
 * stage config, so server messages have entries to update. OnSchapterInfoRecieve then copies open
 * state, current stage, rewards and per-stage data from the server. OnBtResult advances progress
 * locally after each battle. Bonus, star-ranking and sweep requests go out through OnlineMgr, and
 * their replies return through MsgEx handlers that update state and raise the matching events. The
 * IsDiff flag selects which of the two chapter sets most queries and requests use.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Guide;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Chapter;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Commom;
using Assets.Scripts.NetMsg.Online;
using System;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Rank;
using System.Collections;
using UnityEngine;
using SCommandRank = GameServer.Proto.Protocol.Rank.SCommandRank;
using SStageSweep = GameServer.Proto.Protocol.SStageSweep;
using SGetChapterBonus = GameServer.Proto.Protocol.SGetChapterBonus;
using SChapterInfo = GameServer.Proto.Protocol.SChapterInfo;
using SBtResult = GameServer.Proto.Protocol.SBtResult;
using SOpenSaoDang = GameServer.Proto.Protocol.Stage.SOpenSaoDang;

#endregion

namespace Assets.Scripts.Chapter
{
    public class ChapterMgr : Singleton<ChapterMgr>
    {
        /// <summary>
        /// IsStageDiff treats any stage id at or above this value as a difficult stage.
        /// </summary>
        private const int DiffStageStartIndex = 11000;
        public event Action<SCommandRank> SStarRankingChanged;
        /// <summary>
        /// These defaults are replaced with the values from Consts when Init runs.
        /// </summary>
        public static int SingleMaxSaoDangTimes = 10;
        public static int SaoDangFuCostPerSaoDang = 1;
        public const int JunLingCostPerSaoDang = 10;
        /// <summary>
        /// Holds the last ranking reply, kept so it can be passed to SStarRankingChanged
        /// subscribers.
        /// </summary>
        private SCommandRank _mStarRanking;
        /// <summary>
        /// Holds the last sweep reply, kept so it can be passed to SSaoDangResult subscribers.
        /// </summary>
        private SStageSweep _mSaoDangResult;

        public event Action<SStageSweep> SSaoDangResult;

        public event Action<SOpenSaoDang> OnSOpanSaoDangEvent;

        public event Action<SChapterInfo> OnSchapter;
        public event Action<SGetChapterBonus> OnSGetChapterBonusExt;

        #region 扫荡状态

        /// <summary>
        /// Chooses between the difficult and normal chapter sets for GetRateReward, StarSaoDang,
        /// GetStarRanking, IsStageValid and GetNextStageId, whatever arguments those receive.
        /// </summary>
        public bool IsDiff;
        /// <summary>
        /// Filled by OnBtResult when a battle beats a stage's stored rating. It is set to null on
        /// session close, so ResetUpgradeRateContext must run again before the next better-rated
        /// battle result arrives.
        /// </summary>
        private UpgradeRateContext _upgradeRateContext;

        /// <summary>
        /// Server-driven flag, overwritten by each SOpenSaoDang message in OnOpenSaoDang.
        /// </summary>
        private bool _mOpenSaoDang;

        #region mo

        public void SetOpenSaoDang(bool openSaoDang)
        {
            _mOpenSaoDang = openSaoDang;
        }

        public bool OpenSaoDang { get { return _mOpenSaoDang; } }

        #endregion

        #endregion

        #region 

        /// <summary>
        /// Returns the live instance, not a copy, so callers see later updates made by OnBtResult.
        /// </summary>
        public UpgradeRateContext GetUpgradeRateContext()
        {
            return _upgradeRateContext;
        }

        public void ResetUpgradeRateContext()
        {
            _upgradeRateContext = new UpgradeRateContext();
        }

        /// <summary>
        /// Waits half a second when a friend request was just sent, otherwise one frame. It then
        /// shows upgrade popups only if the current battle context is a normal or difficult chapter
        /// battle.
        /// </summary>
        public IEnumerator HandleWuJiangLevelOrNumUpgradeConroutine(bool isSendFriendRequest, bool isFightAgain)
        {
            if (isSendFriendRequest)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
            var context = BattleMgr.Instance.Context;
            if (context.Type == BattleContext.BattleType.Chapter || context.Type == BattleContext.BattleType.DifficultChapter)
            {
                // isFightAgain decides which panel's confirm and cancel handlers the popups will
                // call.
                HandleWuJiangLevelOrNumUpgrade(isFightAgain);
            }
        }

        /// <summary>
        /// Shows up to two message boxes, one for a hero level upgrade and one for a hero count
        /// upgrade, based on the pending contexts stored on FormationMgr. Each context is replaced
        /// with a fresh one after its box is shown, so the same upgrade is not announced twice.
        /// </summary>
        private void HandleWuJiangLevelOrNumUpgrade(bool isFightAgain)
        {
            // By default the stage-select panel owns the popup callbacks. It must already exist,
            // because these lookups have no null check.
            Public.Utils.VoidDelegate ConfirmAction = ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().OnUpgradeWuJiangLevelOrNumConfirm;
            Public.Utils.VoidDelegate CancelAction = ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().OnUpgradeWuJiangLevelOrNumCancel;
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetFightBtnEnable(false);
            // When fighting again, the formation panel takes the callbacks, and its fight button
            // is the one disabled.
            if (isFightAgain)
            {
                ConfirmAction = ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().OnUpgradeWuJiangLevelOrNumConfirm;
                CancelAction = ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().OnUpgradeWuJiangLevelOrNumCancel;
                ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetFightBtnEnable(false);
                ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetFightBtnEnable(true);
            }
            // Copies the pending values so the shared context can be reset below while this popup
            // still uses them.
            FormationMgr.UpgradeWuJiangLevelContext LevelContext = new FormationMgr.UpgradeWuJiangLevelContext();
			LevelContext.Level = FormationMgr.Instance._UpgradeWuJiangLevelContext.Level;
            LevelContext.Upgrade = FormationMgr.Instance._UpgradeWuJiangLevelContext.Upgrade;
            if (LevelContext.Upgrade)
            {
                string sColorGreen = Utils.GetString(StringsConst.COLOUR_GREEN);
                // The resource text stores line breaks as a literal backslash-n, so they are
                // turned into real newlines. Each line then becomes one row of the message box.
                var str = Utils.GetString(Resource.StringsConst.UPGRADE_WUJIANG_LEVEL, sColorGreen + LevelContext.Level + "[-]").Replace("\\n", "\n");
                var strs = str.Split('\n');
                var messageBoxContext = new MessageBoxContext();
                messageBoxContext.IsHaveBiaoTi = false;
                messageBoxContext.IsShowWuPin = false;
                messageBoxContext.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                for (var i = 0; i < strs.Length; i++)
                {
                    var messageBoxContent = new MessageBoxContext.MessageBoxContent();
                    messageBoxContent.TextStr = strs[i];
                    messageBoxContext.MessageBoxContentList.Add(messageBoxContent);
                }
                MessageBox.Show(messageBoxContext, ConfirmAction, CancelAction);
                // Level 5 and level 10 (the value of JunLingCostPerSaoDang) each trigger a guide
                // popup after the box is shown.
                if (LevelContext.Level == 5)
                {
                    GuideEvent.Instance.Level5PopUp();
                }
                else if (LevelContext.Level == ChapterMgr.JunLingCostPerSaoDang)
                {
                    GuideEvent.Instance.Level10PopUp();
                }
                FormationMgr.Instance._UpgradeWuJiangLevelContext = new FormationMgr.UpgradeWuJiangLevelContext();
            }
            FormationMgr.UpgradeWuJiangNumContext NumContext = new FormationMgr.UpgradeWuJiangNumContext();
            NumContext.Number = FormationMgr.Instance._UpgradeWuJiangNumContext.Number;
            NumContext.Upgrade = FormationMgr.Instance._UpgradeWuJiangNumContext.Upgrade;
            if (NumContext.Upgrade)
            {


                string sColorGreen = Utils.GetString(StringsConst.COLOUR_GREEN);

                string str = string.Empty;
                // While the guide is running, a count of 3 uses string id 11905. Every other case
                // uses the standard hero-count text.
                if (Main.Ins.IsOpenGuide)
                {
                    if (NumContext.Number == 3)
                    {
                        str = Utils.GetString(11905, sColorGreen + NumContext.Number + "[-]").Replace("\\n", "\n");
                    }
                    else
                    {
                        str = Utils.GetString(Resource.StringsConst.UPGRADE_WUJIANG_NUMBER, sColorGreen + NumContext.Number + "[-]").Replace("\\n", "\n");

                    }
                }
                else
                {
                    str = Utils.GetString(Resource.StringsConst.UPGRADE_WUJIANG_NUMBER, sColorGreen + NumContext.Number + "[-]").Replace("\\n", "\n");
                }

                var strs = str.Split('\n');
                var messageBoxContext = new MessageBoxContext();
                messageBoxContext.IsHaveBiaoTi = false;
                messageBoxContext.IsShowWuPin = false;
                messageBoxContext.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                for (var i = 0; i < strs.Length; i++)
                {
                    var messageBoxContent = new MessageBoxContext.MessageBoxContent();
                    messageBoxContent.TextStr = strs[i];
                    messageBoxContext.MessageBoxContentList.Add(messageBoxContent);
                }
                // In guide mode a count of 2 shows no box at all, though its context is still
                // reset. A count of 3 sends confirm to the main UI instead of the panel handler.
                if (Main.Ins.IsOpenGuide)
                {
                    if (NumContext.Number == 2)
                    {

                    }
                    else if (NumContext.Number == 3)
                    {
						MessageBox.Show(messageBoxContext, GotoMainUiPanel, CancelAction);
                        GuideEvent.Instance.Can3HerosPopUp();
                    }
                    else
                    {
                        MessageBox.Show(messageBoxContext, ConfirmAction, CancelAction);
                    }
                }
                else
                {
                    MessageBox.Show(messageBoxContext, ConfirmAction, CancelAction);
                }
                FormationMgr.Instance._UpgradeWuJiangNumContext = new FormationMgr.UpgradeWuJiangNumContext();
            }
            // Whatever happened above, both fight buttons are re-enabled here if their panels
            // still exist.
            if (ViewManager.GetInstance().GetView<BuZhenJieMianPanel>() != null)
            {
                ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetFightBtnEnable(true);
            }
            if (ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>() != null)
            {
                ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetFightBtnEnable(true);
            }
        }

        /// <summary>
        /// Closes the formation and stage-select panels if they are open, then shows the main UI.
        /// Used as the confirm action for the guide's three-hero popup.
        /// </summary>
        private void GotoMainUiPanel()
        {
            if (ViewManager.Ins.GetView<BuZhenJieMianPanel>())
                ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
            if (ViewManager.Ins.GetView<GuanQiaJieMianPanel>())
                ViewManager.Ins.Destroy<GuanQiaJieMianPanel>();

            ViewManager.Ins.ShowView<MainUIPanel>();
        }

        /// <summary>
        /// idx is the reward slot index. OnSGetChapterBonusRecv sets Rewards[Level] to true only
        /// when the reply reports success.
        /// </summary>
        public void GetRateReward(int chapterId, int idx)
        {
            var msg = new NetMsg.Chapter.CGetChapterBonus();
            var data = (GameServer.Proto.Protocol.CGetChapterBonus)msg.GetData();
            data.ChapterId = chapterId;
            data.Level = idx;
            data.BtType = IsDiff ? EnumBattleType.diff_chapter : EnumBattleType.normal;
            var types = new[] { typeof(NetMsg.Chapter.SGetChapterBonus) };
            OnlineMgr.Ins.Send(msg, types);
        }



        /// <summary>
        /// Stage dictionaries are loaded before the message handlers are subscribed, so the first
        /// SChapterInfo finds every configured chapter. Init subscribes with +=, so calling it
        /// twice would register each handler twice.
        /// </summary>
        public void Init()
        {
            IsDiff = false;
            ResetUpgradeRateContext();
            OnlineEvent.OnCloseSession += OnCloseSession;
            LoadAllStages();
            CurZhanYi = 0;
            MsgEx<SChapterInfo>.handler += OnSchapterInfoRecieve;
            MsgEx<SBtResult>.handler += OnBtResult;
            MsgEx<SGetChapterBonus>.handler += OnSGetChapterBonusRecv;
            MsgEx<SCommandRank>.handler += OnSStarRanking;
            MsgEx<SStageSweep>.handler += OnSSaoDangResult;
            MsgEx<SOpenSaoDang>.handler += OnOpenSaoDang;
            // Overrides the static sweep defaults with configured values.
            SingleMaxSaoDangTimes = Consts.SingleMaxSaoDangTimes;
            SaoDangFuCostPerSaoDang = Consts.SaoDangFuCostPerSaoDang;
        }

        /// <summary>
        /// Stores the server's sweep-open flag before notifying, so subscribers reading OpenSaoDang
        /// see the new value.
        /// </summary>
        private void OnOpenSaoDang(SOpenSaoDang msg)
        {
            _mOpenSaoDang = msg.Open;
            if (OnSOpanSaoDangEvent != null)
                OnSOpanSaoDangEvent(msg);
        }

        #region Public Methods

        /// <summary>
        /// A stage counts as cleared when its stored Rate is above 0. A missing chapter or stage
        /// gives false.
        /// </summary>
        public bool IsStageClear(int stageId, bool isDiff)
        {
            var stageCfg = CfgGenericity<StageCfg>.Get(stageId);
            var chapter = GetChapter(stageCfg.chapterId, isDiff);
            if (chapter == null) return false;
            StageDetail target = null;
            foreach (var stage in chapter.Stages)
            {
                if (stageId == stage.Key)
                {
                    target = stage.Value;
                    break;
                }
            }
            if (target == null) return false;
            return target.Rate > 0;
        }

        public bool IsStageDiff(int stageId)
        {
            return stageId >= ChapterMgr.DiffStageStartIndex;
        }

        /// <summary>
        /// Checks run in this order: chapter data exists, chapter is open, the player level is at
        /// least the chapter's OpenLevel, and any dependency is finished. Example: with
        /// CurrentStageId 104, stage 103 or 104 passes and 105 fails.
        /// </summary>
        public bool IsStageValid(int stageId)
        {
            // cfg check
            var stageCfg = CfgGenericity<StageCfg>.Get(stageId);
            // data check
            var chapter = GetChapter(stageCfg.chapterId, IsDiff);
            if (chapter == null) return false;
            // chapter open check
            if (!chapter.IsOpen) return false;
            var chapterCfg = CfgGenericity<ChapterCfg>.Get(chapter.Id);
            // level limit check
            if (chapterCfg.OpenLevel > RoleMgr.Instance.Level)
            {
                return false;
            }
            // -1 marks a fully cleared chapter, so every stage in it is playable and the
            // dependency check is skipped.
            if (chapter.CurrentStageId == -1) return true;
            // A dependent chapter must itself be fully cleared (CurrentStageId -1) before stages
            // up to the current one are allowed.
            if (chapterCfg.DependChapterId > 0)
            {
                var chapterDepend = GetChapter(chapterCfg.DependChapterId, IsDiff);
                if (chapterDepend == null || chapterDepend.CurrentStageId != -1)
                {
                    return false;
                }
            }
            return stageId <= chapter.CurrentStageId;
        }

        /// <summary>
        /// Empties both chapter dictionaries and the ZhanYi flags. Re-filling them needs
        /// LoadAllStages, which only Init calls here.
        /// </summary>
        private void OnCloseSession()
        {
            _normalChapter.Clear();
            _difficultChapter.Clear();
            ZhanYiInfos.Clear();
            _upgradeRateContext = null;
        }


        /// <summary>
        /// Example: with fightCount 3, a DailyPassTime of 3 or more returns true. The chapter must
        /// exist in the set chosen by IsDiff, since the result of GetChapter is used without a null
        /// check.
        /// </summary>
        public bool CheckIsUptoMaxDayWins(int chapterId, int stageId)
        {
            var cfg = CfgGenericity<StageCfg>.Get(stageId);
            var data = ChapterMgr.Instance.GetChapter(chapterId, IsDiff);
            var passTime = data.Stages[stageId].DailyPassTime;
            return passTime >= cfg.fightCount;
        }

        public int GetNextShowChapterId()
        {
            return _mShowChapterId;
        }

        #endregion
        #region 正义进度
        public List<ZhanYiPro> ZhanYiProgress { get; private set; }

        #endregion
        #region Properties

        /// <summary>
        /// Set by OnBtResult to the chapter the UI should show after a battle. -1 means no battle
        /// result has arrived yet.
        /// </summary>
        private int _mShowChapterId = -1;
        private readonly Dictionary<int, ChapterDetail> _normalChapter = new Dictionary<int, ChapterDetail>();
        private readonly Dictionary<int, ChapterDetail> _difficultChapter = new Dictionary<int, ChapterDetail>();

        public Dictionary<int, ChapterDetail> NormalChapters
        {
            get { return _normalChapter; }
        }

        public Dictionary<int, ChapterDetail> DifficultChapter
        {
            get { return _difficultChapter; }
        }

        /// <summary>
        /// Finds the highest-keyed open chapter, then the highest-keyed open stage within it, which
        /// is the player's progress frontier. It needs at least one open chapter, because an empty
        /// result gives a default pair whose Value is null.
        /// </summary>
        private readonly Func<Dictionary<int, ChapterDetail>, int> _getCur =
           sour => sour.Where(t => t.Value.IsOpen).OrderBy(s => s.Key).LastOrDefault().Value.Stages.Where(s => s.Value.IsOpen).OrderBy(s => s.Key).LastOrDefault().Key;

        /// <summary>
        /// Returns the highest stage key in a chapter. OnBtResult compares against it to decide
        /// whether a win finishes the chapter.
        /// </summary>
        private readonly Func<ChapterDetail, int> _getLast = sour => sour.Stages.OrderBy(s => s.Key).LastOrDefault().Key;

        /// <summary>
        /// The whole set counts as cleared when its highest-keyed chapter has CurrentStageId -1.
        /// </summary>
        private readonly Func<Dictionary<int, ChapterDetail>, bool> _isClear =
            cp => cp.OrderBy(s => s.Key).LastOrDefault().Value.CurrentStageId == -1;

        public bool IsNomalStageClear
        {
            get { return _isClear(_normalChapter); }
        }

        public bool IsDifficultStageClear
        {
            get { return _isClear(_difficultChapter); }
        }

        #endregion

        /// <summary>
        /// The chapter id must be a key in the chosen dictionary, or the indexer throws.
        /// </summary>
        public IEnumerable<StageDetail> GetStages(int chapterId, bool isDifficult = false)
        {
            return
                isDifficult
                    ? _difficultChapter[chapterId].Stages.Select(s => s.Value).OrderBy(s => s.Id)
                    : _normalChapter[chapterId].Stages.Select(s => s.Value).OrderBy(s => s.Id);
        }

        /// <summary>
        /// Returns the live reward dictionary (slot index to claimed), not a copy.
        /// </summary>
        public Dictionary<int, bool> GetRewards(int chapterId, bool isDiff = false)
        {
            return isDiff ? _difficultChapter[chapterId].Rewards : _normalChapter[chapterId].Rewards;
        }

        public IEnumerable<ChapterDetail> GetChapters(bool isDifficult = false)
        {
            return
                isDifficult
                    ? _difficultChapter.Select(s => s.Value).OrderBy(s => s.Id)
                    : _normalChapter.Select(s => s.Value).OrderBy(s => s.Id);
        }

        /// <summary>
        /// Chapters are ordered by Id. Example: with ids [1,2,3], current 2 gives chapter 3, while
        /// current 3 or an unknown id gives null.
        /// </summary>
        public ChapterDetail GetNextChapter(int current, bool isDifficult = false)
        {
            var chapters = GetChapters(isDifficult).ToList();
            var posInExcel = chapters.FindIndex(s => s.Id == current);
            return posInExcel == chapters.Count - 1 || posInExcel == -1 ? null : chapters[posInExcel + 1];
        }

        /// <summary>
        /// Mirror of GetNextChapter: the first chapter or an unknown id gives null.
        /// </summary>
        public ChapterDetail GetPreChapter(int current, bool isDifficult = false)
        {
            var chapters = GetChapters(isDifficult).ToList();
            var posInExcel = chapters.FindIndex(s => s.Id == current);
            return posInExcel == 0 || posInExcel == -1 ? null : chapters[posInExcel - 1];
        }

        /// <summary>
        /// Walks stages in the dictionary's enumeration order, which is the order they were added
        /// from config. The chapter set comes from the IsDiff field.
        /// </summary>
        public int GetNextStageId(int stageId, bool isDiff)
        {
            var curStage = CfgGenericity<StageCfg>.Get(stageId);
            var curChap = GetChapter(curStage.chapterId, IsDiff);
            var stages = curChap.Stages.ToList();
            var posInExcel = stages.FindIndex(s => s.Key == stageId);
            // On the last stage of a chapter, the answer is the first stage of the next chapter.
            // This needs a next chapter to exist.
            if (posInExcel == stages.Count - 1)
            {
                var chapterId = GetNextChapter(curStage.chapterId, IsDiff).Id;
                return GetChapter(chapterId, IsDiff).Stages.FirstOrDefault().Key;
            }
            return stages[posInExcel + 1].Key;
        }

        public int CurStageId(bool isDiff)
        {
            return _getCur(isDiff ? _difficultChapter : _normalChapter);
        }

        /// <summary>
        /// Both LastChapter and FirstChapter default to the difficult set when no argument is
        /// given.
        /// </summary>
        public ChapterDetail LastChapter(bool isDiff = true)
        {
            Func<Dictionary<int, ChapterDetail>, ChapterDetail> getLast =
                sour => sour.OrderBy(s => s.Key).LastOrDefault().Value;
            return getLast(isDiff ? _difficultChapter : _normalChapter);
        }

        public ChapterDetail FirstChapter(bool isDiff = true)
        {
            Func<Dictionary<int, ChapterDetail>, ChapterDetail> getFirst =
                sour => sour.OrderBy(s => s.Key).FirstOrDefault().Value;
            return getFirst(isDiff ? _difficultChapter : _normalChapter);
        }


        public Dictionary<int, bool> ZhanYiInfos { get; private set; }

        /// <summary>
        /// info maps a ZhanYi group id to the player's current config id in that group. Index is
        /// the 1-based position of that id in the group's config order. Example: group configs
        /// [301,302,303] with value 302 give Index 2.
        /// </summary>
        private void InitZhanProgress(Dictionary<int, int> info)
        {
            ZhanYiProgress = new List<ZhanYiPro>();
            var curPropCfgs = CfgGenericity<ZhanYiCfg>.GetAllList();
            var cfgGroups =
                curPropCfgs.GroupBy(s => s.GroupId)
                    .ToList();
            ZhanYiProgress.AddRange(info.Select(s =>
            {
                var group = cfgGroups.FirstOrDefault(t => t.Key == s.Key);
                // A group id with no config adds a null entry to ZhanYiProgress rather than
                // skipping it.
                if (group == null) return null;
                return new ZhanYiPro
                {
                    CfgId = s.Value,
                    Index = group.ToList().FindIndex(t => t.CfgId == s.Value) + 1,
                    GroupId = s.Key,
                };
            }));
        }

        /// <summary>
        /// Puts every group back to its lowest CfgId with Index 1. It needs InitZhanProgress to
        /// have run, since ZhanYiProgress is otherwise null, and it does not handle the null
        /// entries InitZhanProgress may add.
        /// </summary>
        public void ResetZhanYi()
        {
            var curPropCfgs = CfgGenericity<ZhanYiCfg>.GetAllList();
            var cfgGroups =
                curPropCfgs.GroupBy(s => s.GroupId)
                    .ToList();
            ZhanYiProgress.ForEach(s =>
            {
                var groupOld = cfgGroups.FirstOrDefault(t => t.Key == s.GroupId);
                if (groupOld == null) return;
                var first = groupOld.OrderBy(t => t.CfgId).FirstOrDefault();
                if (first == null) return;
                s.CfgId = first.CfgId;
                s.Index = 1;
            });
        }

        private void UpdateZhanYiProgress(SBtResult msg)
        {

        }
        public int CurZhanYi { get; set; }

        /// <summary>
        /// excel里的关卡进度
        /// </summary>

        #region Private Methods

        private void LoadAllStages()
        {
            // Config ids split by range: 1 to 9999 are normal stages and 10001 to 19999 are
            // difficult. Ids 10000 and 20000 fall in neither set.
            var stages = CfgGenericity<StageCfg>.GetAllList();
            var stagesNormal = stages.Where(s => s.CfgId > 0 && s.CfgId < 10000);
            var stagesDif = stages.Where(s => s.CfgId > 10000 && s.CfgId < 20000);
            var zhanyiCfg = CfgGenericity<ZhanYiCfg>.GetAllList();
            // Groups stage configs by chapterId into one ChapterDetail per chapter. Each starts
            // closed with CurrentStageId 0 and five unclaimed reward slots (0 to 4). Duplicate
            // chapter or stage ids would make Add throw.
            Action<Dictionary<int, ChapterDetail>, IEnumerable<StageCfg>> work = (tar, sour) =>
            {
                sour.GroupBy(s => s.chapterId).ToList().ForEach(s =>
                {
                    var cp = new ChapterDetail
                    {
                        Id = s.Key,
                        IsOpen = false,
                        Stages = new Dictionary<int, StageDetail>(),
                        CurrentStageId = 0,
                        Rewards = new Dictionary<int, bool> { { 0, false }, { 1, false }, { 2, false }, { 3, false }, { 4, false } }
                    };
                    foreach (var t in s)
                    {
                        cp.Stages.Add(t.CfgId, new StageDetail(t));
                    }
                    tar.Add(cp.Id, cp);
                });
            };
            work(_normalChapter, stagesNormal);
            work(_difficultChapter, stagesDif);
            // Every ZhanYi config id starts as false. Nothing in this class sets these flags to
            // true.
            ZhanYiInfos = new Dictionary<int, bool>();
            zhanyiCfg.ForEach(s =>
            {
                ZhanYiInfos[s.CfgId] = false;
            });
        }

        /// <summary>
        /// Gives the highest-keyed open chapter id, or 0 when no chapter is open.
        /// </summary>
        public int CurChapterId(bool isDiff)
        {
            Func<Dictionary<int, ChapterDetail>, int> getLast =
                s => s.Where(t => t.Value.IsOpen).OrderBy(t => t.Key).LastOrDefault().Key;
            return getLast(isDiff ? _difficultChapter : _normalChapter);
        }

        /// <summary>
        /// Logs an error and returns null for an unknown id, so callers must check the result.
        /// </summary>
        public ChapterDetail GetChapter(int chapterId, bool isDiff)
        {
            if (isDiff)
            {
                if (!_difficultChapter.ContainsKey(chapterId))
                {
                    Debug.LogError("No such chapterID Finded");
                    return null;
                }
                return _difficultChapter[chapterId];
            }
            if (!_normalChapter.ContainsKey(chapterId))
            {
                Debug.LogError("No such chapterID Finded");
                return null;
            }
            return _normalChapter[chapterId];
        }


        /// <summary>
        /// The reply comes back through OnSStarRanking. The rank type follows IsDiff: Combat2 for
        /// difficult, Combat1 for normal.
        /// </summary>
        public void GetStarRanking()
        {
            var rankReq = new NetMsg.Chapter.CCommandRank();
            var req = (GameServer.Proto.Protocol.Rank.CCommandRank)rankReq.GetData();
            req.RankType = IsDiff ? CommonRankType.Combat2 : CommonRankType.Combat1;
            var types = new[] { typeof(NetMsg.Chapter.SCommandRank) };
            OnlineMgr.Ins.Send(rankReq, types);
        }

        private void OnSStarRanking(SCommandRank data)
        {
            _mStarRanking = data;
            if (SStarRankingChanged != null)
                SStarRankingChanged(_mStarRanking);
        }

        /// <summary>
        /// The battle type sent depends only on IsDiff, and Count is the number of sweeps requested
        /// at once.
        /// </summary>
        public void StarSaoDang(int stageId, EnumBattleType battleType, int saoDangTimes)
        {
            var saoDangRequest = new NetMsg.Chapter.CStageSweep();
            var request = (GameServer.Proto.Protocol.CStageSweep)saoDangRequest.GetData();
            request.BattleType = EnumBattleType.normal;
            if (IsDiff)
            {
                request.BattleType = EnumBattleType.diff_chapter;
            }
            request.Count = saoDangTimes;
            request.StageId = stageId;
            var types = new[] { typeof(NetMsg.Chapter.SStageSweep) };
            OnlineMgr.Ins.Send(saoDangRequest, types);
        }

        /// <summary>
        /// Each sweep round's award items are recorded against the daily output limits before
        /// subscribers are told.
        /// </summary>
        void OnSSaoDangResult(SStageSweep data)
        {
            _mSaoDangResult = data;
            for (int i = 0; i < _mSaoDangResult.BtResults.Count; i++)
            {
                RoleMgr.Instance.UpdateItemDayMaxOutout(_mSaoDangResult.BtResults[i].AwardItems);
            }
            if (SSaoDangResult != null)
                SSaoDangResult(_mSaoDangResult);
        }
        #endregion

        public int CurFightChapter { get; set; }

        /// <summary>
        /// Applies server chapter data to entries built by LoadAllStages. Every chapter and stage
        /// id the server sends must already exist locally.
        /// </summary>
        public void OnSchapterInfoRecieve(SChapterInfo msg)
        {
            Action<Dictionary<int, ChapterDetail>, List<ChapterInfo>> work = (tar, sour) =>
            {
                sour.ForEach(s =>
                {
                    if (!tar.ContainsKey(s.Id))
                    {
                        UnityEngine.Debug.LogError("111111");
                    }
                    var cp = tar[s.Id];
                    cp.IsOpen = s.Open;
                    cp.CurrentStageId = s.Stage;
                    // The server's reward dictionary replaces the local one outright.
                    cp.Rewards = s.BonusRewarded;
                    // Only stages the server lists are marked open and updated. Unlisted stages
                    // keep their current values.
                    s.Stages.ForEach(
                        t =>
                        {
                            var stage = cp.Stages[t.Id];
                            stage.DailyPassTime = t.Kill;
                            stage.IsOpen = true;
                            stage.Rate = t.Rate;
                            stage.ResetTime = t.ResetedNum;
                            stage.FirstPass = t.FirstPass;
                            stage.dtLastReward = t.dtLastReward;
                            stage.dayRewardCount = t.dayRewardCount;
                        });
                });
            };
            work(_normalChapter, msg.Info);
            work(_difficultChapter, msg.DifficultChapter);
            // ZhanYi progress is rebuilt only when the message carries it. Otherwise the previous
            // list stays.
            if (msg.ZhanYiProgress != null)
            {
                InitZhanProgress(msg.ZhanYiProgress);
            }
            if (OnSchapter != null)
                OnSchapter(msg);
        }

        /// <summary>
        /// Updates the local chapter set to match a battle result without waiting for a fresh
        /// SChapterInfo. It also stores which chapter the UI should show next.
        /// </summary>
        private void OnBtResult(SBtResult msg)
        {
            // x returns the chapter to show. It defaults to the fought stage's chapter, and
            // progress moves forward only when the won stage is the current frontier.
            Func<Dictionary<int, ChapterDetail>, StageInfoes, bool, int> x = (cp, m, isWin) =>
            {
                var showChapterId = 0;
                var cfgStage = CfgGenericity<StageCfg>.Get(msg.StageInfo.StageId);
                showChapterId = cfgStage.chapterId;
                if (isWin)
                {
                    if (!cp[m.ChapteId].Stages[m.StageId].FirstPass)
                    {
                        cp[m.ChapteId].Stages[m.StageId].FirstPass = true; //首通标记
                    }
                    // Winning an older stage again does not move progress. Only a win on the
                    // frontier stage opens the next one.
                    var curStage = _getCur(cp);
                    if (curStage == m.StageId)
                    {
                        // The next stage is taken as StageId + 1, so stage ids within and across
                        // chapters must run consecutively. Example: a win on frontier 103 opens
                        // 104, and CurrentStageId becomes 104.
                        if (_getLast(cp[m.ChapteId]) != m.StageId)
                        {
                            //章节内部进度 
                            var nextStage = cp[m.ChapteId].Stages[m.StageId + 1];
                            nextStage.IsOpen = true;
                            nextStage.FirstPass = false;
                            cp[m.ChapteId].CurrentStageId = m.StageId + 1;
                        }
                        else
                        {
                            //章节进度
                            cp[m.ChapteId].CurrentStageId = -1;
                            // Finishing a chapter's last stage marks it -1. The next chapter by
                            // key is then opened at StageId + 1, so a win on 105 opens stage 106,
                            // unless this was the final chapter.
                            if (cp.OrderBy(s => s.Key).LastOrDefault().Key != m.ChapteId)
                            {
                                var cpList = cp.OrderBy(s => s.Key).ToList();
                                var nextChap = cpList[cpList.FindIndex(s => s.Key == m.ChapteId) + 1];
                                nextChap.Value.IsOpen = true;
                                nextChap.Value.CurrentStageId = m.StageId + 1;
                                nextChap.Value.Stages[m.StageId + 1].IsOpen = true;
                                nextChap.Value.Stages[m.StageId + 1].FirstPass = false;
                            }
                        }
                        // After progress moves, the UI shows the highest open chapter, which may
                        // be the one just opened.
                        showChapterId = CurChapterId(IsDiff);
                    }
                    else
                    {
                        var curChapCfg = CfgGenericity<StageCfg>.Get(msg.StageInfo.StageId);
                        showChapterId = curChapCfg.chapterId;
                    }
                }

                // The stored rating only ever goes up. A lower or equal result leaves it
                // unchanged.
                var stageRate = cp[m.ChapteId].Stages[m.StageId];
                if (msg.Rate > stageRate.Rate)
                {
                    _upgradeRateContext.Upgrade = true;
                    var stageCfg = CfgGenericity<StageCfg>.Get(msg.StageInfo.StageId);
                    _upgradeRateContext.ChapterId = stageCfg.chapterId;
                    // The chapter's Rate is read on either side of the stage assignment, so
                    // OldRate and NewRate hold the values before and after this stage's change.
                    _upgradeRateContext.OldRate = GetChapter(stageCfg.chapterId, IsDiff).Rate;
                    stageRate.Rate = msg.Rate;
                    _upgradeRateContext.NewRate = GetChapter(stageCfg.chapterId, IsDiff).Rate;
                }
                // The daily count rises for every battle, won or lost.
                stageRate.DailyPassTime++; //日战斗次数+1
                return showChapterId;
            };
            // Battle types other than normal and difficult chapters leave progress and the shown
            // chapter id unchanged, but both battle-end events still fire below.
            switch (msg.Type)
            {
                case EnumBattleType.normal:
                    _mShowChapterId = x(_normalChapter, msg.StageInfo, msg.IsWin);
                    break;
                case EnumBattleType.diff_chapter:
                    _mShowChapterId = x(_difficultChapter, msg.StageInfo, msg.IsWin);
                    break;
            }
            // Two events go out: one keyed to this specific stage id and a general battle-end
            // event.
            Singleton<EventCenter>.Instance.DispatchEvent(EventCenter.GetEventCode(eCodeType.BattleEnd, msg.StageInfo.StageId), msg);
            Singleton<EventCenter>.Instance.DispatchEvent(eEvent.BattleEnd, msg);
        }

        /// <summary>
        /// A failed claim changes nothing and raises no event. A success marks the claimed slot and
        /// then notifies subscribers.
        /// </summary>
        private void OnSGetChapterBonusRecv(SGetChapterBonus msg)
        {
            Action<Dictionary<int, ChapterDetail>, SGetChapterBonus> work = (tar, s) =>
            {
                tar[s.ChapterId].Rewards[s.Level] = true;
            };
            if (!msg.IsSuccess)
                return;
            // Any battle type other than normal is treated as a difficult-chapter claim.
            work(msg.BtType == EnumBattleType.normal
                ? _normalChapter
                : _difficultChapter,
                msg);
            if (OnSGetChapterBonusExt != null)
                OnSGetChapterBonusExt(msg);
        }

        #endregion
    }
}
