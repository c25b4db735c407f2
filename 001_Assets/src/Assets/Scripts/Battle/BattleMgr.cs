/*
 * Drives the client-side playback of a battle and the moves between battle and non-battle scenes.
 * Numbered battle script messages come into OnBattleScript and are turned into actions inside two
 * ActionManager trees, a main one and a vice one, which Tick advances every 0.05 seconds. Server
 * start and result messages are checked, stored, and passed on through per-battle-type events.
 * Init must run first so the handlers are subscribed. Script 16 (startTiming) must arrive before
 * any script that creates actions, because it builds the managers and the ids those handlers
 * attach to.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.NetMsg.Share;
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.NetMsg.Battle.MsgEx;
using Assets.Scripts.NetMsg.Online;

using Assets.Scripts.Battle.Action;

using cfg;

using Assets.Scripts.UI;

using Assets.Scripts.Setting;
using Assets.Scripts.Resource;
using Assets.Scripts.Public;

using Assets.Scripts.Load;
using Assets.Scripts.Login;
using Assets.Scripts.NetMsg.Chat;
using Assets.Scripts.BackUp;
using Assets.Scripts.Scenario;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.Chapter;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;

using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using Assets.Scripts.Battle.BattleLogic;

using Action = Assets.Scripts.Battle.Action.Action;
using SBtResult = GameServer.Proto.Protocol.SBtResult;
using SBtStart = GameServer.Proto.Protocol.SBtStart;
using CBtResult = Assets.Scripts.NetMsg.Battle.MsgEx.CBtResult;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    /// Shared single instance, reached everywhere through Singleton&lt;BattleMgr&gt;.Instance,
    /// including from inside its own handlers.
    /// </summary>
    public class BattleMgr : Singleton<BattleMgr>
    {
        /// <summary>
        /// Plain data for the backup army chosen for the next battle. OnSAutoBackUpMsg fills it
        /// from the server's backup info and stores it in FriendAmry.
        /// </summary>
        public class SelectFriendArmy
        {
            public int Level = 1;
            public int HeroTypeId = 0;
            public string Name = string.Empty;
            public long RoleId = 0;
            public int Zhanli = 0;
            public int JjcPoints = 0;
            public bool IsFirend = false;
            public bool IsAvailable;
            public int Avatar = 0;
        }
        public BattleMgr()
        {
        }
        #region 属性字段

        /// <summary>
        /// Rebuilt by every startTiming call. Its tree is a root serial action, then one parallel
        /// action, then one serial action per army. Tick only advances it while the battle is not
        /// paused.
        /// </summary>
        public ActionManager MainActionManager { get; protected set; }

        /// <summary>
        /// Holds active-skill playback, with its own root serial and parallel action. Tick advances
        /// it even while the battle is paused.
        /// </summary>
        public ActionManager ViceActionManager { get; protected set; }

        /// <summary>
        /// Id of the parallel action under the main root. Most script handlers attach their new
        /// actions here.
        /// </summary>
        public int MainParallelId { get; protected set; }

        /// <summary>
        /// Last result received from the server, returned by Result. It stays set after Release.
        /// </summary>
        protected SBtResult _mBattleResult;
        protected BattleContext _mBattleContext = new BattleContext();

        /// <summary>
        /// Army whose skill is being performed. PerformSkill sets it, and a PerformSkillEnd with
        /// the same releaser id resets it to 0.
        /// </summary>
        long _mCurPerformSkillArmyId = 0;
        bool _mIsAttacker = false;
        /// <summary>
        /// Time.time of the last tick that ran. Tick compares against it to throttle itself to 0.05
        /// seconds.
        /// </summary>
        float _mLaskTickTime;

        /// <summary>
        /// Root serial action of the main manager. ActionFightEnd is created under it, so it plays
        /// after the whole parallel block.
        /// </summary>
        int _mMainSerialId;

        /// <summary>
        /// Maps each army id (including backups added mid-battle) to its serial action under
        /// MainParallelId. fightEnd marks every entry as finished, and Release clears the map.
        /// </summary>
        readonly Dictionary<long, int> _mDicArmySerialAction = new Dictionary<long, int>();

        /// <summary>
        /// Parallel action under the vice root. All active-skill actions are created under it.
        /// </summary>
        public int ViceParallelId = 0;
        int _viceSerialId;

        /// <summary>
        /// Backing field for PauseFlagFlag.
        /// </summary>
        bool _pauseFlag = false;

        /// <summary>
        /// Static local position of the main camera, captured by StartBattle through
        /// GetMainCameraOriginalPos.
        /// </summary>
        static Vector3 _mMainCameraOriginalPos = new Vector3(0, 0, 0);
        /// <summary>
        /// Set through SetBattleStarted and reset by Init and Release. Read by IsBattleStarted.
        /// </summary>
        bool _mBattleStart = false;

        #endregion
		
		/// <summary>
		/// Raised for ZhouBenFuBen and ZhanYi results, before the stage reward fields are updated.
		/// </summary>
		public event Action<SBtResult> OnStageBattleResult;
		
		/// <summary>
		/// Raised only when the result carries a non-null ExtraChange.
		/// </summary>
		public event Action<SFormationExtraChange> OnSFormationExtraChange;

        /// <summary>
        /// Raised for TelvarelJiChang results, without the message; listeners read Result instead.
        /// </summary>
        public event System.Action OnJjcBattleResult;

        public event System.Action OnFriendBattleResult;

        public event Action<SBtResult> OnRobFactoryBattleResult;

        public event Action<SBtResult> OnClanBattleResult;

        /// <summary>
        /// Raised for every start message, except ZhanYi battles whose stage selection is missing
        /// or unsuccessful.
        /// </summary>
        public event Action<SBtStart> OnSBtStart;

        #region PublicMethod
        public static Vector3 MainCameraOriginalPos
        {
            get
            {
                return _mMainCameraOriginalPos;
            }
        }
        /// <summary>
        /// Expects an object tagged MainCamera to exist. Stores its local position, not its world
        /// position.
        /// </summary>
        public static void GetMainCameraOriginalPos()
        {
            GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
            _mMainCameraOriginalPos = g.transform.localPosition;
        }
        		
		/// <summary>
		/// One-shot handler that LoadStartScene subscribes. It unsubscribes first, so a later
		/// scenario end does not open the name panel again.
		/// </summary>
		private void OnScenario7V7EndAfterBattle()
        {
            ScenarioEvent.OnScenarioEnd -= OnScenario7V7EndAfterBattle;
            ViewManager.GetInstance().Prepare<SetPlayerNamePanel>();
            ViewManager.GetInstance().ShowView<SetPlayerNamePanel>();
        }
        
        /// <summary>
        /// Routes a battle script to its handler by numeric id, and silently ignores ids not
        /// listed. Each handler casts data to its own message type, so the id must match the
        /// payload.
        /// </summary>
        public void OnBattleScript(int id, Marshal data)
        {
            switch (id)
            {
                //StartFighting:
                case 1:
                    fightStart(data);
                    break;
                case 3:
                    PerformSkill(data);
                    break;
                //FightingEnd:
                case 6:
                    fightEnd(data);
                    break;
                case 7:
                    speedChanged(data);
                    break;
                case 16:
                    startTiming(data);
                    break;
                case 17:
                    addEffectStatus(data);
                    break;
                case 19:
                    continueEffectStatus(data);
                    break;
                case 18:
                    RemoveEffectStatus(data);
                    break;
                case 21:
                    PerformSkillEnd(data);
                    break;
                case 22:
                    addBackup(data);
                    break;
                case 24:
                    skillCoolBegin(data);
                    break;
                case 25:
                    skillCoolEnd(data);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when the online session closes. Battle state is released, the context type is reset
        /// to None, and the main scene is loaded, but only if a battle scene is current.
        /// </summary>
        void OnCloseSession()
        {
            Release();
            _mBattleContext.Type = BattleContext.BattleType.None;
            LoadMainScene();
        }

        

        /// <summary>
        /// Subscribed to BattleEvent.OnFightEnd, and reads Win as set earlier by fightEnd. On a
        /// loss it adds a grayscale effect to the main camera. Plot battles only Release and keep
        /// the scene. Every other type goes through ExitSkillTestDemoBattle, which also calls Exit
        /// and loads another scene.
        /// </summary>
        void OnFightEnd()
        {
            Singleton<ArmyView3DMgr>.Instance.FightEnd();
            Singleton<ArrowRendererMgr>.Instance.Release();
            Singleton<StatusEffectMgr>.Instance.Release();

            if (!Win)
            {
                GameObject goMainCameta = GameObject.Find("Main Camera");
                if (goMainCameta != null)
                {
                    GrayscaleEffect ge = goMainCameta.AddComponent<GrayscaleEffect>();
                    ge.shader = Shader.Find("Hidden/Grayscale Effect");
                    ge.enabled = true;
                }
            }

            Singleton<Settings>.Instance.RestoreDefaultSpeed();

            if (Singleton<Battle.Battle>.Instance.MBattleType != Assets.Scripts.Battle.Battle.BattleType.Plot)
            {
                GameDebug.Log("--->BattleMgr.OnFightEnd.Singleton<Battle>.Instance.IsInDemoBattle");
                //测试战斗
                Utils.StartConroutine(ExitSkillTestDemoBattle());
            }
            else
            {
                GameDebug.Log("--->BattleMgr.OnFightEnd.Singleton<Battle>.Instance.NormalBattle");
                Utils.StartConroutine(ExitNormalBattle());
            }
        }

        /// <summary>
        /// Parameterless overload that the LoadTask callback forwards to; it does nothing.
        /// </summary>
        private void OnStartSceneLoaded()
        {
        }

        /// <summary>
        /// Handler for LoadMgr's group-load-finished event, added by each
        /// LoadMainSceneWithLoadingPanel call. It removes itself so it runs once per load, then
        /// swaps the loading panel for the main UI.
        /// </summary>
        private void OnMainSceneLoaded()
        {
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnMainSceneLoaded;
            ViewManager.GetInstance().Destroy<LoadingPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
        }

        /// <summary>
        /// Copies the server's backup info into a new SelectFriendArmy and stores it as FriendAmry.
        /// After a 0.5 second delay it asks FriendMgr to check and send a friend request.
        /// </summary>
        void OnSAutoBackUpMsg(GameServer.Proto.Protocol.BackUps.SAutoBackUp msg)
        {
            SelectFriendArmy army = new SelectFriendArmy()
            {
                Avatar = msg.BackUpInfo.Avatar,
                RoleId = msg.BackUpInfo.Id,
                HeroTypeId = msg.BackUpInfo.HeroId,
                Name = msg.BackUpInfo.Name,
                Level = msg.BackUpInfo.Level,
                Zhanli = msg.BackUpInfo.HeroPower,
                JjcPoints = msg.BackUpInfo.JjcPoints,
                IsAvailable = msg.BackUpInfo.IsAvailable,
                IsFirend = msg.BackUpInfo.IsFriend
            };
            Singleton<BattleMgr>.Instance.FriendAmry = army;
            Utils.StartConroutine(DelayCheckAndSendFriendRequestConroutine(0.5f));
        }

        IEnumerator DelayCheckAndSendFriendRequestConroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            Singleton<FriendMgr>.Instance.CheckAndSendFriendRequest();
        }

        /// <summary>
        /// Tells the player their army was requested as someone else's backup, showing the
        /// requester's name.
        /// </summary>
        void OnSAsyncConfirmBackUpMsg(GameServer.Proto.Protocol.BackUps.SAsyncConfirmBackUp msg)
        {
            ShowIsRequestedAsFriendArmyGotYouQingZhi(msg.Name);
        }

        /// <summary>
        /// For ZhanYi battles a null or unsuccessful DungeonSelStage shows an alert, and the start
        /// event is not raised, so listeners never see a rejected start.
        /// </summary>
        void OnSBtStartMsg(SBtStart msg)
        {
            if (Singleton<BattleMgr>.Instance.Context.Type == BattleContext.BattleType.ZhanYi)
            {
                if (msg.DungeonSelStage == null || !msg.DungeonSelStage.bSuccess)
                {
                    Assets.Scripts.MsgAlert.AlertBox.Show("服务器拒绝了战斗开始请求", 54, 54, 54, 255);
                    return;
                }
            }
			if(OnSBtStart != null)
				OnSBtStart(msg);
        }

        /// <summary>
        /// Stores the result, updates daily item limits from the awards, raises the generic
        /// BattleEvent, then the event for msg.Type. A null message is logged and ignored.
        /// </summary>
        void OnSBtResultMsg(SBtResult msg)
        {
            if (msg == null)
            {
                GameDebug.LogError("BattleMgr.OnSBtResultMsg msg == null");
                return;
            }
            if (_mBattleResult == null)
            {
                _mBattleResult = new SBtResult();
            }
            _mBattleResult = msg;

            Singleton<RoleMgr>.Instance.UpdateItemDayMaxOutout(msg.AwardItems);

            if (BattleEvent.OnReceiveBattleResult != null)
            {
                BattleEvent.OnReceiveBattleResult();
            }
            else
            {
                GameDebug.Log("--->BattleMgr.OnSBtResultMsg.BattleEvent.OnReceiveBattleResult null");
            }

            switch (msg.Type)
            {
                case EnumBattleType.TelvarelJiChang:
                    {
                        if (OnJjcBattleResult != null)
                            OnJjcBattleResult();
                    }
                    break;
                case EnumBattleType.ZhouBenFuBen:
				case EnumBattleType.ZhanYi:
                    {
						if(OnStageBattleResult != null)
						{
							OnStageBattleResult(msg);
						}
						if(msg.ExtraChange != null && OnSFormationExtraChange != null)
						{
							OnSFormationExtraChange(msg.ExtraChange);
						}

                        
                        #region PassStategy

                        // Chapter ids from 100 up to but not including 10000 are normal chapters,
                        // and all others are difficult ones. For example, 105 is normal, while
                        // 10000 and 50 both look up DifficultChapter.
                        bool bIsNormal = (msg.StageInfo.ChapteId >= 100 && msg.StageInfo.ChapteId < 10000);
                        int chapter = msg.StageInfo.ChapteId;
                        int stage = msg.StageInfo.StageId;
                        StageDetail detail = null;
                        if (bIsNormal)
                        {
                            // An unknown chapter returns early, so reward fields stay unchanged,
                            // though the stage events above have already been raised.
                            if (ChapterMgr.Instance.NormalChapters.ContainsKey(chapter) == false)
                            {
                                Debug.LogError("wrong data");
                                return;
                            }
                            detail = Singleton<ChapterMgr>.Instance.NormalChapters[chapter].Stages[stage];
                        }
                        else
                        {
                            if (ChapterMgr.Instance.DifficultChapter.ContainsKey(chapter) == false)
                            {
                                Debug.LogError("wrong data");
                                return;
                            }
                            detail = Singleton<ChapterMgr>.Instance.DifficultChapter[chapter].Stages[stage];
                        }
                        // Copies the server's last-reward time and daily reward count into the
                        // cached stage so chapter views show current limits.
                        detail.dtLastReward = msg.dtLastReward;
                        detail.dayRewardCount = msg.dayRewardCount;
                        #endregion
                    }
                    break;
                case EnumBattleType.FriendCome:
                    {
                        if(OnFriendBattleResult != null)
                            OnFriendBattleResult();
                    }
                    break;
                // Explicit empty case, so 7-versus-7 results do not reach the default error log.
                case EnumBattleType._7T7:
                    {
                    }
                    break;
                case EnumBattleType.RobFactory:
                    {
                        if (OnRobFactoryBattleResult != null)
                        {
                            OnRobFactoryBattleResult(msg);
                        }
                    }
                    break;
                case EnumBattleType.ClanBattle:
                    {
                        if (OnClanBattleResult != null)
                            OnClanBattleResult(msg);
                    }
                    break;
                default:
                    {
                        GameDebug.LogError("--->BattleMgr.OnSBtResultMsg.BattleType ERROR!" + msg.Type);
                    }
                    break;
            }

        }
        #endregion

        #region OtherMethod
        /// <summary>
        /// Modal prompt shown when the player requests a friend's army; its reward icon carries the
        /// number 10.
        /// </summary>
        public void ShowRequestFriendArmyGotYouQingZhi()
        {
            TiShiKuangContext content = new TiShiKuangContext();
            content.ShuoMing = Utils.GetString(StringsConst.SELF_REQUEST_FRIEND);
            content.TiShisList = new List<TiShiKuangContext.TiShi>();
            TiShiKuangContext.TiShi ts = new TiShiKuangContext.TiShi();
            ts.Atlas = "YuanJunJieMian";
            ts.Sprite = "Xing";
            ts.Number = 10;
            content.TiShisList.Add(ts);
            ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, content);
        }

        /// <summary>
        /// Same modal prompt as above, with the requester's name in the text and the number 5.
        /// </summary>
        void ShowIsRequestedAsFriendArmyGotYouQingZhi(string friendArmyName)
        {
            TiShiKuangContext content = new TiShiKuangContext();
            content.ShuoMing = Utils.GetString(StringsConst.SELF_IS_REQUESTED_AS_FRIEND, friendArmyName);
            content.TiShisList = new List<TiShiKuangContext.TiShi>();
            TiShiKuangContext.TiShi ts = new TiShiKuangContext.TiShi();
            ts.Atlas = "YuanJunJieMian";
            ts.Sprite = "Xing";
            ts.Number = 5;
            content.TiShisList.Add(ts);
            ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, content);
        }

        /// <summary>
        /// Releases battle state, then picks a scene. A logged-in role (RoleId &gt; 0) goes to the
        /// main scene with a loading panel. With no role, a SevVsSev battle goes to the start
        /// scene, and anything else goes to the main scene.
        /// </summary>
        public void Exit()
        {
            Release();
            if (Singleton<RoleMgr>.Instance.RoleId > 0)
            {
                LoadMainSceneWithLoadingPanel();
            }
            else if (Singleton<Battle.Battle>.Instance.MBattleType ==
                Assets.Scripts.Battle.Battle.BattleType.SevVsSev)
            {
                LoadStartScene();
            }
            else
            {
                LoadMainSceneWithLoadingPanel();
            }
        }

        /// <summary>
        /// Squared distance between two army views, which avoids the square root when only
        /// comparing. Returns float.MaxValue when either army has no view or is retreating, so such
        /// armies never count as closest or in range.
        /// </summary>
        public float GetSqrDistance(long id1, long id2)
        {
            ArmyView3D army1 = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(id1);
            if (army1 == null)
            {
                return float.MaxValue;
            }
            if (army1.RetreatFlag)
            {
                return float.MaxValue;
            }
            ArmyView3D army2 = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(id2);
            if (army2 == null)
            {
                return float.MaxValue;
            }
            if (army2.RetreatFlag)
            {
                return float.MaxValue;
            }
            return (army1.Position - army2.Position).sqrMagnitude;
        }

        /// <summary>
        /// Same rules as GetSqrDistance, but returns the real distance.
        /// </summary>
        public float GetDistance(long id1, long id2)
        {
            ArmyView3D army1 = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(id1);
            if (army1 == null)
            {
                return float.MaxValue;
            }
            if (army1.RetreatFlag)
            {
                return float.MaxValue;
            }
            ArmyView3D army2 = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(id2);
            if (army2 == null)
            {
                return float.MaxValue;
            }
            if (army2.RetreatFlag)
            {
                return float.MaxValue;
            }
            return (army1.Position - army2.Position).magnitude;
        }
        #endregion

        #region UnityLifeCycle

        /// <summary>
        /// Any loaded scene other than the main scene counts as a battle scene, including the start
        /// scene.
        /// </summary>
        public bool IsInBattleScene()
        {
            return Application.loadedLevelName != Utils.GetString(StringsConst.MAIN_SCENE_NAME);
        }
        
        /// <summary>
        /// An army counts as in the scene only while ArmyView3DMgr holds a view for it.
        /// </summary>
        public bool IsInScene(long armyId)
        {
            return Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(armyId) != null;
        }
        
        /// <summary>
        /// Loads the main scene with no loading panel or callbacks, and does nothing if the main
        /// scene is already current.
        /// </summary>
        void LoadMainScene()
        {
            if (IsInBattleScene())
            {
                Singleton<LoadMgr>.Instance.ClearLoadGroup();
                LoadTask taskMain = new LoadTask();
                taskMain.resource = Utils.GetString(StringsConst.MAIN_SCENE_NAME);
                taskMain.type = LoadTask.ResType.Scene;
                taskMain.percent = 100;

                Singleton<LoadMgr>.Instance.AddGroupLoad(taskMain);
                Singleton<LoadMgr>.Instance.StartGroupLoad();
            }
        }

        /// <summary>
        /// Stops battle audio, destroys all views, releases battle resources and unloads assets. It
        /// then subscribes the one-shot scenario-end handler before starting the scenario, so the
        /// name panel follows the scenario, and finally loads the empty scene.
        /// </summary>
        void LoadStartScene()
        {
            Singleton<Audio.AudioMgr>.Instance.ReleaseSounds();
            Singleton<Audio.AudioMgr>.Instance.StopBattleMusic();
            Singleton<Audio.AudioMgr>.Instance.PlayMainMusic();

            ViewManager.GetInstance().Destroy<BattleUiPanel>();
            ViewManager.GetInstance().DestroyAll();
            Singleton<BattleResourceMgr>.Instance.Release();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            ScenarioEvent.OnScenarioEnd += OnScenario7V7EndAfterBattle;
            ScenarioMgr.Instance.PlayScenario(100001);
            LoadTask loadStartScene = new LoadTask();
            loadStartScene.resource = Utils.GetString(StringsConst.EMPTY_SCENE_NAME);
            loadStartScene.type = LoadTask.ResType.Scene;
            loadStartScene.percent = 100;
            loadStartScene.onError = OnLoadStartSceneError;
            loadStartScene.onLoaded = OnStartSceneLoaded;

            Singleton<LoadMgr>.Instance.Load(loadStartScene);
        }

        void OnLoadStartSceneError(string strPath, object obj, object context)
        {
            GameDebug.LogError("BattleMgr.Load Start Scene Error! path: " + strPath);
        }

        /// <summary>
        /// Matches the LoadTask onLoaded signature and forwards to the parameterless overload.
        /// </summary>
        void OnStartSceneLoaded(string strPath, object obj, object context)
        {
            OnStartSceneLoaded();
        }

        void OnLoadMainSceneError(string strPath, object obj, object context)
        {
            GameDebug.LogError("BattleMgr.Load Main Scene Error! path: " + strPath);
        }

        /// <summary>
        /// The per-task callback for the main scene is empty; UI switching happens in the
        /// parameterless overload when the whole group finishes.
        /// </summary>
        void OnMainSceneLoaded(string strPath, object obj, object context)
        {
        }

        /// <summary>
        /// Shows the loading panel before clearing and restarting the load group. The
        /// group-finished handler is subscribed before StartGroupLoad, so a load that finishes at
        /// once still triggers it.
        /// </summary>
        void LoadMainSceneWithLoadingPanel()
        {
            Singleton<Audio.AudioMgr>.Instance.ReleaseSounds();
            Singleton<Audio.AudioMgr>.Instance.StopBattleMusic();
            Singleton<Audio.AudioMgr>.Instance.PlayMainMusic();

            ViewManager.GetInstance().Destroy<BattleUiPanel>();
            Singleton<BattleResourceMgr>.Instance.Release();
            ViewManager.GetInstance().ShowView<LoadingPanel>();
            Singleton<LoadMgr>.Instance.ClearLoadGroup();
            LoadTask taskMain = new LoadTask();
            taskMain.resource = Utils.GetString(StringsConst.MAIN_SCENE_NAME);
            taskMain.type = LoadTask.ResType.Scene;
            taskMain.percent = 100;
            taskMain.onError = OnLoadMainSceneError;
            taskMain.onLoaded = OnMainSceneLoaded;

            Singleton<LoadMgr>.Instance.AddGroupLoad(taskMain);
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished += OnMainSceneLoaded;
            Singleton<LoadMgr>.Instance.StartGroupLoad();
        }

        /// <summary>
        /// Waits one frame so the fight-end handlers finish, then hides every view and leaves
        /// through Exit.
        /// </summary>
        IEnumerator ExitSkillTestDemoBattle()
        {
            GameDebug.Log("-----------ExitSkillTestDemoBattle 1");

            yield return true;

            GameDebug.Log("-----------ExitSkillTestDemoBattle 2");
            ViewManager.GetInstance().HideAll();
            Exit();
        }
        /// <summary>
        /// Waits one frame and then the end of a frame before releasing. Unlike the demo path, it
        /// does not change scene.
        /// </summary>
        IEnumerator ExitNormalBattle()
        {
            GameDebug.Log("-----------ExitNormalBattle 1");
            yield return true;
            yield return new WaitForEndOfFrame();

            GameDebug.Log("-----------ExitNormalBattle 2");
            Release();
        }
        #endregion
        #region PublicMethod
        /// <summary>
        /// While paused, Tick keeps advancing the vice manager but freezes the main manager.
        /// </summary>
        public void Pause(bool pause)
        {
            PauseFlagFlag = pause;
        }

        /// <summary>
        /// Resets the started and pause flags and clears effects, camera, main actions, effect
        /// pool, army map, army views and battle resources. It then unloads unused assets and
        /// forces a collection. The action managers themselves are kept until the next startTiming
        /// replaces them.
        /// </summary>
        public void Release()
        {
            _mBattleStart = false;
            PauseFlagFlag = false;
            Singleton<StatusEffectMgr>.Instance.Release();
            Singleton<BattleFieldCamera>.Instance.Reset();

            if (null != MainActionManager)
            {
                MainActionManager.Clear();
                MainActionManager.DestroyAllEffectObjs();
            }
            Singleton<EffectPool>.Instance.Clear();

            _mDicArmySerialAction.Clear();

            Singleton<ArmyView3DMgr>.Instance.Release();
            Singleton<BattleResourceMgr>.Instance.Release();

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Only Plot battles report a result to the server here. The type array names the reply
        /// message type expected for the request.
        /// </summary>
        public void SendResult()
        {
            if (Singleton<Battle.Battle>.Instance.MBattleType == Assets.Scripts.Battle.Battle.BattleType.Plot)
            {
                CBtResult bossRes = new CBtResult();
                bossRes.SetData(Singleton<Battle.Battle>.Instance.GetBattleResult());
                Type[] ts = {
                                typeof(Assets.Scripts.NetMsg.Battle.MsgEx.SBtResult),
                            };

                OnlineMgr.Ins.Send(bossRes, ts);
            }
        }

        /// <summary>
        /// Applies the auto flag to the battle logic and also stores it in Settings.
        /// </summary>
        public void SetAuto(bool auto)
        {
            Singleton<Battle.Battle>.Instance.SetAutoRunSkill(auto);
            Singleton<Settings>.Instance.SetAutoBattle(auto);
        }

        /// <summary>
        /// Applies the configured game speed, starts the battle logic, records the camera's start
        /// position and sets the world grid to 150 by 150.
        /// </summary>
        public void StartBattle()
        {
            Singleton<Settings>.Instance.UpdateGameSpeed();
            Singleton<Battle.Battle>.Instance.Start();

            BattleMgr.GetMainCameraOriginalPos();

            Utils.SetGameWorldGridSize(150, 150);
        }
        #endregion
        #region ActionModeMethod
        /// <summary>
        /// Builds fresh action trees. Main: root serial (parent 0), then a parallel action, then
        /// one serial action per army in battle, with each army's id mapped to its serial id. The
        /// parallel action is marked filled once all army serials exist. Vice: root serial, then a
        /// parallel action that receives active skills.
        /// </summary>
        void startTiming(Marshal data)
        {
            MainActionManager = new ActionManager("MainActionManager");
            ViceActionManager = new ActionManager("ViceActionManager");

            //add serial action
            Action serialAction = MainActionManager.CreateSerialAction(0);
            _mMainSerialId = serialAction.Id;

            //add parallel action
            Action parallelActioan = MainActionManager.CreateParallelAction(true, _mMainSerialId);
            MainParallelId = parallelActioan.Id;

            //add serial action
            List<Army> army = Singleton<Battle.Battle>.Instance.GetAllMainArmiesAtBattle();

            foreach (Army ele in army)
            {
                Action sa = MainActionManager.CreateSerialAction(MainParallelId);
                _mDicArmySerialAction[ele.Id] = sa.Id;
            }
            parallelActioan.IsFinishFillData = true;

            //add serial action
            Action serialViceAction = ViceActionManager.CreateSerialAction(0);
            _viceSerialId = serialViceAction.Id;

            //add parallel action
            Action parallelViceActioan = ViceActionManager.CreateParallelAction(true, _viceSerialId);
            ViceParallelId = parallelViceActioan.Id;
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// Must run before battles; each call subscribes all handlers again through AddDelegate.
        /// </summary>
        public void Init()
        {
            _mBattleStart = false;
            AddDelegate();
        }
        #endregion
        #region InternalMethod

        public int BattleId { get; set; }

        public bool IsBattleStarted()
        {
            return _mBattleStart;
        }

        public void SetBattleStarted(bool isStart) { _mBattleStart = isStart; }

        public BattleContext Context
        {
            get { return _mBattleContext; }
            set { _mBattleContext = value; }
        }

        public SelectFriendArmy FriendAmry { get; set; }

        /// <summary>
        /// Hooks fight end, session close, server start and result messages, and backup
        /// notifications.
        /// </summary>
        void AddDelegate()
        {
            BattleEvent.OnFightEnd += OnFightEnd;
            OnlineEvent.OnCloseSession += OnCloseSession;

            MsgEx<SBtStart>.handler += OnSBtStartMsg;
            MsgEx<SBtResult>.handler += OnSBtResultMsg;

            Singleton<BackUpMgr>.Instance.OnSAutoBackUp += OnSAutoBackUpMsg;
            Singleton<BackUpMgr>.Instance.OnSAsyncConfirmBackUp += OnSAsyncConfirmBackUpMsg;
        }

        /// <summary>
        /// Removes exactly the subscriptions AddDelegate adds.
        /// </summary>
        void RemoveDelegate()
        {
            BattleEvent.OnFightEnd -= OnFightEnd;
            OnlineEvent.OnCloseSession -= OnCloseSession;

            MsgEx<SBtStart>.handler -= OnSBtStartMsg;
            MsgEx<SBtResult>.handler -= OnSBtResultMsg;

            Singleton<BackUpMgr>.Instance.OnSAutoBackUp -= OnSAutoBackUpMsg;
            Singleton<BackUpMgr>.Instance.OnSAsyncConfirmBackUp -= OnSAsyncConfirmBackUpMsg;
        }

        /// <summary>
        /// Queues the backup's entry on the main parallel action and logs its details if the action
        /// cannot be created. A serial action is created for the backup army either way and
        /// recorded in the map, so fightEnd also marks it finished.
        /// </summary>
        void addBackup(Marshal data)
        {
            AddBackup addBackup = data as AddBackup;
            ActionAddBackup actionAddBackupService =
                MainActionManager.CreateAction(Action.ActionType.ActionAddBackup, MainParallelId) as ActionAddBackup;
            if (actionAddBackupService != null)
            {
				actionAddBackupService.Init(addBackup.IsAttacker, addBackup.Info.Id);
            }
            else
            {
                GameDebug.LogError("BattleMgr.addBackup fail. create ActionAddBackup fail. id: " + addBackup.Info.Id +
                    "name: " + addBackup.Info.Name + "activeSkillId: " + addBackup.Info.ActiveSkillId + "typeId: " + addBackup.Info.TypeId);
            }


            Action action = MainActionManager.CreateSerialAction(MainParallelId);
            _mDicArmySerialAction[addBackup.Info.Id] = action.Id;

        }


        /// <summary>
        /// Queues a continue-status action on the main parallel action. Data of the wrong type is
        /// ignored.
        /// </summary>
        void continueEffectStatus(Marshal data)
        {
            ContinueEffectStatus continueEffect = data as ContinueEffectStatus;
            if (continueEffect != null)
            {
                int id = Singleton<BattleMgr>.Instance.MainParallelId;
                ActionContinueEffectStatus action =
                    MainActionManager.CreateAction(Action.ActionType.ActionContinueEffectStatus, id) as ActionContinueEffectStatus;
                if (action != null)
                {
                    action.Init(continueEffect.TargetArmyId, continueEffect.StatusId, continueEffect.BuffId);
                }
            }
        }

        /// <summary>
        /// Queues an add-status action on the main parallel action, with the same type check as
        /// continueEffectStatus.
        /// </summary>
        void addEffectStatus(Marshal data)
        {
            AddEffectStatus addEffect = data as AddEffectStatus;
            if (addEffect != null)
            {
                int id =Singleton<BattleMgr>.Instance.MainParallelId;
                ActionAddEffectStatus action =
                    MainActionManager.CreateAction(Action.ActionType.ActionAddEffectStatus, id) as ActionAddEffectStatus;
                if (action != null)
                {
                    action.Init(addEffect.TargetArmyId, addEffect.StatusId, addEffect.BuffId);
                }
            }
        }

        /// <summary>
        /// Records the releasing army. Normal skills go to the main manager. Active skills go to
        /// the vice manager, in one of three action types chosen by ActionEffect; any other effect
        /// value creates no action.
        /// </summary>
        void PerformSkill(Marshal data)
        {
            PerformSkill performSkill = data as PerformSkill;
            if (performSkill != null)
            {
                _mCurPerformSkillArmyId = performSkill.ArmyId;

                if (performSkill.IsNormal)
                {
                    ActionPerformNormalSkill action =
                        MainActionManager.CreateAction(Action.ActionType.ActionPerformNormalSkill, MainParallelId) as
                        ActionPerformNormalSkill;
                    if (action != null)
                    {
                        action.Init(performSkill);
                    }
                }
                else
                {
                    switch (performSkill.ActionEffect)
                    {
                        case SkillActionEffect.Normal:
                            ActionPerformActiveSkill apaSkill =
                                ViceActionManager.CreateAction(Action.ActionType.ActionPerformActiveSkill, ViceParallelId) as
                                ActionPerformActiveSkill;
                            if (apaSkill != null)
                            {
                                apaSkill.Init(performSkill);
                            }
                            break;
                        case SkillActionEffect.FlickerAttack:
                            ActionPerformActiveSkillFlickerAttack apasTeleportSkill =
                                ViceActionManager.CreateAction(Action.ActionType.ActionPerformActiveSkillFlickerAttack, ViceParallelId)
                                as ActionPerformActiveSkillFlickerAttack;
                            if (apasTeleportSkill != null)
                            {
                                apasTeleportSkill.Init(performSkill);
                            }
                            break;

                        case SkillActionEffect.PullAttack:
                            ActionPerformActiveSkillPullAttack pullSkill =
                                ViceActionManager.CreateAction(Action.ActionType.ActionPerformActiveSkillPullAttack, ViceParallelId)
                                as ActionPerformActiveSkillPullAttack;
                            if (pullSkill != null)
                            {
                                pullSkill.Init(performSkill);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the current releaser only when the end message names the same army, and logs any
        /// mismatch.
        /// </summary>
        void PerformSkillEnd(Marshal data)
        {
            PerformSkillEnd performSkillEnd = data as PerformSkillEnd;
            if (performSkillEnd.ReleaserId == _mCurPerformSkillArmyId)
            {
                _mCurPerformSkillArmyId = 0;
            }
            else
            {
                Debug.LogError("Wrong perform skill end id: " + performSkillEnd.ReleaserId);
            }
        }

        /// <summary>
        /// Forwards the cooldown start to the army's callback when the army exists and has one.
        /// </summary>
        void skillCoolBegin(Marshal data)
        {
            SkillCoolBegin scb = data as SkillCoolBegin;
            Army army = Singleton<Battle.Battle>.Instance.GetArmy(scb.ArmyId);
            if (army != null && army.OnSkillCoolBegin != null)
            {
                army.OnSkillCoolBegin();
            }
        }

        /// <summary>
        /// After the army's cooldown-end callback, a hero in the current formation also raises
        /// HeroSkillFull under both the enum key and the string key, passing its config group id.
        /// </summary>
        void skillCoolEnd(Marshal data)
        {
            SkillCoolEnd scb = data as SkillCoolEnd;
            Army army = Singleton<Battle.Battle>.Instance.GetArmy(scb.ArmyId);
            if (army != null && army.OnSkillCoolEnd != null)
            {
                army.OnSkillCoolEnd();
                bool isActive = Singleton<FormationMgr>.Instance.GetHerosInFormation().Contains(army.Id);
                if (isActive)
                {
                    Singleton<EventCenter>.Instance.DispatchEvent(eEvent.HeroSkillFull, army.Cfg.GroupId);
                    Singleton<EventCenter>.Instance.DispatchEvent(EventStr.HeroSkillFull, army.Cfg.GroupId);
                }
            }
        }

        /// <summary>
        /// Queues a speed change for one army on the main parallel action.
        /// </summary>
        void speedChanged(Marshal data)
        {
            SpeedChanged speedChanged = data as SpeedChanged;
            int id = Singleton<BattleMgr>.Instance.MainParallelId;
            ActionSpeedChanged action =
                MainActionManager.CreateAction(Action.ActionType.ActionSpeedChanged, id) as ActionSpeedChanged;
            if (action != null)
            {
                action.Init(speedChanged.ArmyId, speedChanged.Speed);
            }
        }

        /// <summary>
        /// Win is true when the attacker's outcome matches our side. For example, AttackerWin false
        /// with IsAttacker false gives Win true, because the defender won. Every army serial, then
        /// the root and vice serials, are marked filled, so the managers can finish once queued
        /// actions play. ActionFightEnd is added under the root after the parallel block.
        /// </summary>
        void fightEnd(Marshal data)
        {
            FightEnd fightEnd = data as FightEnd;
            Win = fightEnd.AttackerWin == IsAttacker;

            //mark all serial action has finished fill data
            foreach (int key in _mDicArmySerialAction.Values)
            {
                MainActionManager.GetAction(key).IsFinishFillData = true;
            }

            MainActionManager.CreateAction(Action.ActionType.ActionFightEnd, _mMainSerialId);
            MainActionManager.GetAction(_mMainSerialId).IsFinishFillData = true;
            ViceActionManager.GetAction(_viceSerialId).IsFinishFillData = true;

            System.GC.Collect();
            GameDebug.Log("-----BattleMgr.FightEnd---------" + Time.time);
        }

        /// <summary>
        /// Sets the attacker flag by comparing the attacker id to our role id; data of another type
        /// leaves the flag as it was. Army views are initialised, other views hidden, and outside
        /// SevVsSev a friend request check runs before the battle UI is prepared.
        /// </summary>
        void fightStart(Marshal data)
        {
            FightStart fs = data as FightStart;

            if (fs != null)
            {
                if (fs.AttackerId == Singleton<RoleMgr>.Instance.RoleId)
                {
                    _mIsAttacker = true;
                }
                else
                {
                    _mIsAttacker = false;
                }
            }

            Singleton<ArmyView3DMgr>.Instance.Init();
            ViewManager.GetInstance().HideAll();

            if (Singleton<Battle.Battle>.Instance.MBattleType != Assets.Scripts.Battle.Battle.BattleType.SevVsSev)
            {
                Singleton<FriendMgr>.Instance.CheckAndSendFriendRequest();
            }
            
            //show fight ui
            ViewManager.GetInstance().Prepare<BattleUiPanel>();
        }

        /// <summary>
        /// A zero change is ignored. Otherwise skill-result listeners get a hit with the change
        /// list and flag, and the HP-changed listeners get the id cast to int and realHpChange
        /// passed as both values.
        /// </summary>
        public void ShowHpChanged(long armyId, int realHpChange, List<int> hpChangeList = null,bool b = false)
        {
            if (realHpChange != 0)
            {
                if (BattleEvent.OnPerformSkillResult != null)
                {
                    BattleEvent.OnPerformSkillResult(armyId,
                        PerformSkillBaseResult.DamageType.DamageTypeHit, realHpChange, hpChangeList, b);
                }
                if (BattleEvent.OnArmyHpChanged != null)
                {
                    BattleEvent.OnArmyHpChanged((int)armyId, realHpChange, realHpChange);
                }
            }
        }
        //--------效果-------

        void RemoveEffectStatus(Marshal data)
        {
            // Queues a status-removal action for one army on the main parallel action.
            RemoveEffectStatus removeEffectStatus = data as RemoveEffectStatus;
            int id = Singleton<BattleMgr>.Instance.MainParallelId;
            ActionRemoveEffectStatus action =
                MainActionManager.CreateAction(Action.ActionType.ActionRemoveEffectStatus, id) as 
                ActionRemoveEffectStatus;
            if (action != null)
            {
                action.Init(removeEffectStatus.ArmyId, removeEffectStatus.StatusId);
            }
        }
        #endregion

        /// <summary>
        /// Set only by fightEnd; it holds the previous battle's outcome until then.
        /// </summary>
        public bool Win { get; protected set; }

        /// <summary>
        /// Set by fightStart and used by fightEnd to work out Win.
        /// </summary>
        public bool IsAttacker
        {
            get
            {
                return _mIsAttacker;
            }
        }

        public bool IsDemoMove { get; set; }

        /// <summary>
        /// Runs at most every 0.05 seconds. For example, with the last tick at 1.00, a call at 1.03
        /// does nothing and a call at 1.06 runs. The vice manager ticks before the pause check, and
        /// a paused tick still moves the timestamp forward so the main manager resumes without a
        /// burst.
        /// </summary>
        public void Tick()
        {
            float realTime = Time.time;
            if (realTime - _mLaskTickTime >= 0.05f)
            {
                if (ViceActionManager != null)
                {
                    ViceActionManager.Tick();
                }

                if (PauseFlagFlag)
                {
                    _mLaskTickTime = Time.time;
                    return;
                }

                if (null != MainActionManager)
                {
                    MainActionManager.Tick();
                }
                _mLaskTickTime = realTime;
            }
        }

        /// <summary>
        /// Last stored server result, or null before any result arrives.
        /// </summary>
        public SBtResult Result
        {
            get
            {
                return _mBattleResult;
            }
        }

        /// <summary>
        /// Read by Tick. Only Pause and Release change it from outside the class hierarchy.
        /// </summary>
        public bool PauseFlagFlag
        {
            get { return _pauseFlag; }
            protected set { _pauseFlag = value; }
        }

        /// <summary>
        /// Needs MainActionManager to exist, so it only works after startTiming. Appends that
        /// manager's dump between start and end markers and logs it as one entry.
        /// </summary>
        public void DumpInfo()
        {
            string strLog1 = "---------BattleMgr dump start-----------------";
            MainActionManager.DumpInfo(ref strLog1);
            strLog1 += "--------------BattleMgr dump end---------------\n";
            GameDebug.Log(strLog1);
        }
    }
}
