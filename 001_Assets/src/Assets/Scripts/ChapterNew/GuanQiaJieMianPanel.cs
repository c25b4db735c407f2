/*
 * Drives the chapter screen: it shows one chapter's stages on a background, lets the player pick a
 * stage, and shows that stage's cost and rewards, with buttons to fight, sweep, change chapter or
 * switch between normal and difficult mode. Awake binds every button once, and onShow rebuilds the
 * panel for the chapter passed in an InParam. Heavier refresh work is spread over later frames by
 * a coroutine. The mode flag lives in ChapterMgr, and _mIsDiff mirrors it. _mStageId is the
 * selected stage that the fight, sweep, cost and reward code all read, so it must always be a
 * stage of the current chapter.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using cfg;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Cfg;
using GameServer.Proto.Public;
using Assets.Scripts.Public;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Resource;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Card;
using Assets.Scripts.Friend;
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.Role;
using System.Linq;
using static GameDebug;

namespace Assets.Scripts.Chapter
{
    public class GuanQiaJieMianPanel : View
    {
        /// <summary>
        /// Argument that onShow casts its param to; any other non-null type would fail the cast.
        /// fromWhich decides whether the title panel's menu is shown.
        /// </summary>
        public class InParam
        {
            public int chapterId;
            public FromWhichPanel fromWhich;
        }

        const int MaxAwardCount = 3;
        readonly Color _mLiangColor = new Color(172f / 255f, 196f / 255f, 201f / 255f);
        readonly Color _mAnColor = new Color(254f / 255f, 254f / 255f, 254f / 255f);

        /// <summary>
        /// Local copy of ChapterMgr.IsDiff, taken in onShow; the mode click handlers compare
        /// against it to ignore clicks on the mode already shown.
        /// </summary>
        private bool _mIsDiff;
        public bool MIsDiff
        {
            get { return _mIsDiff; }
            set { _mIsDiff = value; }
        }

        private GameObject _mChapterName;
        private GameObject _mStageItem;
        /// <summary>
        /// Stage cells of the current chapter keyed by stage id, rebuilt from scratch on each
        /// onShow.
        /// </summary>
        private Dictionary<int, GStageCell> _mStageItems;
        private GameObject _mStageBg;
        private GameObject _mStageName;
        // the stageId that user can challenge on 'GuanQiaJieMianPanel'
        private int _mStageId;
        public int MStageId
        {
            get { return _mStageId; }
            set { _mStageId = value; }
        }

        private int _mChapterId;
        
        public int MChapterId
        {
            get { return _mChapterId; }
            set { _mChapterId = value; }
        }
        

        private ChapterDetail _mChapterDetail;
        private GChapterRateRewardCell _mChapterRateRewardItem;


        private GameObject _mSelectPuTongChapter;     // select chapter mode ( 'PuTong' or 'TelvarelYing' )
        private GameObject _mSelectTelvarelYingChapter;

        private GameObject _mClose;

        /// <summary>
        /// Their local positions are saved in Awake because tweens move them, and
        /// ShowLeftRightSelect puts them back before replaying.
        /// </summary>
        private GameObject _mSelectLeft;             // when stage clear, user can select left and right to select next chapter to fight
        private GameObject _mSelectRight;

        private GameObject _mFight;

        private GuanQiaJieMian _mGuanQiaJieMian;

        private GameObject _mCostJunLing;
        /// <summary>
        /// Index 0 is DropItem3 and index 2 is DropItem1, following the order in which Awake adds
        /// them.
        /// </summary>
        private List<DropAwardItemCell> _mDropItemCells;
        private GameObject _mMeiRiDiaoLuo;

        /// <summary>
        /// Cost label colour as authored, restored by ShowJunLing before it decides whether to
        /// paint the label red.
        /// </summary>
        private Color _mOriginalColor;

        private Vector3 _mLeftOriginalPos;
        private Vector3 _mRightOriginalPos;

        private GameObject _mKaiZhanTeXiao;

        private GameObject _mPuTongStarRankBtn;
        private GameObject _mTelvarelYingStarRankBtn;

        private GameObject _mSaoDangBtn;

        private UITitlePanel mTitlePanel;

        /// <summary>
        /// Kept after onShow so that ShowChapter can reuse it with only chapterId changed;
        /// ShowChapter requires a prior onShow with a non-null param.
        /// </summary>
        private InParam mInParam;

        /// <summary>
        /// Registers the panel with ViewManager, gets widget references through GuanQiaJieMian, and
        /// attaches each button's click handler once; RemovDelegate clears these handlers on
        /// destroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
            ViewManager.GetInstance().addView(this);
            _mGuanQiaJieMian = new GuanQiaJieMian();
            _mGuanQiaJieMian.Init(this.gameObject);

            _mSelectPuTongChapter = _mGuanQiaJieMian.btn_PuTong;
            _mSelectTelvarelYingChapter = _mGuanQiaJieMian.btn_TelvarelYing;
            UIEventListener.Get(_mSelectPuTongChapter).onClick = OnClickPuTongChapter;
            UIEventListener.Get(_mSelectTelvarelYingChapter).onClick = OnClickTelvarelYingChapter;

            _mClose = transform.FindChildGameObject("UITitlePanel/QB/Up/btn_Return");
            UIEventListener.Get(_mClose).onClick = OnClickClose;

            _mSelectLeft = _mGuanQiaJieMian.btn_Previous;
            _mLeftOriginalPos = _mSelectLeft.transform.localPosition;
            UIEventListener.Get(_mSelectLeft).onClick = OnClickSelectLeft;

            _mSelectRight = _mGuanQiaJieMian.btn_Next;
            _mRightOriginalPos = _mSelectRight.transform.localPosition;
            UIEventListener.Get(_mSelectRight).onClick = OnClickSelectRight;

            _mFight = _mGuanQiaJieMian.btn_KaiZhan;
            UIEventListener.Get(_mFight).onClick = OnClickFight;

            _mChapterName = _mGuanQiaJieMian.txt_Name;
            _mStageBg = _mGuanQiaJieMian.Bk;
            _mStageName = _mGuanQiaJieMian.txt_ZhanLveQianYan;


            _mStageItem = _mGuanQiaJieMian.GuanKaIcon;
            // This is only the template cell; onShow clones it once per stage under the background
            // and keeps it hidden otherwise.
            AddComponentIfNotExist<GStageCell>(_mStageItem);

    
            _mChapterRateRewardItem = AddComponentIfNotExist<GChapterRateRewardCell>(_mGuanQiaJieMian.LowLeft);

            _mCostJunLing = _mGuanQiaJieMian.txt_TiLinergy;
            // Read before anything can recolour the label, so it holds the authored colour.
            _mOriginalColor =_mCostJunLing.GetComponent<UILabel>().color;

            _mDropItemCells = new List<DropAwardItemCell>();
            _mDropItemCells.Add(AddComponentIfNotExist<DropAwardItemCell>(_mGuanQiaJieMian.DropItem3));
            _mDropItemCells.Add(AddComponentIfNotExist<DropAwardItemCell>(_mGuanQiaJieMian.DropItem2));
            _mDropItemCells.Add(AddComponentIfNotExist<DropAwardItemCell>(_mGuanQiaJieMian.DropItem1));

            _mMeiRiDiaoLuo = _mGuanQiaJieMian.MeiRiDiaoLuo;

            _mPuTongStarRankBtn = _mGuanQiaJieMian.btn_PuTongBang;
            _mTelvarelYingStarRankBtn = _mGuanQiaJieMian.btn_TelvarelYingBang;

            UIEventListener.Get(_mPuTongStarRankBtn).onClick = OnClickPuTongStarRank;
            UIEventListener.Get(_mTelvarelYingStarRankBtn).onClick = OnClickTelvarelYingStarRank;

            _mSaoDangBtn = _mGuanQiaJieMian.btn_ShaoDang;
            UIEventListener.Get(_mSaoDangBtn).onClick = OnClickSaoDang;
        }

        /// <summary>
        /// Reads the mode from ChapterMgr, not from _mIsDiff, and sets both mode toggles explicitly
        /// so exactly one is on, showing the star-rank button that belongs to that mode.
        /// </summary>
        private void SetTelvarelYingPuTongRight()
        {
            if (Singleton<ChapterMgr>.Instance.IsDiff)  // telvarel ying
            {
                _mSelectPuTongChapter.GetComponent<UIToggle>().value = false;
                _mSelectTelvarelYingChapter.GetComponent<UIToggle>().value = true;
                
                _mPuTongStarRankBtn.SetActive(false);
                _mTelvarelYingStarRankBtn.SetActive(true);
            }
            else
            {
                _mSelectPuTongChapter.GetComponent<UIToggle>().value = true;
                _mSelectTelvarelYingChapter.GetComponent<UIToggle>().value = false;

                _mPuTongStarRankBtn.SetActive(true);
                _mTelvarelYingStarRankBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Returns to the main UI and destroys this panel, which runs onDestroy and clears the
        /// button handlers.
        /// </summary>
        private void OnClickClose(GameObject kGo)
        {
            PlayClick();
            ViewManager.GetInstance().ShowView<MainUIPanel>(-1, null, false);
            ViewManager.GetInstance().Destroy<GuanQiaJieMianPanel>();
        }

        private void OnClickTips()
        {
            PlayClick();
            ViewManager.GetInstance().ShowModalView<BaoXiangTips>(LAYER_ALERT, _mChapterId);
        }

        /// <summary>
        /// Does nothing when normal mode is already shown. Otherwise it writes the new mode into
        /// ChapterMgr before asking for CurChapterId, so the chapter id is resolved for normal
        /// mode, then rebuilds the panel for it.
        /// </summary>
        private void OnClickPuTongChapter(GameObject kGo)
        {
            PlayClick();

            if (!_mIsDiff)
            {
                return;
            }

            _mIsDiff = false;
            Singleton<ChapterMgr>.Instance.IsDiff = _mIsDiff;

            int chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff);
            onShow(new InParam()
            {
                chapterId = chapterId,
                fromWhich = FromWhichPanel.GuanQiaJieMianPanel
            });
            
        }

        /// <summary>
        /// Switching to difficult mode needs a role level of at least 9 and stage 1029 cleared in
        /// normal mode. Failing either check forces the normal toggle back on, undoing the toggle
        /// change from the click, and shows an alert. On success it follows the same steps as the
        /// normal-mode handler.
        /// </summary>
        private void OnClickTelvarelYingChapter(GameObject kGo)
        {
            if (Singleton<RoleMgr>.Instance.Level < 9 || !Singleton<ChapterMgr>.Instance.IsStageClear(1029, false))
            {
                _mSelectPuTongChapter.GetComponent<UIToggle>().value = true;

                AlertBox.Show("指挥官等级9级，且通关第三章时开放", 54, 54, 54, 255);
                return;
            }

            if (_mIsDiff)
            {
                return;
            }

            PlayClick();

            _mIsDiff = true;
            Singleton<ChapterMgr>.Instance.IsDiff = _mIsDiff;

            int chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff);
            onShow(new InParam()
            {
                chapterId = chapterId,
                fromWhich = FromWhichPanel.GuanQiaJieMianPanel
            });
        }

        /// <summary>
        /// Asks ChapterMgr for the next chapter in the current mode. If that chapter is open the
        /// panel is rebuilt for it; if not, alert 13017 is shown with the current chapter's Desc.
        /// </summary>
        private void OnClickSelectRight(GameObject kGo)
        {
            PlayClick();

            ChapterDetail detail = Singleton<ChapterMgr>.Instance.GetNextChapter(_mChapterId, Singleton<ChapterMgr>.Instance.IsDiff);
            int nextChapterId = detail.Id;
            if (detail.IsOpen)
            {
                onShow(new InParam()
                {
                    chapterId = nextChapterId,
                    fromWhich = FromWhichPanel.GuanQiaJieMianPanel
                });
            }
            else
            {
                ChapterCfg chapterCfg = CfgGenericity<ChapterCfg>.Get(_mChapterId);
                AlertBox.Show(13017, chapterCfg.Desc);
            }
        }

        /// <summary>
        /// Unlike the right arrow, this does not check IsOpen; ShowLeftRightSelect hides the arrow
        /// on the first chapter.
        /// </summary>
        private void OnClickSelectLeft(GameObject kGo)
        {
            PlayClick();

            int preChapterId = Singleton<ChapterMgr>.Instance.GetPreChapter(_mChapterId, Singleton<ChapterMgr>.Instance.IsDiff).Id;
            onShow(new InParam()
            {
                chapterId = preChapterId,
                fromWhich = FromWhichPanel.GuanQiaJieMianPanel
            });
        }

        /// <summary>
        /// Both star-rank buttons open the same StarRankPanel with a null argument at depth 100;
        /// only which button is visible differs by mode.
        /// </summary>
        private void OnClickPuTongStarRank(GameObject kGo)
        {
            ViewManager.GetInstance().ShowModalView<StarRankPanel>(100, null);
        }

        private void OnClickTelvarelYingStarRank(GameObject kGo)
        {
            ViewManager.GetInstance().ShowModalView<StarRankPanel>(100, null);
        }

        /// <summary>
        /// Checks run in order: the stage must be cleared, then energy and sweep tokens must each
        /// cover one sweep. The first failing check shows its own prompt and stops. If all pass,
        /// SaoDangPanel opens with the selected stage id.
        /// </summary>
        private void OnClickSaoDang(GameObject kGo)
        {
            if (!CheckStageClearForSaoDang())
            {
                AlertBox.Show(StringsConst.CAN_NOT_SAO_DANG_UNTIL_PASS_STAGE);
                return;
            }

            if (!Singleton<RoleMgr>.Instance.CheckJunLingEnoughForSaoDang(_mStageId, 1))
            {
                View.ShowNotEnoughEnergy();
                return;
            }

            if (!Singleton<RoleMgr>.Instance.CheckSaoDangFuEnoughForSaoDang(1))
            {
                View.ShowNotEnoughSaoDangFu();
                return;
            }

            ViewManager.GetInstance().ShowModalView<SaoDangPanel>(LAYER_WAITTING, _mStageId);
        }

        //  通关此关，则可扫荡
        private bool CheckStageClearForSaoDang()
        {
            // Looks the stage up in the mode currently stored in ChapterMgr.
            return Singleton<ChapterMgr>.Instance.IsStageClear(_mStageId, Singleton<ChapterMgr>.Instance.IsDiff);
        }

        /// <summary>
        /// Checks energy against the stage's configured cost, then the daily win limit for that
        /// stage in its chapter. If both pass, it opens the formation panel one depth above this
        /// panel's UIPanel and hides this panel instead of destroying it, so it can be shown again
        /// later.
        /// </summary>
        private void OnClickFight(GameObject kGo)
        {
            PlayClick();

            StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);
            int cost = stageCfg.cost;

            if (!Singleton<RoleMgr>.Instance.CheckJunLingCost(cost))
            {
                string colour_red = Utils.GetString(StringsConst.COLOUR_RED);
                string str = Utils.GetString(StringsConst.JUN_LING_NOT_ENNOUGH, colour_red + cost.ToString() + "[-]").Replace("\\n", "\n");
                var strArr = str.Split('\n');
                var context = new MessageBoxContext();
                context.IsHaveBiaoTi = false;
                context.IsShowWuPin = false;
                context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                for (int index = 0; index < strArr.Length; index++)
                {
                    var content = new MessageBoxContext.MessageBoxContent {TextStr = strArr[index]};
                    context.MessageBoxContentList.Add(content);
                }

                // The prompt gets the stage cost so it can show how much energy is required.
                View.ShowNotEnoughEnergy(cost);
                return;
            }

            if (Singleton<ChapterMgr>.Instance.CheckIsUptoMaxDayWins(stageCfg.chapterId, _mStageId))
            {
                AlertBox.Show(StringsConst.UP_TO_MAX_DAY_WINS);
                return;
            }



            // Depth is this panel's depth + 1, so if this panel sits at depth 10 the formation
            // panel opens at 11 and draws above it.
            int currentDepth = transform.GetComponent<UIPanel>().depth + 1;
            ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(currentDepth, MakeBuZhenContext(), false);
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetVisible(false);
        }

        /// <summary>
        /// Builds the formation context for the selected stage: battle type by mode, then the enemy
        /// front line from the monster config's MonsterList and the reserve from its Backups. Each
        /// enemy is a non-hero entry at its configured position, with ZhanFa 0.
        /// </summary>
        BuZhenContext MakeBuZhenContext()
        {
            StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);
            BuZhenContext context = new BuZhenContext();

            context.Type = BuZhenContext.BuZhenType.Chapter;
            if(Singleton<ChapterMgr>.Instance.IsDiff)
            {
                context.Type = BuZhenContext.BuZhenType.DifficultChapter;
            }

            context.StageId = _mStageId;
            
            //  fill enemy army
            context.EnemyTroops = new List<BuZhenContext.UserData>();
            context.EnemyTroopsBackups = new List<BuZhenContext.UserData>();

            MonsterCfg monsterCfg = CfgGenericity<MonsterCfg>.Get(stageCfg.monsterId);
            var armys = monsterCfg.MonsterList;
            foreach (var army in armys)
            {
                BuZhenContext.UserData data = new BuZhenContext.UserData();
                data.CfgId = army.ArmyId;
                data.Position = army.ArmyPos;
                data.Hero = false;

                CardCfg card = CardsCfg.Get(data.CfgId);
                // Enemy level comes from the card config of the army id rather than from the stage
                // or monster config.
                data.Level = card.BingZhongDengJi;      // stage monster march level don't set, so just use army level
                data.ZhanFa = 0;

                context.EnemyTroops.Add(data);
            }

            //  fill enemy backups
            var backups = monsterCfg.Backups;
            foreach (var army in backups)
            {
                BuZhenContext.UserData data = new BuZhenContext.UserData();
                data.CfgId = army.ArmyId;
                data.Position = army.ArmyPos;
                data.Hero = false;

                CardCfg card = CardsCfg.Get(data.CfgId);
                data.Level = card.BingZhongDengJi;      // stage monster march level don't set, so just use army level
                data.ZhanFa = 0;

                context.EnemyTroopsBackups.Add(data);
            }

            // Assigned last, from the context's own GetZhanLi, after both enemy lists are filled.
            context.ZhanLi  = context.GetZhanLi();
            return context;
        }

        protected override void onDestroy()
        {
            RemovDelegate();
        }
        
        /// <summary>
        /// Fills the chapter rating-reward widget for the current chapter id; needs _mChapterDetail
        /// to be set, as onShow does just before calling it.
        /// </summary>
        void FillRateReward()
        {
            int rewardRate = _mChapterDetail.Rate;
            int nextRateIndex = GetNextRewardIndex();
            _mChapterRateRewardItem.Init(_mChapterId);
        }

        /// <summary>
        /// Called from outside with a chapter bonus reply. Replies for any chapter other than the
        /// one on screen are ignored; otherwise the reply goes to the chest cell for that chapter
        /// and level.
        /// </summary>
        public void UpdateBaoXiangStatus(SGetChapterBonus msg)
        {
            // refresh stage box status
            if (_mChapterId != msg.ChapterId)
            {
                return;
            }

            _mChapterRateRewardItem.GetBaoXiang(msg.ChapterId, msg.Level).OnSGetChapterBonusExt(msg);
        }

        /// <summary>
        /// Walks the chapter's rewards in enumeration order and returns the key of the first one
        /// whose value is false, i.e. not yet received. For example, with keys 1, 2, 3 mapped to
        /// true, false, false it returns 2. If every reward is received it returns the last key,
        /// and on an empty collection the key type's default.
        /// </summary>
        int GetNextRewardIndex()
        {
            var rewards = _mChapterDetail.Rewards;
            foreach (var reward in rewards)
            {
                if (reward.Value)
                {
                    continue;
                }

                return reward.Key; // not receive, return it
            }

            // all receive, return last one
            return rewards.LastOrDefault().Key;
        }

        /// <summary>
        /// Fills one cloned cell and positions it. Only open stages get a click handler on their
        /// head icon, so closed stages cannot be selected. The handler is added with += to a cell
        /// that onShow has just cloned.
        /// </summary>
        private void FillStage(StageDetail stageDetail)
        {
            GStageCell stageItem = _mStageItems[stageDetail.Id];

            stageItem.FillStage(stageDetail, _mChapterId);

            if (stageDetail.IsOpen)
            {
                UIEventListener.Get(stageItem.HeadIcon).onClick += OnClickStage;
            }

            SetRightPositionForStage(stageDetail.Id);
            
        }

        /// <summary>
        /// The stage id is read from the clicked head icon's UIContext. Clicking the
        /// already-selected stage acts as pressing Fight. Any other stage is deselected and
        /// reselected in two steps around the id change, so the old cell loses its highlight before
        /// the reward, name and cost are refreshed for the new id.
        /// </summary>
        private void OnClickStage(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            int stageId = UIContext.Get<int>(go);

            if(stageId == _mStageId)
            {
                OnClickFight(go);
                return;
            }

            ShowSelectStage(false);

            _mStageId = stageId;

            ShowSlectStageReward();
            ShowSlectStageName();
            ShowJunLing();

            ShowSelectStage(true);
        }

        /// <summary>
        /// The position is relative to the background that holds the cells, taken straight from the
        /// stage config's X and Y; for example positionX 120 and positionY -40 place the cell at
        /// (120, -40, 0).
        /// </summary>
        private void SetRightPositionForStage(int stageId)
        {
            StageCfg stageCfg = CfgGenericity<cfg.StageCfg>.Get(stageId);
            Vector3 offset = GetStagePosition(stageCfg);
            _mStageItems[stageId].transform.localPosition = Vector3.zero + offset;
        }

        private Vector3 GetStagePosition(StageCfg stageCfg)
        {
            return new Vector3(stageCfg.positionX, stageCfg.positionY, 0);
        }

        protected override void onHide(Type childView = null)
        {

        }

        protected override void onInit()
        {
            AddDelegate();
        }

        void ResetLeftRightArrowEffect()
        {
            UITweener[] uiTweens = _mSelectLeft.transform.GetComponents<UITweener>();
            foreach (var tween in uiTweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }

            UITweener[] fwdTweens = _mSelectRight.transform.GetComponents<UITweener>();
            foreach (var tween in fwdTweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        /// <summary>
        /// Rebuilds the whole panel for mInParam.chapterId. It hides both arrows until the
        /// coroutine decides on them, syncs _mIsDiff from ChapterMgr, loads the chapter detail, and
        /// picks the selected stage. It then destroys every child of the background and clones one
        /// template cell per stage. A null param only logs an error and leaves the panel unchanged.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            Singleton<GuideEvent>.Instance.GuanQiaOnShow();
            Singleton<GuideEvent>.Instance.TelvarelYingGuanQiaOnShow();
            _mSelectLeft.SetActive(false);
            _mSelectRight.SetActive(false);

            if (param != null)
            {

                mInParam = (InParam)param;
                // The title menu is shown only when the panel was opened from the main UI or from
                // the battle result panel.
                mTitlePanel.SetMenuVisible(mInParam.fromWhich == FromWhichPanel.MainUIPanel || mInParam.fromWhich == FromWhichPanel.BattleResultPanel);
                _mIsDiff = Singleton<ChapterMgr>.Instance.IsDiff;

                _mChapterId = mInParam.chapterId;

                _mChapterDetail = Singleton<ChapterMgr>.Instance.GetChapter(_mChapterId, Singleton<ChapterMgr>.Instance.IsDiff);

                FillRateReward();

                // CurrentStageId is -1 when no stage is current; then the last stage of the
                // chapter is selected instead.
                if (_mChapterDetail.CurrentStageId != -1)
                {
                    _mStageId = _mChapterDetail.CurrentStageId;
                }
                else  // selec last stage
                {
                    _mStageId = _mChapterDetail.Stages.LastOrDefault().Key;
                }


                DestroyAllChildren(_mStageBg);        // clear all stage items
                // The template is activated just for the cloning so the copies start active, then
                // hidden again so it never shows itself.
                _mStageItem.SetActive(true);
                _mStageItems = new Dictionary<int, GStageCell>();
                foreach (var stage in _mChapterDetail.Stages)
                {
                    _mStageItems[stage.Key] = NGUITools.AddChild(_mStageBg, _mStageItem).GetComponent<GStageCell>();
                    FillStage(stage.Value);
                }
                _mStageItem.SetActive(false);


                // The coroutine's first step comes after a yield, so onShow returns before any of
                // it runs. ShowChapter relies on this by changing _mStageId right after calling
                // onShow.
                StartCoroutine(ShowConroutine(param));
            }
            else
            {
                GameDebug.LogError("GuanQiaJieMianPanel.OnShow param == null");
            }
        }

        /// <summary>
        /// Each yield return true waits one frame, so background and title, mode toggles, stage
        /// selection with cost and rewards and arrows, and the sweep button are each applied a
        /// frame apart. Every step reads _mStageId and _mChapterId when it runs, not when the
        /// coroutine started.
        /// </summary>
        IEnumerator ShowConroutine(object param = null)
        {
            yield return true;

            ChapterCfg chapterCfg = CfgGenericity<ChapterCfg>.Get(_mChapterId);
            SetUISpriteName(_mStageBg, chapterCfg.BgAtlas, chapterCfg.BgSprite);
            SetLabelText(_mChapterName, chapterCfg.Name);

            yield return true;

            SetTelvarelYingPuTongRight();

            yield return true;

            // Clearing and then setting the highlight on the same cell makes sure it ends selected
            // whatever state the cell started in.
            ShowSelectStage(false);
            ShowSelectStage(true);
            ShowSlectStageReward();
            ShowSlectStageName();
            ShowJunLing();
            ShowLeftRightSelect();

            yield return true;

            CheckToShowSaoDang();
        }

        void AddDelegate()
        {
        }

        /// <summary>
        /// Clears the click handlers that Awake attached to the fixed buttons.
        /// </summary>
        void RemovDelegate()
        {
            UIEventListener.Get(_mSelectPuTongChapter).onClick = null;
            UIEventListener.Get(_mSelectTelvarelYingChapter).onClick = null;
            UIEventListener.Get(_mClose).onClick = null;
            UIEventListener.Get(_mSelectLeft).onClick = null;
            UIEventListener.Get(_mSelectRight).onClick = null;
            UIEventListener.Get(_mFight).onClick = null;
            UIEventListener.Get(_mPuTongStarRankBtn).onClick = null;
            UIEventListener.Get(_mTelvarelYingStarRankBtn).onClick = null;
            UIEventListener.Get(_mSaoDangBtn).onClick = null;
        }

        /// <summary>
        /// Relies on GetSelectStageItem finding a cell for _mStageId; if none matches it returns
        /// null and this line throws.
        /// </summary>
        private void ShowSelectStage(bool show)
        {
            GameObject selectItem = GetSelectStageItem(_mStageId);    
            selectItem.GetComponent<GStageCell>().SetSelect(show);      
        }

        /// <summary>
        /// Stops tweens on the selected cell's GuanKa child, restores its scale and its position
        /// from the cell's OriginalPos, and hides the XuanZhongTeXiao effect.
        /// </summary>
        private void StopSelectStageTween()
        {
            GameObject selectObj = GetSelectStageItem(_mStageId);
            GameObject selectIcon = selectObj.transform.FindChild("GuanKa").gameObject;
            iTween.Stop(selectIcon);
            selectIcon.transform.localScale = Vector3.one;
            
            selectIcon.transform.localPosition = selectObj.GetComponent<GStageCell>().OriginalPos;

            GameObject effect = selectObj.transform.FindChild("XuanZhongTeXiao").gameObject;
            effect.SetActive(false);
        }

        /// <summary>
        /// Resets the selected icon to scale 1 at OriginalPos, starts the scale tween chain on it,
        /// and shows the XuanZhongTeXiao effect.
        /// </summary>
        private void PlaySelectStageTween()
        {
            GameObject selectObj = GetSelectStageItem(_mStageId);
            GameObject selectIcon = selectObj.transform.FindChild("GuanKa").gameObject;
            iTween.Stop(selectObj); // stop the 'PlayScaleDownTween' operation first
            selectIcon.transform.localScale = Vector3.one;

            selectIcon.transform.localPosition = selectObj.GetComponent<GStageCell>().OriginalPos;

            PlayScaleDownTween(selectIcon);

            GameObject effect = selectObj.transform.FindChild("XuanZhongTeXiao").gameObject;
            effect.SetActive(true);
        }

        /// <summary>
        /// First link of a tween chain: shrink to 0.8 over 0.05 s. iTween then calls
        /// PlayScaleUpTween by name on this panel's game object, so renaming that method breaks the
        /// chain.
        /// </summary>
        private void PlayScaleDownTween(GameObject go)
        {
            GameObject selectObj = GetSelectStageItem(_mStageId);
            GameObject selectIcon = selectObj.transform.FindChild("GuanKa").gameObject;
            Hashtable args = new Hashtable();

            args.Add("time", 0.05f);
            args.Add("x", 0.8f);
            args.Add("y", 0.8f);
            args.Add("z", 0.8f);
            args.Add("oncomplete", "PlayScaleUpTween");
            args.Add("oncompletetarget", gameObject);

            iTween.ScaleTo(selectIcon, args);
        }

        /// <summary>
        /// Second link: grow to 1.2 over 0.15 s, then PlayMoveTween is called by name.
        /// </summary>
        private void PlayScaleUpTween()
        {
            GameObject selectObj = GetSelectStageItem(_mStageId);
            GameObject selectIcon = selectObj.transform.FindChild("GuanKa").gameObject;
            Hashtable args = new Hashtable();

            args.Add("time", 0.15f);
            args.Add("x", 1.2f);
            args.Add("y", 1.2f);
            args.Add("z", 1.2f);
            args.Add("oncomplete", "PlayMoveTween");
            args.Add("oncompletetarget", gameObject);

            iTween.ScaleTo(selectIcon, args);
        }

        /// <summary>
        /// Last link: a bouncing 0.03 move along y over 0.35 s, looped back and forth with pingpong
        /// until stopped.
        /// </summary>
        private void PlayMoveTween()
        {
            GameObject selectObj = GetSelectStageItem(_mStageId);
            GameObject selectIcon = selectObj.transform.FindChild("GuanKa").gameObject;
            Hashtable args = new Hashtable();

            args.Add("easetype", iTween.EaseType.easeInOutBounce);
            args.Add("time", 0.35f);
            args.Add("loopType", "pingpong");
            args.Add("x", 0f);
            args.Add("y", 0.03f);
            args.Add("z", 0f);

            iTween.MoveBy(selectIcon, args);
        }

        /// <summary>
        /// Finds a cell by the stage id stored in its head icon's UIContext, not by the dictionary
        /// key, and returns null when nothing matches.
        /// </summary>
        GameObject GetSelectStageItem(int stageId)
        {
            foreach(var item in _mStageItems)
            {
                if(stageId == UIContext.Get<int>(item.Value.HeadIcon))
                {
                    return item.Value.gameObject;
                }
            }

            return null;
        }

        private void ShowSlectStageName()
        {
            StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);
            SetLabelText(_mStageName, stageCfg.name);
        }

        private void ShowSlectStageReward()
        {
            FillStageDrops();
        }

        /// <summary>
        /// When the stage's FirstPass flag is set, it shows the stage config's dropAwards under the
        /// daily-drop caption. Otherwise it shows the rewards from the stage's
        /// FirstPassStageRewardsCfg under the first-win caption. At most MaxAwardCount cells are
        /// used; with 2 awards, cells 0 and 1 are filled and cell 2 is hidden, and awards beyond
        /// the third are not shown.
        /// </summary>
        private void FillStageDrops()
        {
            StageDetail stage = _mChapterDetail.Stages[_mStageId];
            if (stage.FirstPass)
            {
                _mMeiRiDiaoLuo.transform.Find("txt_MeiRi").GetComponent<UILabel>().text = "每日掉落";

                StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);

                for (int i = 0; i < MaxAwardCount; ++i)
                {

                    // Each cell is hidden first, so a cell left over from a stage with more
                    // rewards does not stay visible.
                    _mDropItemCells[i].gameObject.SetActive(false);
                    if (i < stageCfg.dropAwards.Count)
                    {
                        AwardItem item = stageCfg.dropAwards[i];
                        _mDropItemCells[i].gameObject.SetActive(true);

                        _mDropItemCells[i].FillAward(item, false);
                    }
                }
            }
            else
            {
                _mMeiRiDiaoLuo.transform.Find("txt_MeiRi").GetComponent<UILabel>().text = "首胜";
                StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);
                int awardId = stageCfg.FirstPassAwardId;
                FirstPassStageRewardsCfg awardCfg = CfgGenericity<FirstPassStageRewardsCfg>.Get(awardId);
                for (int i = 0; i < MaxAwardCount; ++i)
                {
                    _mDropItemCells[i].gameObject.SetActive(false);
                    if (i < awardCfg.Rewards.Count)
                    {
                        AwardItem item = awardCfg.Rewards[i];
                        _mDropItemCells[i].gameObject.SetActive(true);
                        _mDropItemCells[i].FillAward(item, true);
                    }
                }
            }
        }

        /// <summary>
        /// The colour is reset before the check, so a label turned red earlier goes back to normal
        /// once energy is enough again.
        /// </summary>
        private void ShowJunLing()
        {
            StageCfg stageCfg = CfgGenericity<StageCfg>.Get(_mStageId);
            SetLabelText(_mCostJunLing, stageCfg.cost.ToString());
            SetLabelColor(_mCostJunLing, _mOriginalColor);
            //根据军令的数量判断消耗军令的颜色  红色＝军令不足
            if (!Singleton<RoleMgr>.Instance.CheckJunLingCost(stageCfg.cost))
            {
                SetLabelColor(_mCostJunLing, Color.red);
            }
        }

        /// <summary>
        /// Left arrow: hidden only on the first chapter of the current mode. Right arrow: hidden on
        /// the last chapter, and otherwise shown only when the chapter's CurrentStageId is -1. For
        /// example, a middle chapter with a stage still current shows the left arrow only.
        /// Positions are restored before the arrow tweens restart from the beginning.
        /// </summary>
        private void ShowLeftRightSelect()
        {
            int firstChapterId = Singleton<ChapterMgr>.Instance.FirstChapter(Singleton<ChapterMgr>.Instance.IsDiff).Id;
            int lastChapterId = Singleton<ChapterMgr>.Instance.LastChapter(Singleton<ChapterMgr>.Instance.IsDiff).Id;

            _mSelectLeft.transform.localPosition = _mLeftOriginalPos;
            _mSelectRight.transform.localPosition = _mRightOriginalPos;

            if (_mChapterId == firstChapterId)         // first
            {
                _mSelectLeft.SetActive(false);
            }
            else
            {
                _mSelectLeft.SetActive(true);        // tween effect
            }

            if (_mChapterId == lastChapterId)         // last
            {
                _mSelectRight.SetActive(false);
            }
            else if (Singleton<ChapterMgr>.Instance.GetChapter(_mChapterId, Singleton<ChapterMgr>.Instance.IsDiff).CurrentStageId == -1)       // current chapter all pass, then next chapter can fight
            {
                _mSelectRight.SetActive(true);             // tween effect
            }
            else
            {
                _mSelectRight.SetActive(false);
            }

            ResetLeftRightArrowEffect();
        }

        private void PlayClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
        }

        //购买军令确定
        public void OnBuyJunLingConfirm()
        {
            ViewManager.Ins.ShowModalView<UIShopBuyCurrency>(LAYER_ALERT, UIShopBuyCurrency.CurrencyType.Engergy);

        }

        //购买扫荡符确定
        public void OnBuySaoDangFuConfirm()
        {
            UIShop.InParam param = new UIShop.InParam();
            param.fromWhich = FromWhichPanel.GuanQiaJieMianPanel;
            param.shopType = EnumShopType.Gifts;
            ViewManager.Ins.ShowModalView<UIShop>(LAYER_ALERT, param);
        }

        /// <summary>
        /// Rebuilds the panel for ChapterMgr's current chapter in the current mode. ShowJunLing
        /// runs straight away because the coroutine's own cost refresh happens frames later.
        /// </summary>
        public override void RefreshData()
        {
            int chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff);
            onShow(new InParam()
            {
                chapterId = chapterId,
                fromWhich = FromWhichPanel.GuanQiaJieMianPanel
            });
            ShowJunLing();
        }

        /// <summary>
        /// Shows a given chapter with a given stage selected. It reuses mInParam, so fromWhich
        /// keeps its previous value. The first highlight call clears the default stage chosen by
        /// onShow. Because the coroutine runs later, its selection steps also use selectStageId.
        /// </summary>
        public void ShowChapter(int chapterId, int selectStageId)
        {
            
            gameObject.transform.localScale = Vector3.one;
            
            mInParam.chapterId = chapterId;
            onShow(mInParam);
            
            ShowJunLing();

            ShowSelectStage(false);
            _mStageId = selectStageId;

            ShowSlectStageName();
            ShowSlectStageReward();
            ShowSelectStage(true);
        }
    
        //  事件 等级、武将升级
        public void OnUpgradeWuJiangLevelOrNumConfirm()
        {
            ShangZhenPanel.InParam param = new ShangZhenPanel.InParam();
            param.fromWhich = FromWhichPanel.GuanQiaJieMianPanel;

            int currentDepth = transform.GetComponent<UIPanel>().depth + 1;
            ViewManager.GetInstance().ShowView<ShangZhenPanel>(currentDepth, param, false);
            gameObject.SetActive(false);
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetFightBtnEnable(true);
        }

        public void OnUpgradeWuJiangLevelOrNumCancel()
        {
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetFightBtnEnable(true);
        }

        //  申请好友确定
        public void SendRequstFriendConfirm()
        {
            Singleton<FriendMgr>.Instance.AddFriend(Singleton<BattleMgr>.Instance.FriendAmry.RoleId);
            Utils.StartConroutine(Singleton<ChapterMgr>.Instance.HandleWuJiangLevelOrNumUpgradeConroutine(true, false));
        }

        public void SendRequstFriendCancel()
        {
            Utils.StartConroutine(Singleton<ChapterMgr>.Instance.HandleWuJiangLevelOrNumUpgradeConroutine(false, false));
        }

        /// <summary>
        /// Enables or disables clicks on Fight by switching its BoxCollider, leaving the button's
        /// look unchanged.
        /// </summary>
        public void SetFightBtnEnable(bool enable)
        {
            _mFight.GetComponent<BoxCollider>().enabled = enable;
        }

        /// <summary>
        /// The sweep button is shown only when ChapterMgr.OpenSaoDang is set. Each call that shows
        /// it adds 2 to the collider's z size, so after three such calls z is 6 larger than
        /// authored.
        /// </summary>
        private void CheckToShowSaoDang()
        {
            _mSaoDangBtn.SetActive(false);
            if (Singleton<ChapterMgr>.Instance.OpenSaoDang)
            {
                _mSaoDangBtn.SetActive(true);
                BoxCollider coll = _mSaoDangBtn.GetComponent<BoxCollider>();
                coll.size = new Vector3(coll.size.x, coll.size.y, coll.size.z + 2);
            }
        }
    }
}
