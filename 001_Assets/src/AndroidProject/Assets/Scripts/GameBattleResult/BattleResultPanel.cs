/*
 * Shows the result screen after a battle and then routes the player onward. The flow runs in this
 * order: onInit takes the result from BattleMgr, then onShow draws the win or lose banner, rate
 * slots, stars, reward cells and role exp. After 0.7 s, PlayRewardsTween reveals the queued reward
 * cells one by one and then shows the buttons that fit the battle type. Tapping the background
 * runs PassRewardsTween, which reveals everything at once instead. A button click stores the
 * choice in _mChapterEnum and loads the main scene; when that load group finishes,
 * OnMainSceneLoaded opens the next panel from the battle type and that choice, then destroys this
 * panel.
 */
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using Assets.Scripts.Load;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Chapter;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Friend;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Audio;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Guide;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using Assets.Scripts.JJC;
using Assets.Scripts.Chat;
using Assets.Scripts.Factory;
using Assets.Scripts.KuangChang;
using GameServer.Proto.Protocol.Factory;
namespace Assets.Scripts.GameBattleResult
{
    using cfg;
    /// <summary>
    /// A View that ViewManager drives through Awake, onInit, onShow, onHide and onDestroy; it keeps
    /// the battle result and the reveal queue as shared state between those calls.
    /// </summary>
    public class BattleResultPanel : View
    {


        /// <summary>
        /// Set true by the ChongXinTiaoZhan and XiaYiGuanQia clicks, false by GuanQiaXuanZe; the
        /// chapter handlers reset it to false when the daily win limit blocks a refight.
        /// CheckAndSendFriendRequest reads it to choose which panel's friend handlers to use, and
        /// passes it to the ChapterMgr upgrade coroutine.
        /// </summary>
        private bool _mIsFightAgain;

        #region father property

        private GameObject _mWin;

        private GameObject _mLose;

        /// <summary>
        /// Index i of this list, of _mWeiDaChengs and of _mRankStars matches slot i of RateSource;
        /// Awake fills each list with exactly three objects.
        /// </summary>
        private List<GameObject> _mDaChengs;

        private List<GameObject> _mWeiDaChengs;

        private List<GameObject> _mRankStars;

        /// <summary>
        /// Handle returned by AudioMgr when the sound starts; onShow resets it to 0 and onHide
        /// passes it back to stop the sound.
        /// </summary>
        private int _mWinSoundId;

        private int _mLoseSoundId;

        #endregion

        #region self property

        private GameObject _mRoot;

        /// <summary>
        /// Replaced in onInit with BattleMgr's current result; every show, button and routing step
        /// reads it.
        /// </summary>
        private SBtResult _mGameBattleResult;

        private GameObject _mWinDrop;

        private GameObject _mWinDropItem;

        private UIGrid _mWinGrid;

        private GameObject _mLoseDrop;

        private GameObject _mLoseDropItem;

        private UIGrid _mLoseGrid;

        /// <summary>
        /// FIFO of reward cells still to be revealed, in award order; ShowRewards appends, and
        /// PlayRewardsTween or ShowRewardsRight removes from the front.
        /// </summary>
        private LinkedList<JiangLiValueDic> _mJiangLiList = new LinkedList<JiangLiValueDic>();

        private GameObject _mChongXinTiaoZhan;

        private GameObject _mGuanQiaXuanZe;

        private GameObject _mXiaYiBu;

        private GameObject _mXiaYiGuanQia;

        private GameObject _mChongXinTiaoZhanLabel;

        /// <summary>
        /// Which button started the scene load; OnMainSceneLoaded reads it after loading finishes.
        /// The XiaYiBu click leaves it unchanged, and its default is XiaYiGuanQia.
        /// </summary>
        private ChapterEnum _mChapterEnum;

        /// <summary>
        /// Seconds between onShow and the first reward reveal; onShow sets it to 0.7.
        /// </summary>
        private float _mDelayDuration;

        /// <summary>
        /// Timer from TimeUtil.DelayCall that fires OnTimeOut; skipping, the buttons and the end of
        /// the coroutine cancel it so the reveal cannot start late.
        /// </summary>
        private int _mTimerId;

        private GameObject _mRoleExp;

        private GameObject _mRoleExpLabel;

        #endregion

        #region interface code

        private BattleResult _mBattleResult;

        /// <summary>
        /// Binds the prefab objects through BattleResult, builds the slot lists and reward
        /// templates, and hooks the button clicks; all four buttons start hidden until
        /// SetButtonsRight picks some.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _mBattleResult = new BattleResult();
            _mBattleResult.Init(gameObject);

            _mRoot = _mBattleResult.Bg;
            // The background gets a collider for the skip tap, but it stays disabled until onShow
            // enables it, so no tap can skip before the result is drawn.
            int finger = -1;
            AddUiBoxCollider(_mRoot, finger);
            _mRoot.GetComponent<BoxCollider>().enabled = false;
            UIEventListener.Get(_mRoot).onClick = PassRewardsTween;

            _mDaChengs = new List<GameObject>();
            _mDaChengs.Add(_mBattleResult.DaCheng1);
            _mDaChengs.Add(_mBattleResult.DaCheng2);
            _mDaChengs.Add(_mBattleResult.DaCheng3);

            _mWeiDaChengs = new List<GameObject>();
            _mWeiDaChengs.Add(_mBattleResult.WeiDaCheng1);
            _mWeiDaChengs.Add(_mBattleResult.WeiDaCheng2);
            _mWeiDaChengs.Add(_mBattleResult.WeiDaCheng3);

            _mRankStars = new List<GameObject>();
            _mRankStars.Add(_mBattleResult.StarIcon1);
            _mRankStars.Add(_mBattleResult.StarIcon2);
            _mRankStars.Add(_mBattleResult.StarIcon3);

            _mWinDrop = _mBattleResult.WinDrop;
            _mWinGrid = _mBattleResult.WinGrid.GetComponent<UIGrid>();
            _mWinDropItem = _mBattleResult.WinDropItem;
            // Each reward template carries an AwardItemCell2 so the clones made in ShowRewards can
            // be filled with an award.
            AddComponentIfNotExist<AwardItemCell2>(_mWinDropItem);

            _mLoseDrop = _mBattleResult.LoseDrop;
            _mLoseGrid = _mBattleResult.LoseGrid.GetComponent<UIGrid>();
            _mLoseDropItem = _mBattleResult.LoseDropItem;
            AddComponentIfNotExist<AwardItemCell2>(_mLoseDropItem);

            _mWin = _mBattleResult.Win;
            _mLose = _mBattleResult.Lose;

            _mChongXinTiaoZhan = _mBattleResult.btn_ChongXinTZ;
            UIEventListener.Get(_mChongXinTiaoZhan).onClick = OnClickChongXinTiaoZhan;
            _mChongXinTiaoZhan.SetActive(false);
            _mChongXinTiaoZhanLabel = _mBattleResult.txt_GuanQiaXuanZhe;

            _mGuanQiaXuanZe = _mBattleResult.btn_GuanQiaXuanZhe;
            UIEventListener.Get(_mGuanQiaXuanZe).onClick = OnClickGuanQiaXuanZe;
            _mGuanQiaXuanZe.SetActive(false);

            _mXiaYiGuanQia = _mBattleResult.btn_XiaYiGuanQia;
            UIEventListener.Get(_mXiaYiGuanQia).onClick = OnClickXiaYiGuanQia;
            _mXiaYiGuanQia.SetActive(false);

            _mXiaYiBu = _mBattleResult.btn_XiaYiBu;
            UIEventListener.Get(_mXiaYiBu).onClick = OnClickXiaYiBu;
            _mXiaYiBu.SetActive(false);

            _mChapterEnum = ChapterEnum.XiaYiGuanQia;

            _mRoleExp = _mBattleResult.txt_ZhiHuiGuanTelvarelYan;
            _mRoleExpLabel = _mBattleResult.txt_ZhiHuiGuanTelvarelYanZhi;

            // Registers the panel with ViewManager so its lifecycle calls and GetView lookups
            // reach this instance.
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Skip path: it finishes what PlayRewardsTween would finish, but at once. Clearing onClick
        /// and disabling the collider makes the skip a one-time action.
        /// </summary>
        private void PassRewardsTween(GameObject go)
        {
            _mRoot.GetComponent<BoxCollider>().enabled = false;
            UIEventListener.Get(_mRoot).onClick = null;
            ShowRewardsRight();
            SetButtonsRight();
            CheckToShowLevelUp();
        }

        private void ShowRewardsRight()
        {
            // Cancelling the timer stops OnTimeOut from starting the coroutine later; stopping
            // coroutines keeps PlayRewardsTween from removing entries while this loop drains the
            // queue.
            TimeUtil.CancelCall(_mTimerId);
            StopAllCoroutines();

            // Forces every cell still queued, and its children, to full scale and active, then
            // empties the queue; a coroutine started afterwards would find nothing left to reveal.
            while (_mJiangLiList.Count > 0)
            {
                RecursiveSetScale(_mJiangLiList.First.Value.JiangLi, 1.0f);
                _mJiangLiList.First.Value.JiangLi.transform.localScale = Vector3.one;
                _mJiangLiList.First.Value.JiangLi.SetActive(true);
                _mJiangLiList.RemoveFirst();
            }
        }

        /// <summary>
        /// Picks the visible buttons from BattleMgr's battle type. The label starts with one text
        /// and only the ZhanYi branch overrides it. Types not listed leave every button as Awake
        /// left it, hidden.
        /// </summary>
        private void SetButtonsRight()
        {
            SetLabelText(_mChongXinTiaoZhanLabel, "关卡选择");
            BattleContext bctx = Singleton<BattleMgr>.Instance.Context;
            switch (bctx.Type)
            {
                case BattleContext.BattleType.Chapter:
                case BattleContext.BattleType.DifficultChapter:
                    {
                        _mXiaYiBu.SetActive(false);
                        _mChongXinTiaoZhan.SetActive(true);
                        _mGuanQiaXuanZe.SetActive(true);
                        _mXiaYiGuanQia.SetActive(true);
                        // The next-stage button stays hidden on a loss, or when ChapterMgr reports
                        // that the current mode's stages are cleared.
                        if (!_mGameBattleResult.IsWin || CheckLastChapterStage())
                        {
                            _mXiaYiGuanQia.SetActive(false);
                        }
                    }
                    break;
                case BattleContext.BattleType.ZhanYi:
                    {
                        SetLabelText(_mChongXinTiaoZhanLabel, "战役选择");
                        _mXiaYiBu.SetActive(false);
                        _mChongXinTiaoZhan.SetActive(false);
                        _mGuanQiaXuanZe.SetActive(true);
                        // Example: the selected war's config, looked up at CurSelWarIndex + 1, has
                        // 5 stages, and CurSelStageIndex is 4, so passed is 5 and equals total. On
                        // a win that shows the alert and hides the next button.
                        int total = CfgGenericity<DungeonCfg>.Get(Singleton<DungeonMgr>.Instance.CurSelWarIndex + 1).StageInfo.Count;
                        int passed = (Singleton<DungeonMgr>.Instance.CurSelStageIndex + 1);
                        bool b = total == passed;
                        if (_mGameBattleResult.IsWin && b)
                        {
                            AlertBox.Show("当前战役已全部通关", 54, 54, 54);
                            _mXiaYiGuanQia.SetActive(false);
                        }
                        else if (!_mGameBattleResult.IsWin)
                        {
                            _mXiaYiGuanQia.SetActive(false);
                        }
                        else
                        {
                            _mXiaYiGuanQia.SetActive(true);
                        }

                    }
                    break;
                case BattleContext.BattleType.JJC:
                case BattleContext.BattleType.Friend:
                case BattleContext.BattleType.Chat:
                case BattleContext.BattleType.RobFactory:
                // These battle types only get the XiaYiBu button; their OnMainSceneLoaded branches
                // route by type alone.
                case BattleContext.BattleType.ClansBattle:
                    {
                        _mChongXinTiaoZhan.SetActive(false);
                        _mGuanQiaXuanZe.SetActive(false);
                        _mXiaYiGuanQia.SetActive(false);
                        _mXiaYiBu.SetActive(true);
                    }
                    break;
                default:
                    break;
            }

            // Runs after every battle type, so the guide event fires whether the coroutine or the
            // skip tap ends the reveal.
            Singleton<GuideEvent>.Instance.BattleResultOnShow();
        }

        /// <summary>
        /// Only applies to chapter, difficult chapter and expedition results. It can run twice: the
        /// root collider stays on after the coroutine ends, so a later tap calls PassRewardsTween.
        /// levelUpTipOpened keeps the level-up modal to one opening per panel instance.
        /// </summary>
        private void CheckToShowLevelUp()
        {
            if (_mGameBattleResult.Type == EnumBattleType.BattleType_Chapter ||
                _mGameBattleResult.Type == EnumBattleType.BattleType_DifficultChapter ||
                _mGameBattleResult.Type == EnumBattleType.BattleType_Expedition)
            {
                bool isLevelUp = _mGameBattleResult.RoleLevelUpContext.IsLevelUp;
                if (isLevelUp)
                {
                    CRoleLevelUpContext context = new CRoleLevelUpContext();
                    context.OldLevel = _mGameBattleResult.RoleLevelUpContext.OldLevel;
                    context.NewLevel = _mGameBattleResult.RoleLevelUpContext.NewLevel;
                    // IsSaoDang is false because this context comes from a fought battle.
                    context.SatgeId = _mGameBattleResult.StageInfo.StageId;
                    context.IsSaoDang = false;

                    if (!levelUpTipOpened)
                    {
                        ViewManager.GetInstance().ShowModalView<RoleLevelUpPanel>(LAYER_TOPPEST, context);
                        levelUpTipOpened = true;
                    }
                }
            }
        }

        /// <summary>
        /// Set once the level-up modal opens; nothing in this panel resets it.
        /// </summary>
        private bool levelUpTipOpened = false;

        /// <summary>
        /// Chooses the friend-request callbacks from the panel that will be on screen. A chapter
        /// refight uses BuZhenJieMianPanel, a plain chapter return uses GuanQiaJieMianPanel, ZhanYi
        /// uses UIBeginWar (confirm only), and other types pass nulls.
        /// </summary>
        private void CheckAndSendFriendRequest()
        {
            Utils.VoidDelegate confirmHandle = null;
            Utils.VoidDelegate cancelHandle = null;
            BattleContext bctx = Singleton<BattleMgr>.Instance.Context;
            if (bctx.Type == BattleContext.BattleType.Chapter || bctx.Type == BattleContext.BattleType.DifficultChapter)
            {
                confirmHandle = ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SendRequstFriendConfirm;
                cancelHandle = ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SendRequstFriendCancel;
                if (_mIsFightAgain)
                {
                    confirmHandle = ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SendRequstFriendConfirm;
                    cancelHandle = ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SendRequstFriendCancel;
                }
            }
            else if (bctx.Type == BattleContext.BattleType.ZhanYi)
            {
                confirmHandle = ViewManager.GetInstance().GetView<UIBeginWar>().SendRequstFriendConfirm;
            }

            // Offers the request only when there is a borrowed army, it is not already a friend
            // and the friend list has room. Otherwise ChapterMgr's upgrade coroutine runs right
            // away.
            if (Singleton<BattleMgr>.Instance.FriendAmry != null && !Singleton<BattleMgr>.Instance.FriendAmry.IsFirend
                && Singleton<FriendMgr>.Instance.AllFriends.Count < Singleton<FriendMgr>.Instance.FriendsMax)
            {
                FriendRequestPanel.Show(
                    Singleton<BattleMgr>.Instance.FriendAmry,
                     confirmHandle,
                    cancelHandle,
                    null);

                Singleton<GuideEvent>.Instance.AddTobeFriend();
            }
            else
            {
                Utils.StartConroutine(Singleton<ChapterMgr>.Instance.HandleWuJiangLevelOrNumUpgradeConroutine(false, _mIsFightAgain));
            }
        }

        /// <summary>
        /// Drops the result and the reveal queue and detaches the button handlers; the queue
        /// becomes null, so nothing may touch it after destroy.
        /// </summary>
        protected override void onDestroy()
        {
            _mGameBattleResult = null;
            _mJiangLiList.Clear();
            _mJiangLiList = null;
            _mIsFightAgain = false;

            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            UIEventListener.Get(_mChongXinTiaoZhan).onClick = null;
            UIEventListener.Get(_mGuanQiaXuanZe).onClick = null;
            UIEventListener.Get(_mXiaYiGuanQia).onClick = null;
            UIEventListener.Get(_mXiaYiBu).onClick = null;
        }

        /// <summary>
        /// Stops whichever sound onShow started, chosen by the same IsWin test, using the stored
        /// handle.
        /// </summary>
        protected override void onHide(System.Type childView = null)
        {
            if (_mGameBattleResult.IsWin)
            {
                Singleton<AudioMgr>.Instance.StopBattleWinSound(_mWinSoundId);
            }
            else
            {
                Singleton<AudioMgr>.Instance.StopBattleLoseSound(_mLoseSoundId);
            }
            StopAllCoroutines();
        }

        /// <summary>
        /// Runs before onShow; the result reference is replaced on every init, so the panel always
        /// shows BattleMgr's latest result.
        /// </summary>
        protected override void onInit()
        {
            mHideSceneOnShow = false;
            _mIsFightAgain = false;
            if (null == _mGameBattleResult)
            {
                _mGameBattleResult = new SBtResult();
            }
            _mGameBattleResult = Singleton<BattleMgr>.Instance.Result;
        }

        /// <summary>
        /// Fires from LoadMgr.OnGroupLoadFinished and unsubscribes first so it runs once per load.
        /// It closes the loading panel, routes on battle type and then on _mChapterEnum, and
        /// finally destroys this panel.
        /// </summary>
        private void OnMainSceneLoaded()
        {
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnMainSceneLoaded;
            ViewManager.GetInstance().Destroy<LoadingPanel>();

            BattleContext bctx = Singleton<BattleMgr>.Instance.Context;
            switch (bctx.Type)
            {
                case BattleContext.BattleType.Chapter:
                case BattleContext.BattleType.DifficultChapter:
                    {
                        // Chapter battles map each stored choice to its handler; XiaYiGuanQia, the
                        // default, is the final branch.
                        if (_mChapterEnum == ChapterEnum.ChongXinTiaoZhan)
                        {
                            ChongXinTiaoZhanHandle();
                        }
                        else if (_mChapterEnum == ChapterEnum.GuanQiaXuanZe)
                        {
                            GuanQiaXuanZeHandle();
                        }
                        else
                        {
                            XiaYiGuanQiaHandle();
                        }
                    }
                    break;
                case BattleContext.BattleType.Friend:
                    {
                        ViewManager.GetInstance().ShowView<UIFriendMainPanel>();
                    }
                    break;
                case BattleContext.BattleType.JJC:
                    {
                        ViewManager.GetInstance().ShowView<TelvarelJiChangPanel>();
                    }
                    break;
                case BattleContext.BattleType.ZhanYi:
                    {
                        // For ZhanYi, any choice other than GuanQiaXuanZe, the default
                        // XiaYiGuanQia included, goes to the auto-next war panel.
                        if (_mChapterEnum == ChapterEnum.GuanQiaXuanZe)
                        {
                            ZhanYiXuanZeHandle();
                        }
                        else
                        {
                            ZhanYiXiaYiGuanQiaHandle();
                        }
                    }
                    break;
                case BattleContext.BattleType.ClansBattle:
                    ViewManager.Ins.ShowView<UILeagueWarMap>(LAYER_ALERT);
                    break;
                case BattleContext.BattleType.Chat:
                    
                    //当前就是聊天面板
                    if (UnityEngine.GameObject.Find("UI Root/Camera").GetComponent<FindObj>().Obj != null)
                    {
                        ViewManager.Ins.GetView<UIChatPanel>().SetVisible(true);
                        ViewManager.Ins.GetView<UIFriendMainPanel>().SetVisible(true);
                        UIFriendMainPanel test = GameObject.Find("UIFriendMainPanel").GetComponent<UIFriendMainPanel>();
                    }
                    else
                    {
                        //跳转到主界面
                        ViewManager.Ins.ShowView<MainUIPanel>();

                        //打开聊天框
                        ViewManager.Ins.GetView<UIChatPanel>().SetVisible(true);
                    }

                    break;
                case BattleContext.BattleType.RobFactory:
                    {
                        // Asks FactoryMgr for this role's factory data; OnOpenKuangChangPenal
                        // opens the panel when the reply event arrives.
                        CFactorySync cFanctorySync=new CFactorySync();
                        cFanctorySync.RoleId = Singleton<RoleMgr>.Instance.RoleId;
                        Singleton<FactoryMgr>.Instance.GetFactorySyncInfo(cFanctorySync);
                        Singleton<FactoryMgr>.Instance.SFactorySyncEvent += OnOpenKuangChangPenal;
                    }
                    break;
                default:
                    GameDebug.LogError("--->BattleResultPanel.OnMainSceneLoadedEx.BattleType ERROR! BattleType: " + bctx.Type);
                    break;
            }
            StopAllCoroutines();
            // Destroys this panel after routing, even when a branch is still waiting on an async
            // reply; the reply handler therefore does not depend on panel fields.
            ViewManager.GetInstance().Destroy<BattleResultPanel>();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes on its first call, then opens KuangChangPanel on
        /// success or shows an alert on failure.
        /// </summary>
        private void OnOpenKuangChangPenal(SFactorySync obj)
        {
            Singleton<FactoryMgr>.Instance.SFactorySyncEvent -= OnOpenKuangChangPenal;
            if (obj.IsSuceess)
            {
                ViewManager.GetInstance().ShowView<KuangChangPanel>();
            }
            else
            {
                AlertBox.Show("获取矿场信息失败");
            }
        }

        /// <summary>
        /// Enables the skip collider, resets the sound handles and draws every part of the result
        /// before scheduling the reveal.
        /// </summary>
        protected override void onShow(object param=null, System.Type childView = null)
        {
            _mRoot.GetComponent<BoxCollider>().enabled = true;
            _mWinSoundId = 0;
            _mLoseSoundId = 0;
            _mDelayDuration = 0.7f;

            Singleton<AudioMgr>.Instance.StopBattleMusic();
            _mWin.SetActive(_mGameBattleResult.IsWin);
            _mLose.SetActive(!_mGameBattleResult.IsWin);
            ShowEvaluation();
            ShowStar();
            ShowRewards();

            //Check Sound
            if (_mGameBattleResult.IsWin)
            {
                _mWinSoundId = Singleton<AudioMgr>.Instance.PlayBattleWinSound();
            }
            else
            {
                _mLoseSoundId = Singleton<AudioMgr>.Instance.PlayBattleLoseSound();
            }

            int levelUpExp = _mGameBattleResult.RoleExp;
            _mRoleExp.SetActive(false);
            _mRoleExpLabel.SetActive(false);
            // The exp text is always set, but both exp objects show only for a positive value; 0
            // exp leaves them hidden.
            SetLabelText(_mRoleExpLabel, "" + levelUpExp);
            if (levelUpExp > 0)
            {
                _mRoleExp.SetActive(true);
                _mRoleExpLabel.SetActive(true);
            }

            // Example: OnTimeOut fires 0.7 s after show and starts the reward reveal.
            _mTimerId = TimeUtil.DelayCall(_mDelayDuration, OnTimeOut, new object[0]);
        }

        /// <summary>
        /// Shows the front cell, waits 0.35 s, then dequeues it. Example with 4 rewards: cells
        /// appear at 0.7, 1.05, 1.4 and 1.75 s after show, and the buttons at 2.1 s. The cell is
        /// dequeued only after the wait, so a skip during the wait still finds it and forces it
        /// visible.
        /// </summary>
        IEnumerator PlayRewardsTween()
        {
            while (_mJiangLiList.Count > 0)
            {
                _mJiangLiList.First.Value.JiangLi.SetActive(true);
                yield return new WaitForSeconds(0.35f);
                _mJiangLiList.RemoveFirst();
            }
            // The timer has already fired by now; cancelling is harmless and keeps the id from
            // being reused.
            TimeUtil.CancelCall(_mTimerId);
            SetButtonsRight();
            CheckToShowLevelUp();
        }

        /// <summary>
        /// TimeUtil callback; the args array is not read.
        /// </summary>
        void OnTimeOut(object[] args)
        {
           
            StartCoroutine(PlayRewardsTween());
        }

        /// <summary>
        /// Reads the stage-cleared flag for the mode ChapterMgr.IsDiff selects.
        /// </summary>
        private bool CheckLastChapterStage()
        {
            bool bRet = false;

            if (!Singleton<ChapterMgr>.Instance.IsDiff)
            {
                bRet = Singleton<ChapterMgr>.Instance.IsNomalStageClear;
            }
            else
            {
                bRet = Singleton<ChapterMgr>.Instance.IsDifficultStageClear;
            }

            return bRet;
        }

        /// <summary>
        /// A null RateSource leaves the stars as they are. Example: Rate 2 over 3 slots turns stars
        /// 0 and 1 on and star 2 off. The loop uses RateSource's length, so it indexes the
        /// three-entry star list.
        /// </summary>
        private void ShowStar()
        {
            if (null == _mGameBattleResult.RateSource)
            {
                return;
            }

            bool[] gets = _mGameBattleResult.RateSource;
            int theLevel = _mGameBattleResult.Rate;

            for (int i = 0; i < gets.Length; i++)
            {
                _mRankStars[i].SetActive(i < theLevel);
            }
        }

        /// <summary>
        /// Each slot shows exactly one of its pair: DaCheng for true, WeiDaCheng for false.
        /// </summary>
        private void ShowEvaluation()
        {
            if (null == _mGameBattleResult.RateSource)
            {
                return;
            }

            bool[] gets = _mGameBattleResult.RateSource;
            for (int i = 0; i < gets.Length; i++)
            {
                if (gets[i])
                {
                    _mDaChengs[i].SetActive(true);
                    _mWeiDaChengs[i].SetActive(false);
                }
                else
                {
                    _mDaChengs[i].SetActive(false);
                    _mWeiDaChengs[i].SetActive(true);
                }
            }
        }

        /// <summary>
        /// Uses the win or lose template and grid to match IsWin. It flattens every award
        /// collection in AwardItems in enumeration order, then clones one cell per award. A null
        /// result or null AwardItems queues nothing, so the coroutine shows the buttons right after
        /// its delay.
        /// </summary>
        private void ShowRewards()
        {
            if (null != _mGameBattleResult && null != _mGameBattleResult.AwardItems)
            {
                GameObject dropItem = _mWinDropItem;
                UIGrid grid = _mWinGrid;
                if (!_mGameBattleResult.IsWin)
                {
                    dropItem = _mLoseDropItem;
                    grid = _mLoseGrid;
                }

                List<AwardItem> awardItemList = new List<AwardItem>();

                foreach (var item in _mGameBattleResult.AwardItems)
                {
                    foreach (var awardItem in item.Value)
                    {
                        awardItemList.Add(awardItem);
                    }
                }

                foreach (var item in awardItemList)
                {
                    GameObject go = Object.Instantiate(dropItem) as GameObject;
                    if (go != null)
                    {
                        grid.AddChild(go.transform);
                        // The clone takes the grid's layer and a reset position and scale so it
                        // draws like the grid's other children; the grid is repositioned after
                        // each add.
                        go.layer = grid.gameObject.layer;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;
                        go.SetActive(true);
                        grid.repositionNow = true;
                        grid.Reposition();

                        AwardItemCell2 cell = go.GetComponent<AwardItemCell2>();
                        cell.FillAward(item);
                        // Queues the cell's root; PlayRewardsTween or ShowRewardsRight later
                        // activates it.
                        JiangLiValueDic obj = new JiangLiValueDic();
                        obj.JiangLi = cell.Root;
                        obj.ValueObj = cell.txt_ShuLiang;
                        obj.Value = item.AwardNum;
                        _mJiangLiList.AddLast(obj);
                    }
                }
            }

        }

        #endregion

        #region event process

        /// <summary>
        /// Only records the choice and starts the scene load; the navigation itself runs in
        /// ChongXinTiaoZhanHandle once loading finishes.
        /// </summary>
        private void OnClickChongXinTiaoZhan(GameObject go)
        {
            _mIsFightAgain = true;
            TimeUtil.CancelCall(_mTimerId);
            _mChapterEnum = ChapterEnum.ChongXinTiaoZhan;
            LoadMainSceneWithLoadingPanel();
        }

        /// <summary>
        /// Refights the same stage. The stage id comes from the ChapterBattleContext in the battle
        /// context's UserData, and the cast fails for any other UserData type.
        /// </summary>
        private void ChongXinTiaoZhanHandle()
        {
            BattleContext bctx = Singleton<BattleMgr>.Instance.Context;
            ChapterBattleContext cctx = (ChapterBattleContext)bctx.UserData;
            int stageId = cctx.StageId;

            bool isUpToMaxDayWins = Singleton<ChapterMgr>.Instance.CheckIsUptoMaxDayWins(CfgGenericity<StageCfg>.Get(stageId).chapterId, stageId);

             // At the daily win limit it opens the stage's chapter list with an alert and clears
             // the refight flag. Otherwise it opens the chapter list hidden beneath the line-up
             // panel for the same stage.
             if (isUpToMaxDayWins)
            {
                int chapterId = CfgGenericity<StageCfg>.Get(stageId).chapterId;
                GuanQiaJieMianPanel.InParam param = new GuanQiaJieMianPanel.InParam();
                param.fromWhich = FromWhichPanel.BattleResultPanel;
                param.chapterId = chapterId;
                ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, param);
                AlertBox.Show(StringsConst.UP_TO_MAX_DAY_WINS);
                _mIsFightAgain = false;
            }
            else
            {
                int chapterId = Singleton<ChapterMgr>.Instance.CurFightChapter;
                GuanQiaJieMianPanel.InParam param1 = new GuanQiaJieMianPanel.InParam();
                param1.fromWhich = FromWhichPanel.BattleResultPanel;
                param1.chapterId = chapterId;
                ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, param1);
                ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetVisible(false);
                ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(-1, MakeBuZhenContext(stageId));
                _mIsFightAgain = true;
            }

            // Runs after the flag is settled, because CheckAndSendFriendRequest reads it to pick
            // GuanQiaJieMianPanel or BuZhenJieMianPanel callbacks.
            CheckAndSendFriendRequest();
        }

        private void OnClickGuanQiaXuanZe(GameObject go)
        {
            _mIsFightAgain = false;
            TimeUtil.CancelCall(_mTimerId);
            _mChapterEnum = ChapterEnum.GuanQiaXuanZe;
            LoadMainSceneWithLoadingPanel();
        }

        /// <summary>
        /// Opens the chapter list at ChapterMgr's next chapter to show, then offers the friend
        /// request with the GuanQiaJieMianPanel handlers.
        /// </summary>
        private void GuanQiaXuanZeHandle()
        {
            int chapterId = Singleton<ChapterMgr>.Instance.GetNextShowChapterId();
            GuanQiaJieMianPanel.InParam param = new GuanQiaJieMianPanel.InParam();

            param.fromWhich = FromWhichPanel.BattleResultPanel;
            param.chapterId = chapterId;

            ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, param);
            CheckAndSendFriendRequest();
        }

        private void OnClickXiaYiGuanQia(GameObject go)
        {
            _mIsFightAgain = true;
            TimeUtil.CancelCall(_mTimerId);
            _mChapterEnum = ChapterEnum.XiaYiGuanQia;
            LoadMainSceneWithLoadingPanel();
        }

        /// <summary>
        /// Same flow as ChongXinTiaoZhanHandle, but with the stage after the result's stage in the
        /// current mode. The chapter comes from that stage's config, so the list opens in the next
        /// stage's chapter.
        /// </summary>
        private void XiaYiGuanQiaHandle()
        {
            int stageId = Singleton<ChapterMgr>.Instance.GetNextStageId(_mGameBattleResult.StageInfo.StageId, Singleton<ChapterMgr>.Instance.IsDiff);
            bool isUpToMaxDayWins = Singleton<ChapterMgr>.Instance.CheckIsUptoMaxDayWins(CfgGenericity<StageCfg>.Get(stageId).chapterId, stageId);

             if (isUpToMaxDayWins)
            {
                int chapterId = CfgGenericity<StageCfg>.Get(stageId).chapterId;
                GuanQiaJieMianPanel.InParam param = new GuanQiaJieMianPanel.InParam();
                param.fromWhich = FromWhichPanel.BattleResultPanel;
                param.chapterId = chapterId;
                ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, param);
                AlertBox.Show(StringsConst.UP_TO_MAX_DAY_WINS);
                _mIsFightAgain = false;
            }
            else
            {
                int chapterId = CfgGenericity<StageCfg>.Get(stageId).chapterId;
                GuanQiaJieMianPanel.InParam param1 = new GuanQiaJieMianPanel.InParam();
                param1.fromWhich = FromWhichPanel.BattleResultPanel;
                param1.chapterId = chapterId;
                ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, param1);
                ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetVisible(false);
                ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(-1, MakeBuZhenContext(stageId));
                _mIsFightAgain = true;
            }
            CheckAndSendFriendRequest();
        }

        /// <summary>
        /// Leaves _mChapterEnum as it is; the battle types that show this button route by type
        /// alone.
        /// </summary>
        private void OnClickXiaYiBu(GameObject go)
        {
            TimeUtil.CancelCall(_mTimerId);
            LoadMainSceneWithLoadingPanel();
        }

        /// <summary>
        /// Opens the war panel with auto-advance off; the next handler differs only in isAutoNext.
        /// </summary>
        private void ZhanYiXuanZeHandle()
        {
            UIBeginWar.InParam param = new UIBeginWar.InParam();
            param.fromWhich = FromWhichPanel.BattleResultPanel;
            param.isAutoNext = false;
            ViewManager.Ins.ShowView<UIBeginWar>(-1, param);
        }

        private void ZhanYiXiaYiGuanQiaHandle()
        {
            UIBeginWar.InParam param = new UIBeginWar.InParam();
            param.fromWhich = FromWhichPanel.BattleResultPanel;
            param.isAutoNext =true;
            ViewManager.Ins.ShowView<UIBeginWar>(-1, param);
        }

        #endregion

        #region class method

        /// <summary>
        /// Builds the line-up context for stageId from config, but only for chapter-like result
        /// types; any other type returns null, which ShowView then receives. Each enemy's level
        /// comes from its card config, and it is not a hero.
        /// </summary>
        private BuZhenContext MakeBuZhenContext(int stageId)
        {
            if (_mGameBattleResult.Type == EnumBattleType.BattleType_Chapter ||
                    _mGameBattleResult.Type == EnumBattleType.BattleType_DifficultChapter ||
                    _mGameBattleResult.Type == EnumBattleType.BattleType_Expedition)
            {
                cfg.StageCfg stageData = CfgGenericity<StageCfg>.Get(stageId);

                BuZhenContext bctx = new BuZhenContext();
                bctx.Type = BuZhenContext.BuZhenType.Chapter;
                // Starts as Chapter and is overridden for difficult chapter and expedition
                // results.
                if (_mGameBattleResult.Type == EnumBattleType.BattleType_DifficultChapter)
                {
                    bctx.Type = BuZhenContext.BuZhenType.DifficultChapter;
                }
                else if (_mGameBattleResult.Type == EnumBattleType.BattleType_Expedition)
                {
                    bctx.Type = BuZhenContext.BuZhenType.ZhanYi;
                }
                bctx.StageId = stageId;
                bctx.EnemyTroops = new List<BuZhenContext.UserData>();
                bctx.EnemyTroopsBackups = new List<BuZhenContext.UserData>();

                MonsterCfg monsterCfg = CfgGenericity<MonsterCfg>.Get(stageData.monsterId);

                List<ArmyInfo> monsterList = monsterCfg.MonsterList;
                foreach (ArmyInfo monster in monsterList)
                {
                    BuZhenContext.UserData data = new BuZhenContext.UserData();
                    data.CfgId = monster.ArmyId;
                    data.Position = monster.ArmyPos;
                    data.Hero = false;
                    cfg.CardCfg dataCfg = cfg.CardsCfg.Get(data.CfgId);
                    data.Level = dataCfg.BingZhongDengJi;
                    data.ZhanFa = 0;
                    bctx.EnemyTroops.Add(data);
                }

                List<ArmyInfo> backups = monsterCfg.Backups;
                foreach (ArmyInfo backup in backups)
                {
                    BuZhenContext.UserData data = new BuZhenContext.UserData();
                    data.CfgId = backup.ArmyId;
                    data.Position = backup.ArmyPos;
                    data.Hero = false;
                    cfg.CardCfg dataCfg = cfg.CardsCfg.Get(data.CfgId);
                    data.Level = dataCfg.BingZhongDengJi;
                    data.ZhanFa = 0;
                    bctx.EnemyTroopsBackups.Add(data);
                }

                // Computed last, after both enemy lists are filled.
                bctx.ZhanLi = bctx.GetZhanLi();
                return bctx;
            }
            return null;
        }

        /// <summary>
        /// Swaps battle audio for main music and shows the loading panel. It then queues the main
        /// scene as the only group task and subscribes before starting, so the finish event cannot
        /// be missed.
        /// </summary>
        private void LoadMainSceneWithLoadingPanel()
        {
            Singleton<AudioMgr>.Instance.ReleaseSounds();
            Singleton<AudioMgr>.Instance.StopBattleMusic();
            Singleton<AudioMgr>.Instance.PlayMainMusic();

            ViewManager.GetInstance().ShowView<LoadingPanel>();

            Singleton<LoadMgr>.Instance.ClearLoadGroup();
            LoadTask lt = new LoadTask
            {
                resource = Utils.GetString(StringsConst.MAIN_SCENE_NAME),
                type = LoadTask.ResType.Scene,
                percent = 100,
                onError = OnLoadMainSceneError,
                onLoaded = OnMainSceneLoaded
            };

            Singleton<LoadMgr>.Instance.AddGroupLoad(lt);
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished += OnMainSceneLoaded;
            Singleton<LoadMgr>.Instance.StartGroupLoad();
        }

        /// <summary>
        /// Only logs; the panel stays open and no routing happens on a load error.
        /// </summary>
        private void OnLoadMainSceneError(string strPath, object obj, object context)
        {
            GameDebug.LogError("BattleResultPanel.Load Main Scene Error! path: " + strPath);
        }

        /// <summary>
        /// Per-task callback required by LoadTask; routing is done by the parameterless overload
        /// subscribed to OnGroupLoadFinished.
        /// </summary>
        private void OnMainSceneLoaded(string strPath, object obj, object context)
        {

        }

        #endregion

        /// <summary>
        /// One queued reward: JiangLi is the object that gets revealed; ValueObj and Value keep the
        /// count label and the award amount from the filled cell.
        /// </summary>
        private class JiangLiValueDic
        {
            public GameObject JiangLi;
            public GameObject ValueObj;
            public int Value;
        }

        /// <summary>
        /// Button choice kept across the scene load and mapped to a handler in OnMainSceneLoaded.
        /// </summary>
        private enum ChapterEnum
        {
            GuanQiaXuanZe,
            ChongXinTiaoZhan,
            XiaYiGuanQia,
        }
    }
}
