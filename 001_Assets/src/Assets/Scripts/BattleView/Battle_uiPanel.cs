/*
 * Drives the battle screen from loading through to the result. onPrepare loads the terrain scene.
 * It then loads each army's hero and soldier models and the target effects of its first active
 * skill. Once both load groups finish, it places any monster obstacle and starts the battle music
 * and the battlefield camera. onShow builds the skill grids, backup slots and banners, subscribes
 * the BattleEvent handlers and runs ShowMainUi, which waits out any pre-battle scenario and the
 * KaiZhan opening before starting the battle and a 0.1-second tick in Update. Event handlers keep
 * banners, grids, HP sliders and floating prompts in step, sharing dictionaries keyed by army id,
 * and the result event hides the panel, plays any post-battle scenario and opens the result panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BattlePrompt;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.GameBattleResult;
using Assets.Scripts.Load;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using Assets.Scripts.Scenario;
using Assets.Scripts.Setting;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using UnityEngine;
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.Guide;
using MonsterCfg = cfg.MonsterCfg;

namespace Assets.Scripts.BattleView
{
    public class BattleUiPanel : View
    {
		#region Const Value
	    /// <summary>
	    /// Minimum gap in seconds before the positive or negative buff timestamp may move again;
	    /// see OnAddEffectStatus.
	    /// </summary>
	    private const float BuffSoundDuration = 0.2f;
        /// <summary>
        /// Seconds each army waits between removing queued status ids in Update. Its negative is
        /// also the seed time, so an army's first queued status is due at once.
        /// </summary>
        public const float StatusPlayInterval = 1.3f;
        /// <summary>
        /// Update does its banner sorting, grid refresh and status queue work at most once per this
        /// many seconds.
        /// </summary>
        public const float TickDuration = 0.1f;
        /// <summary>
        /// SortBanners gives the i-th sorted banner depth (DepthBase - i) * DepthInterval, so the
        /// first gets 2000, the second 1990 and so on.
        /// </summary>
        private const int DepthInterval = 10;
        private const int DepthBase = 200;
		#endregion

        private GameObject _btnSoliderBlood;
        private GameObject _btnSkillLog;
        private GameObject _btnAuto;
        private GameObject _btnPause;
        private GBattleBanner _banner;
        private GameObject _2XSpeed;
        private GameObject _swapFarOrNear;
        private GameObject _gmWin;
        private GameObject _gmFail;
        private GameObject _debugSwitch;
        private GameObject _battleMainUi;
        private GameObject _promptTextIns;
        private GameObject _promptTextSpecialIns;
        private GameObject[] _skillGrids;
        private GameObject _skillGridsObj;
        private GameObject[] _backupSkillGrids;
        private GameObject _backupSkillGridsObj;
        private GameObject _meBlood;
        private GameObject _enemyBlood;
        /// <summary>
        /// Time.time of the last accepted negative buff, and below of the last positive one; both
        /// are reset to zero in EnterBattleScene and onHide.
        /// </summary>
        private float _lastNegBuffTime;
        private float _lastPosBuffTime;
        /// <summary>
        /// Time.time of the last Update tick; it is first set when ShowMainUi enables ticking.
        /// </summary>
        private float _lastTickTime;
        /// <summary>
        /// True while a before- or after-battle scenario plays. BattleStart and BattleFinished poll
        /// it, and the two scenario end handlers clear it.
        /// </summary>
        private bool _playingScenario;
        /// <summary>
        /// Gates all work in Update; it stays false until ShowMainUi has started the battle.
        /// </summary>
        private bool _startCountDown;
        private CameraRotate _cameraRotate;
        private bool isPauseGame;
        /// <summary>
        /// Grid objects in use this battle: main ones added in FillSkillGrids and backup ones added
        /// once their army enters.
        /// </summary>
        private readonly List<GameObject> _listUsedSkillGrid = new List<GameObject>();
        /// <summary>
        /// Banner per army id. Only clones are stored here, never the _banner template, so onHide
        /// can destroy every value and FillBanner can still clone again later.
        /// </summary>
        private readonly Dictionary<long, GBattleBanner> _dicBanner = new Dictionary<long, GBattleBanner>();
        /// <summary>
        /// Skill grid per army id, used for HP updates, click enabling and the per-tick refresh; it
        /// is cleared in onShow and onHide.
        /// </summary>
        private readonly Dictionary<long, GBattleSkillGrid> _dicBattleSkillGrid = new Dictionary<long, GBattleSkillGrid>();
        /// <summary>
        /// Per-army Time.time of the last status removal; it is seeded in OnAddEffectStatus and
        /// dropped on retreat.
        /// </summary>
        private readonly Dictionary<int, float> _dicStatusLastPlayTime = new Dictionary<int, float>();
        /// <summary>
        /// Per-army queue of status ids; Update removes the front entry at most once per
        /// StatusPlayInterval.
        /// </summary>
        private readonly Dictionary<int, List<int>> _dicStatusPlayList = new Dictionary<int, List<int>>();
        /// <summary>
        /// Banners in sort order, re-sorted each tick by SortBanners.
        /// </summary>
        private readonly List<GBattleBanner> _listBannerSequence = new List<GBattleBanner>();
        /// <summary>
        /// Model resource paths queued for this battle; OnLoaded only routes loaded objects whose
        /// path is in this set.
        /// </summary>
        private readonly HashSet<string> _setModelPath = new HashSet<string>();

        public GameObject JiNengDianJi { get; private set; }//技能点击

        #region variable per
        public BattleUiPanel()
        {
        }

        /// <summary>
        /// For chapter battles only, asks ScenarioMgr whether a scenario triggers after this battle
        /// id on the current stage. If one does, it marks a scenario as playing and hooks the end
        /// handler that clears the flag BattleFinished waits on.
        /// </summary>
        private void AfterBattle()
        {
            BattleContext context = Singleton<BattleMgr>.Instance.Context;
            if (context.Type == BattleContext.BattleType.Chapter)
            {
                var chapCtx = (ChapterBattleContext) context.UserData;
                int scenarioId;
                if (Singleton<ScenarioMgr>.Instance.IsTriggerScenario(ScenarioMgr.TriggerTime.AfterBattle, new List<int> {Singleton<BattleMgr>.Instance.BattleId},
                    chapCtx.StageId,out scenarioId))
                {
                    _playingScenario = true;
                    ScenarioEvent.OnScenarioEnd += OnScenarioEndAfterBattle;
                    Singleton<ScenarioMgr>.Instance.PlayScenario(scenarioId, null);
                }
            }
        }

        /// <summary>
        /// Binds children by fixed transform paths; a missing child makes Find return null and the
        /// .gameObject access throw. Buttons take their first sprite from the current settings. The
        /// side HP sliders start full, or are hidden when DisableAllHp is set. Every main skill
        /// grid and both backup slots get their components and stay hidden until FillMainUi
        /// activates them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            ViewManager.GetInstance().SetBeiTelvarelVisible(false);

            _battleMainUi = transform.Find("m_main_ui").gameObject;
            _promptTextIns = transform.Find("prompts/PromptTextIns").gameObject;
            _promptTextSpecialIns = transform.Find("prompts/PromptTextSpecialIns").gameObject;

			_2XSpeed = transform.Find("m_main_ui/logic_btns/2xspeed").gameObject;
			_gmWin = transform.Find ("m_main_ui/logic_btns/btn_gm_win").gameObject;
			_gmFail = transform.Find ("m_main_ui/logic_btns/btn_gm_fail").gameObject;
			_debugSwitch = transform.Find ("m_main_ui/logic_btns/DebugSwitch").gameObject;
			_debugSwitch.SetActive (false);

            // This banner is a template that FillBanner clones for each army.
            _banner = AddComponentIfNotExist<GBattleBanner>(transform.Find("m_main_ui/banners/m_banner").gameObject);

            _btnSoliderBlood = transform.Find("m_main_ui/logic_btns/btn_SoliderBlood").gameObject;
            UpdateTmpButtonState(_btnSoliderBlood, Singleton<Settings>.Instance.DisableEffects);

            _btnSkillLog = transform.Find("m_main_ui/logic_btns/btn_SkillLog").gameObject;
            UpdateTmpButtonState(_btnSkillLog, Singleton<Settings>.Instance.DisableEffects);

            _btnAuto = transform.Find("m_main_ui/logic_btns/btn_auto").gameObject;
            UpdateTmpButtonState(_btnAuto, Singleton<Settings>.Instance.DisableEffects);

            _btnPause = transform.Find("m_main_ui/logic_btns/btn_pause").gameObject;
            UpdateTmpButtonState(_btnPause, Singleton<Settings>.Instance.DisableHitEffects);

            _meBlood = transform.Find("m_main_ui/me_blood").gameObject;
            _enemyBlood = transform.Find("m_main_ui/enemy_blood").gameObject;
            if (!Singleton<Settings>.Instance.DisableAllHp)
            {
                SetSlider(_meBlood, 1.0f);
                SetSlider(_enemyBlood, 1.0f);
            }
            else
            {
                _meBlood.SetActive(false);
                _enemyBlood.SetActive(false);
            }

            JiNengDianJi = transform.Find("JiNengDianJI").gameObject;//技能点击界面
            JiNengDianJi.SetActive(false);

            _skillGridsObj = transform.Find("m_main_ui/m_skill_grids").gameObject;
            // The number of usable main skill grids equals the length of the UIGameObjectList's
            // Objects array.
            _skillGrids = _skillGridsObj.GetComponent<UIGameObjectList>().Objects;
            foreach (var skillGrids in _skillGrids)
            {
                AddComponentIfNotExist<GBattleSkillGrid>(skillGrids);
                skillGrids.SetActive(false);
            }

            _backupSkillGridsObj = transform.Find("m_main_ui/backup_btn").gameObject;
            // Two backup slots; FillBackupBtns shows at most this many.
            _backupSkillGrids = new[]
            {
                transform.Find("m_main_ui/backup_btn/backup_btn_1").gameObject,
                transform.Find("m_main_ui/backup_btn/backup_btn_2").gameObject
            };

            foreach (var backup in _backupSkillGrids)
            {
				var headGrid = backup.transform.Find("head/m_head").gameObject;
                AddComponentIfNotExist<BackupControl>(headGrid);
                AddComponentIfNotExist<GBattleSkillGrid>(backup);
                backup.SetActive(false);
            }

            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Only the camera event is removed here; onHide removes the others.
        /// </summary>
        protected override void onDestroy()
        {
            BattleEvent.OnBattleFieldCameraPositionChanged -= OnBattleFieldCameraPositionChanged;
        }

        /// <summary>
        /// Runs after the result arrives. It lets AfterBattle start a scenario, yields one frame at
        /// a time until _playingScenario clears, then opens the result panel modally and destroys
        /// this panel.
        /// </summary>
        private IEnumerator BattleFinished()
        {
            AfterBattle();

            while (_playingScenario)
            {
                yield return true;
            }

            ViewManager.GetInstance().ShowModalView<BattleResultPanel>();
            ViewManager.GetInstance().Destroy<BattleUiPanel>();
        }

        /// <summary>
        /// Runs BeforeBattle, which starts a scenario or shows the KaiZhan opening. It then yields
        /// frame by frame while a scenario plays or BattleMgr's PauseFlagFlag is set, plus one
        /// extra frame; ShowMainUi waits on this before starting the battle.
        /// </summary>
        private IEnumerator BattleStart()
        {
            BeforeBattle();
            while (_playingScenario || Singleton<BattleMgr>.Instance.PauseFlagFlag)
            {
                yield return true;
            }
            yield return true;
        }

        /// <summary>
        /// Chapter battles play a triggered before-battle scenario, whose end handler later calls
        /// ShowKaiZhan, or go straight to ShowKaiZhan. JJC battles always show the opening. Every
        /// other type skips it and raises OnStartTiming at once.
        /// </summary>
        private void BeforeBattle()
        {
            BattleContext context = Singleton<BattleMgr>.Instance.Context;
            if (context.Type == BattleContext.BattleType.Chapter)
            {
                var chapCtx = (ChapterBattleContext)context.UserData;
                int scenarioId;
                if (Singleton<ScenarioMgr>.Instance.IsTriggerScenario(ScenarioMgr.TriggerTime.BeforeBattle, new List<int> { Singleton<BattleMgr>.Instance.BattleId }, 
                    chapCtx.StageId, out scenarioId))
                {
                    _playingScenario = true;
                    ScenarioEvent.OnScenarioEnd += OnScenarioEndBeforeBattle;
                    Singleton<ScenarioMgr>.Instance.PlayScenario(scenarioId, null);
                }
                else
                {
                    ShowKaiZhan();
                }
            }
            else if (context.Type == BattleContext.BattleType.JJC)
            {
                ShowKaiZhan();
            }
            else
            {
                if (BattleEvent.OnStartTiming != null)
                {
                    BattleEvent.OnStartTiming();
                }
            }
        }

        /// <summary>
        /// Shows the opening panel, pauses through Utils.BigPause and hides the main UI;
        /// OnKaiZhanAniOver undoes all three when the animation's event fires.
        /// </summary>
        private void ShowKaiZhan()
        {
            ViewManager.GetInstance().ShowView<KaiZhanPanel>();

            Utils.BigPause(true);
            SetShowBattleMainUi(false);
            BattleEvent.OnKaiZhanAniOver += OnKaiZhanAniOver;
        }

        /// <summary>
        /// Returns early when banners are disabled or the army has a SoliderId above zero. An army
        /// that already has a banner gets it re-initialised; otherwise the template is cloned and
        /// parented beside it. Either way the banner is stored under the army id and appended to
        /// the sort sequence.
        /// </summary>
        private void FillBanner(Army army)
        {
            if (Singleton<Settings>.Instance.DisableBanner)
            {
                return;
            }

            if (army.SoliderId > 0)
            {
                return;
            }

            GameObject banner = _dicBanner.ContainsKey(army.Id) ? _dicBanner[army.Id].gameObject : (Instantiate(_banner.gameObject) as GameObject);
            banner.transform.parent = _banner.transform.parent;
            var gBanner = banner.GetComponent<GBattleBanner>();
            gBanner.Init(army);
            _dicBanner[army.Id] = gBanner;
            _listBannerSequence.Add(gBanner);
        }

        /// <summary>
        /// Creates or refreshes a banner for each army GetAllArmiesAtBattle returns.
        /// </summary>
        private void FillBanners()
        {
            foreach (var army in Singleton<Battle.Battle>.Instance.GetAllArmiesAtBattle())
            {
                FillBanner(army);
            }
        }

        /// <summary>
        /// Demo battles get banners only; other battles also get the main skill grids and backup
        /// slots.
        /// </summary>
        private void FillMainUi()
        {
            if (!Singleton<Battle.Battle>.Instance.IsDemoBattle())
            {
                FillSkillGrids();
                FillBackupBtns();
            }
            FillBanners();
        }

        /// <summary>
        /// Shows one backup slot per attacker backup army, capped at the slot count, and binds that
        /// slot's grid and head control to the army. For example, three backup armies and two slots
        /// fill slots 0 and 1, and the third army gets no slot. These grids are not put in
        /// _dicBattleSkillGrid here; OnCreateBackupArmy does that when the backup enters.
        /// </summary>
        private void FillBackupBtns()
        {
            var backupArmy = Singleton<Battle.Battle>.Instance.GetAttackerBackupsMainArmies();

            int maxBackupCnt = _backupSkillGrids.Length;
            for (int i = 0; i < backupArmy.Count && i < maxBackupCnt; ++i)
            {
                var backup = _backupSkillGrids[i];
                backup.SetActive(true);
                var gSkill = AddComponentIfNotExist<GBattleSkillGrid>(backup);
                gSkill.Init(backupArmy[i], true, this);

                var headGrid = backup.transform.Find("head/m_head").gameObject;
                var ctrl = headGrid.GetComponent<BackupControl>();
                ctrl.Init(backupArmy[i].Id, this);
            }
        }

        /// <summary>
        /// Pairs the i-th attacker main army with the i-th slot. With three armies and five slots,
        /// slots 0 to 2 are shown and mapped by army id, and slots 3 and 4 are hidden. Any army
        /// past the slot count gets no grid.
        /// </summary>
        private void FillSkillGrids()
        {
            List<Army> attackerArmies = Singleton<Battle.Battle>.Instance.GetAttackerMainArmies();//战斗中己方的上阵士兵
            int cnt = attackerArmies.Count;
            for (int i = 0; i < _skillGrids.Length; ++i)
            {
                if (i < cnt)
                {
                    var skillGrid = _skillGrids[i];
                    var battleSkillGrid = skillGrid.GetComponent<GBattleSkillGrid>();
					var army = attackerArmies[i];//上阵的战士
                    skillGrid.SetActive(true);
                    _listUsedSkillGrid.Add(skillGrid);
                    battleSkillGrid.Init(army, false, this);//初始化我方的
                    _dicBattleSkillGrid[army.Id] = battleSkillGrid;
                }
                else
                {
                    _skillGrids[i].SetActive(false);
                }
            }
        }

        private void OnArmyShowHeadArrow(long armyId, bool show)
        {
            ShowBannerArrows(armyId, show);
        }

        /// <summary>
        /// Hides the skill target effect on every living army that is in battle, passing twice
        /// cfg.Consts.ArmysInterval, then hides every banner's arrows. A null entry in the army
        /// list trips the debug assert and is skipped.
        /// </summary>
        public void HideSkillSelectTargetEffects()
        {
            foreach (var army in Singleton<Battle.Battle>.Instance.GetAllArmies())
            {
                if (army == null)
                {
                    GameDebug.Assert(false);
                    continue;
                }
                if (army.IsDead())
                {
                    continue;
                }
                if (army.IsBattle)
                {
                    army.GetArmyView3D().SkillTargetEffectVisible(false, cfg.Consts.ArmysInterval * 2);
                }
            }

            HideAllBannerArrows();
        }

        /// <summary>
        /// Does nothing for an army without a banner, for example after it retreated or while
        /// banners are disabled.
        /// </summary>
        private void ShowBannerArrows(long armyId, bool show)
        {
            if (_dicBanner.ContainsKey(armyId))
            {
                var banner = _dicBanner[armyId];
                var gbanner = banner.GetComponent<GBattleBanner>();
                gbanner.ShowArrows(show);
            }
        }

        private void HideAllBannerArrows()
        {
            foreach (var banner in _dicBanner)
            {
                var banner1 = banner.Value;
                var gbanner = banner1.GetComponent<GBattleBanner>();
                gbanner.ShowArrows(false);
            }
        }

        /// <summary>
        /// Does nothing for an army without a banner.
        /// </summary>
        private void BannerVisible(long armyId, bool visible)
        {
            if (_dicBanner.ContainsKey(armyId))
            {
                _dicBanner[armyId].SetActive(visible);
            }
        }

        private void AllBannersVisible(bool visible)
        {
            foreach (var banner in _dicBanner)
            {
                banner.Value.SetActive(visible);
            }
        }
		#endregion
        // event

        private void OnClickSoliderBlood(GameObject go)
        {
            // Flips the setting and shows the new value on the button sprite.
            bool newstate = !Singleton<Settings>.Instance.DisableSoliderBlood;
            Singleton<Settings>.Instance.DisableSoliderBlood = newstate;
            UpdateTmpButtonState(go, newstate);
        }

        private void OnClickSkillLog(GameObject go)
        {
            bool newstate = !Singleton<Settings>.Instance.DisableSkillLog;
            Singleton<Settings>.Instance.DisableSkillLog = newstate;
            UpdateTmpButtonState(go, newstate);
            // Debug logging follows the new DisableSkillLog value.
            GameDebug.EnableLog = newstate;
        }

        private void OnClickAuto(GameObject go)
        {
            // One toggle drives three settings: the flipped DisableEffects value is written to
            // shadows, effects and hit effects together, so they end equal after each click.
            bool newstate = !Singleton<Settings>.Instance.DisableEffects;
            Singleton<Settings>.Instance.DisableShadow = newstate;
            Singleton<Settings>.Instance.DisableEffects = newstate;
            Singleton<Settings>.Instance.DisableHitEffects = newstate;
            UpdateTmpButtonState(go, newstate);
        }

        private void OnClickPause(GameObject go)
        {
            // Prompts and banners share this toggle; OnPerformSkillResult and FillBanner check
            // these two flags.
            bool newstate = !Singleton<Settings>.Instance.DisablePrompt;
            Singleton<Settings>.Instance.DisablePrompt = newstate;
            Singleton<Settings>.Instance.DisableBanner = newstate;
            UpdateTmpButtonState(go, newstate);
        }

        private void OnClick2XSpeed(GameObject go)
        {
			Utils.DumpGameInfo ();
        }
        private void OnClickGmWin(GameObject go)
        {
			// Forces the battle outcome: a win here, a fail in the handler below.
			Singleton<Battle.Battle>.Instance.GmBattleWin (true);
        }
        private void OnClickGmFail(GameObject go)
        {
			Singleton<Battle.Battle>.Instance.GmBattleWin (false);
        }

		private void OnClickDebugSwitch(GameObject go)
        {
			// Each click flips the flag. InitAllDebugButtons then either hides and unhooks the
			// debug buttons, or shows and hooks them.
			Singleton<Settings>.Instance.DisableAllDebugSwitch = !Singleton<Settings>.Instance.DisableAllDebugSwitch;
			InitAllDebugButtons ();
        }

        /// <summary>
        /// Switches auto battle in BattleMgr and clears target-selection visuals and static grid
        /// state. It then resets every mapped grid and leaves grids clickable only when auto is
        /// off.
        /// </summary>
        private void AutoBattle(bool flag)
        {
            Singleton<BattleMgr>.Instance.SetAuto(flag);

            HideSkillSelectTargetEffects();

            GBattleSkillGrid.ResetStaticData();
            AllGBattleSkillGridsReset();
            AllGBattleSkillGridsCanClick(!flag);
            UpdateTmpButtonState(_btnAuto, Singleton<Settings>.Instance.DisableEffects);
        }

        private void AllGBattleSkillGridsCanClick(bool enable)
        {
            foreach (var item in _dicBattleSkillGrid)
            {
                var gBattleSkillGrid = item.Value;
                gBattleSkillGrid.EnableClick(enable);
            }
        }

        private void AllGBattleSkillGridsReset()
        {
            foreach (var item in _dicBattleSkillGrid)
            {
                var gBattleSkillGrid = item.Value;
                gBattleSkillGrid.Reset();
            }
        }

        /// <summary>
        /// Uses sprite "auto" when status is true and "auto_cancel" otherwise; an object without a
        /// UISprite is left alone.
        /// </summary>
        private void UpdateTmpButtonState(GameObject go, bool status)
        {
            var spriteComponent = go.GetComponent<UISprite>();
            if (spriteComponent)
            {
                spriteComponent.spriteName = status ? "auto" : "auto_cancel";
            }
        }

        /// <summary>
        /// Handles a backup army entering. It gives the army a banner, finds the slot whose head
        /// control FillBackupBtns bound to this id, re-initialises that grid and maps it so HP and
        /// retreat events reach it. It also tries banners for the army's soldiers, which FillBanner
        /// skips when their SoliderId is above zero. The entrance effect then runs in a coroutine
        /// and every banner is made visible.
        /// </summary>
        private void OnCreateBackupArmy(long armyId)
        {
            var army = Singleton<Battle.Battle>.Instance.GetArmy(armyId);
            FillBanner(army);

            foreach (var backup in _backupSkillGrids)
            {
                var headGrid = backup.transform.Find("head/m_head").gameObject;
                var ctrl = headGrid.GetComponent<BackupControl>();
                if (ctrl.getArmyId() == armyId)
                {
                    var gSkill = backup.GetComponent<GBattleSkillGrid>();
                    _listUsedSkillGrid.Add(backup);
                    Army armyInfo = Singleton<Battle.Battle>.Instance.GetArmy(armyId);
                    gSkill.Init(armyInfo, true, this);
                    _dicBattleSkillGrid[armyInfo.Id] = gSkill;
                }
            }

            foreach (Army a in army._soldierList)
            {
                FillBanner(a);
            }

            StartCoroutine(BackupShowUp(true, armyId));
            AllBannersVisible(true);
        }

        /// <summary>
        /// Waits a frame, then plays the army's backup sound and shows the backup effect at its
        /// view position. After three more frames it hides the effect and raises
        /// OnCreateBackupArmyEnd.
        /// </summary>
        private IEnumerator BackupShowUp(bool blueSide, long armyId)
        {
            yield return true;
            var army = Singleton<Battle.Battle>.Instance.GetArmy(armyId);
            var armyView3D = Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(armyId);
            Singleton<AudioMgr>.Instance.PlayAudio1(army.CfgModel.SoundBackup);
            ArmyView3D.ShowBackupEffect(armyView3D.Position, true);
            yield return true;
            yield return true;
            yield return true;
            ArmyView3D.ShowBackupEffect(armyView3D.Position, false);
            if (BattleEvent.OnCreateBackupArmyEnd != null)
            {
                BattleEvent.OnCreateBackupArmyEnd(armyId);
            }
        }

        /// <summary>
        /// Undoes onShow. It clears per-battle state, resets the camera, removes each event handler
        /// onShow added and shuts down both prompt managers. It then destroys the cloned banners
        /// and stops coroutines running on this component.
        /// </summary>
        protected override void onHide(Type childView = null)
        {
            _playingScenario = false;

            _lastNegBuffTime = 0;	// 上一个消极BUFF播音时间
            _lastPosBuffTime = 0;	// 上一个积极BUFF播音时间
            _listUsedSkillGrid.Clear();
            _dicBattleSkillGrid.Clear();
			Singleton<BattleFieldCamera>.Instance.Reset();
            _listBannerSequence.Clear();
            _setModelPath.Clear();
            _dicStatusLastPlayTime.Clear();
            _dicStatusPlayList.Clear();
            BattleEvent.OnArmyShowHeadArrow -= OnArmyShowHeadArrow;

            BattleEvent.OnPerformSkillPropertyResult -= OnPerformSkillPropertyResult;

            BattleEvent.OnPerformSkillResult -= OnPerformSkillResult;
            BattleEvent.OnArmyHpChanged -= OnArmyHpChanged;
            BattleEvent.OnBattleFieldCameraPositionChanged -= OnBattleFieldCameraPositionChanged;
            BattleEvent.OnArmyRetreat -= OnArmyRetreat;
            BattleEvent.OnReceiveBattleResult -= OnReceiveBattleResult;
            BattleEvent.OnCreateBackupArmy -= OnCreateBackupArmy;
            BattleEvent.OnAddEffectStatus -= OnAddEffectStatus;

            Singleton<PromptTextMgr>.Instance.UnInit();
            Singleton<PromptTextSpecialMgr>.Instance.UnInit();

            foreach (var banner in _dicBanner.Values)
            {
                Destroy(banner.gameObject);
            }
            _dicBanner.Clear();

            StopAllCoroutines();

            _cameraRotate = null;
        }

        /// <summary>
        /// Shows and hooks, or hides and unhooks, the seven debug buttons as one group. Removing a
        /// delegate that was never added is a no-op in C#, so starting in the disabled state is
        /// harmless.
        /// </summary>
        protected void InitAllDebugButtons()
        {
            if (Singleton<Settings>.Instance.DisableAllDebugSwitch)
            {
                _btnSoliderBlood.SetActive(false);
                _btnSkillLog.SetActive(false);
                _btnAuto.SetActive(false);
                _btnPause.SetActive(false);
				_2XSpeed.SetActive(false);
				_gmWin.SetActive(false);
				_gmFail.SetActive(false);

                UIEventListener.Get (_btnSoliderBlood).onClick -= OnClickSoliderBlood;
			  	UIEventListener.Get (_btnSkillLog).onClick -= OnClickSkillLog;
			  	UIEventListener.Get (_btnAuto).onClick -= OnClickAuto;
			  	UIEventListener.Get (_btnPause).onClick -= OnClickPause;
				UIEventListener.Get (_2XSpeed).onClick -= OnClick2XSpeed;
				UIEventListener.Get (_gmWin).onClick -= OnClickGmWin;
				UIEventListener.Get (_gmFail).onClick -= OnClickGmFail;
            }
            else
            {
                _btnSoliderBlood.SetActive(true);
                _btnSkillLog.SetActive(true);
                _btnAuto.SetActive(true);
                _btnPause.SetActive(true);
				_2XSpeed.SetActive(true);
				_gmWin.SetActive(true);
				_gmFail.SetActive(true);

				UIEventListener.Get(_btnSoliderBlood).onClick += OnClickSoliderBlood;
				UIEventListener.Get(_btnSkillLog).onClick += OnClickSkillLog;
				UIEventListener.Get(_btnAuto).onClick += OnClickAuto;
				UIEventListener.Get(_btnPause).onClick += OnClickPause;
				UIEventListener.Get(_2XSpeed).onClick += OnClick2XSpeed;
				UIEventListener.Get(_gmWin).onClick += OnClickGmWin;
				UIEventListener.Get(_gmFail).onClick += OnClickGmFail;
            }
        }

        /// <summary>
        /// Hooks the debug switch once, then applies the stored debug flag.
        /// </summary>
        protected override void onInit()
        {
            mHideSceneOnShow = false;
			UIEventListener.Get(_debugSwitch).onClick += OnClickDebugSwitch;	
			InitAllDebugButtons ();
        }

        /// <summary>
        /// First loading stage. It hides the platform toolbar, shows the loading panel, destroys
        /// the pre-battle panels and queues the terrain scene for the battle's SceneId as a
        /// one-task group. OnBattleSceneLoaded fires when that group finishes and starts the second
        /// stage.
        /// </summary>
        protected override void onPrepare(object param = null)
        {
            /* 隐藏主城界面 */
            Singleton<PlatformMgr>.Instance.HidePlatformToolbar();
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);
            ViewManager.GetInstance().ShowView<LoadingPanel>();
            ViewManager.GetInstance().Destroy<GuanQiaJieMianPanel>();
            ViewManager.GetInstance().Destroy<ZhanYiPanel>();
            ViewManager.GetInstance().Destroy<YuanJunJieMianPanel>();
            ViewManager.GetInstance().Destroy<BuZhenJieMianPanel>();

            // Clearing first keeps tasks from an earlier group out of this load.
            Singleton<LoadMgr>.Instance.ClearLoadGroup();

            var task = new LoadTask
            {
				resource = cfg.CfgGenericity<cfg.TerrainCfg>.Get(Singleton<Battle.Battle>.Instance.SceneId).Resouce,
                type = LoadTask.ResType.Scene,
                percent = 100,
                onError = OnLoadSceneError,
                onLoaded = OnSceneLoaded,
            };
            Singleton<LoadMgr>.Instance.AddGroupLoad(task);

            Singleton<LoadMgr>.Instance.OnGroupLoadFinished += OnBattleSceneLoaded;
            Singleton<LoadMgr>.Instance.ClearLoadTaskPercent();
            // The scene stage pushes 0.3 here; LoadBattleResourses pushes 0.7 for the model stage.
            Singleton<LoadMgr>.Instance.PushLoadTaskPercent(0.3f);
            Singleton<LoadMgr>.Instance.StartGroupLoad();
        }

        /// <summary>
        /// Only logs the path of the scene that failed to load.
        /// </summary>
        private void OnLoadSceneError(string strPath, object obj, object context)
        {
            GameDebug.LogError("BattleUiPanel.Load Battle Scene Error! path: " + strPath);
        }

        private void OnSceneLoaded(string strPath, object obj, object context)
        {
        }

        /// <summary>
        /// Unhooks itself before queuing the next group; otherwise the model group's finish would
        /// call it again and restart loading.
        /// </summary>
        private void OnBattleSceneLoaded()
        {
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnBattleSceneLoaded;
            LoadBattleResourses();
        }

        /// <summary>
        /// Second loading stage. For each army it queues the hero and soldier models, flagged with
        /// the model's IsOptimizer. When the army's first skill is an active skill, it also queues
        /// that skill's non-empty target effects. Model paths are recorded in _setModelPath so
        /// OnLoaded can tell them apart from effects.
        /// </summary>
        private void LoadBattleResourses()
        {
            Singleton<LoadMgr>.Instance.ClearLoadGroup();
            List<Army> armys = Singleton<Battle.Battle>.Instance.GetAllArmies();
            foreach (Army army in armys)
            {
                cfg.CardCfg cardCfg = army.Cfg;
                cfg.HeroModelCfg model = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(cardCfg.ModelId);
                string resHero = model.HeroModelResource;
                string resSoldier = model.SoldierModelResource;
                AddResource2List(resHero);
                AddResource2List(resSoldier);

                AddResource2GroupLoad(resHero, model.IsOptimizer);
                AddResource2GroupLoad(resSoldier, model.IsOptimizer);

                if (cardCfg.Skills.Count > 0)
                {
                    int skill = cardCfg.Skills[0];
                    cfg.ActiveSkillCfg activeCfgSkill = cfg.SkillCfgs.Get(skill) as cfg.ActiveSkillCfg;
                    if (activeCfgSkill != null)
                    {

                        if (activeCfgSkill.TargetEnemyEffect.Length > 0)
                        {
                            AddResource2GroupLoad(activeCfgSkill.TargetEnemyEffect);
                        }

                        if (activeCfgSkill.TargetFriendEffect.Length > 0)
                        {
                            AddResource2GroupLoad(activeCfgSkill.TargetFriendEffect);
                        }
                    }
                }
            }
            // Clears the optimizer before the models that OnLoaded feeds into it arrive.
            Singleton<SkinnedMeshOptimizer>.Instance.Clear();
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished += OnModelsLoaded;
            Singleton<LoadMgr>.Instance.ClearLoadTaskPercent();
            Singleton<LoadMgr>.Instance.PushLoadTaskPercent(0.7f);
            Singleton<LoadMgr>.Instance.StartGroupLoad();
        }

        /// <summary>
        /// Unhooks itself, as OnBattleSceneLoaded does, then places the obstacle and enters the
        /// scene.
        /// </summary>
        private void OnModelsLoaded()
        {
            Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnModelsLoaded;
            CreateObstacle();
            EnterBattleScene();
        }

        /// <summary>
        /// Places no obstacle when the monster id is zero or the monster's ObstacleRes is "0".
        /// Otherwise it loads the prefab from Resources and instantiates it active.
        /// </summary>
        private void CreateObstacle()
        {
            int monsterId = Singleton<Battle.Battle>.Instance.MonsterId;
            if (monsterId != 0)
            {
                MonsterCfg monsterCfg = cfg.CfgGenericity<MonsterCfg>.Get(monsterId);
                if (!monsterCfg.ObstacleRes.Equals("0"))
                {
                    var keyObj = (GameObject)Resources.Load(monsterCfg.ObstacleRes);
                    var monster = (GameObject)Instantiate(keyObj);
                    monster.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Records each model path once.
        /// </summary>
        private void AddResource2List(string modelResource)
        {
            if (_setModelPath.Contains(modelResource))
            {
                return;
            }
            _setModelPath.Add(modelResource); // 记录已加载的Model资源
        }

        /// <summary>
        /// Resets scenario and grid state and keeps the main UI hidden while filling it. It creates
        /// a BattleTicker object, starts ShowMainUi and subscribes the handlers that onHide
        /// removes. SevVsSev battles hide the auto button, and grids stay clickable only while the
        /// battle is not already running skills automatically.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);

            _playingScenario = false;
            _dicBattleSkillGrid.Clear();
            _listUsedSkillGrid.Clear();

            SetShowBattleMainUi(false);
            FillMainUi();

            (new GameObject("BattleTicker")).AddComponent<BattleTicker>();

            StartCoroutine(ShowMainUi());

            BattleEvent.OnArmyShowHeadArrow += OnArmyShowHeadArrow;

            BattleEvent.OnPerformSkillPropertyResult += OnPerformSkillPropertyResult;
            BattleEvent.OnPerformSkillResult += OnPerformSkillResult;
            BattleEvent.OnArmyHpChanged += OnArmyHpChanged;
            BattleEvent.OnBattleFieldCameraPositionChanged += OnBattleFieldCameraPositionChanged;
            BattleEvent.OnArmyRetreat += OnArmyRetreat;
            BattleEvent.OnReceiveBattleResult += OnReceiveBattleResult;
            BattleEvent.OnCreateBackupArmy += OnCreateBackupArmy;
            BattleEvent.OnAddEffectStatus += OnAddEffectStatus;
            Singleton<PromptTextMgr>.Instance.Init(_promptTextIns);
            Singleton<PromptTextSpecialMgr>.Instance.Init(_promptTextSpecialIns);

			if (Singleton<Battle.Battle>.Instance.MBattleType == Battle.Battle.BattleType.SevVsSev)
			{
				_btnAuto.SetActive(false);
			}

            bool inAutoState = Singleton<Battle.Battle>.Instance.IsAutoRunSkill();
            AllGBattleSkillGridsCanClick(!inAutoState);

            AllBannersVisible(true);
        }

        /// <summary>
        /// Shows a floating attribute change. For example, a gain of 15 shows the GetAttrShortName
        /// name then "+15" in blue, and a loss shows the name then "-15" in dull red, the minus
        /// sign coming from ToString. A zero change shows nothing.
        /// </summary>
        private void ShowPropertyChange(long armyId, IEffect effect)
        {
            ArmyPropertyType type = ArmyPropertyType.Attack;
            int changed = 0;
            effect.GetChangeValue(ref type, ref changed);
            if (changed == 0)
            {
                return;
            }

            string showName = Utils.GetAttrShortName(type);
            PromptText.FontType fontType = PromptText.FontType.Blue;
            if (changed < 0)
            {
                fontType = PromptText.FontType.DullRed;
            }
            else
            {
                showName += "+";
            }
            showName += changed.ToString();

            PromptText prompt = Singleton<PromptTextMgr>.Instance.Pop();
            prompt.Init(armyId, showName, fontType);
        }

        /// <summary>
        /// Ignores armies whose 3D view is retreating. Otherwise it queues the status id and seeds
        /// the army's last play time at -StatusPlayInterval, so the first entry is due on the next
        /// tick. For example, at Time.time 5.0, 5.0 - (-1.3) = 6.3, which exceeds 1.3.
        /// </summary>
        private void OnAddEffectStatus(int id, int statusId)
        {
            if (Singleton<ArmyView3DMgr>.Instance.GetArmyView3D(id).RetreatFlag)
            {
                return;
            }

            if (!_dicStatusPlayList.ContainsKey(id))
            {
                _dicStatusPlayList[id] = new List<int>();
            }

            if (!_dicStatusLastPlayTime.ContainsKey(id))
            {
                _dicStatusLastPlayTime[id] = -BattleUiPanel.StatusPlayInterval;
            }

			_dicStatusPlayList[id].Add(statusId);

			cfg.SkillBuffCfg skillBuffCfg = cfg.CfgGenericity<cfg.SkillBuffCfg>.Get(statusId);
			float curTime = UnityEngine.Time.time;
			// A buff timestamp moves only when more than BuffSoundDuration has passed since the
			// last accepted one. With the last at 1.0, a buff at 1.1 leaves it unchanged and one
			// at 1.25 sets it to 1.25. Other buff types leave both timestamps alone.
			switch (skillBuffCfg.buffType)
			{
				case cfg.BuffType.BUFF:
					if (curTime - _lastPosBuffTime > BuffSoundDuration)
					{
						_lastPosBuffTime = curTime;
					}
					break;
				case cfg.BuffType.UNBUFF:
					if (curTime - _lastNegBuffTime > BuffSoundDuration)
					{
						_lastNegBuffTime = curTime;
					}
					break;
			}
        }

        /// <summary>
        /// Passes the army's HP percent to its banner and skill grid, if present. Unless all HP
        /// bars are off, it then sets the two side sliders from GetArmysHpPercent for each side.
        /// </summary>
        private void OnArmyHpChanged(long id, int hpChange, int realHpChange)
        {
            var army = Singleton<Battle.Battle>.Instance.GetArmy(id);

            float hpPercent = army.GetHpPercent();

            if (_dicBanner.ContainsKey(id))
            {
                _dicBanner[id].ChangeHp(hpPercent);
            }

            if (_dicBattleSkillGrid.ContainsKey(id))
            {
                var sg = _dicBattleSkillGrid[id];
                sg.HpChange(hpPercent);
            }

            if (!Singleton<Settings>.Instance.DisableAllHp)
            {
                SetSlider(_meBlood, Singleton<Battle.Battle>.Instance.GetArmysHpPercent(true));
                SetSlider(_enemyBlood, Singleton<Battle.Battle>.Instance.GetArmysHpPercent(false));
            }
        }

        /// <summary>
        /// Order matters here. The grid is marked dead and OnArmyDieEnd is raised while the grid is
        /// still in _dicBattleSkillGrid, and it is removed only after the handlers run. The banner
        /// is uninitialised and dropped from both the map and the sort list, so later HP, arrow and
        /// camera events skip it.
        /// </summary>
        private void OnArmyRetreat(int id)
        {
            _dicStatusLastPlayTime.Remove(id);
            _dicStatusPlayList.Remove(id);

            if (_dicBanner.ContainsKey(id))
            {
                var gBanner = _dicBanner[id];
                _listBannerSequence.Remove(gBanner);
                gBanner.UnInit();
                _dicBanner.Remove(id);
            }

            if (_dicBattleSkillGrid.ContainsKey(id))
            {
                var gBattleSkillGrid = _dicBattleSkillGrid[id];
                gBattleSkillGrid.Dead();
            }

            if (BattleEvent.OnArmyDieEnd != null)
            {
                BattleEvent.OnArmyDieEnd(id);
            }

            _dicBattleSkillGrid.Remove(id);
        }

        /// <summary>
        /// Re-positions every banner after the camera moves.
        /// </summary>
        private void OnBattleFieldCameraPositionChanged()
        {
            foreach (var item in _dicBanner)
            {
                item.Value.JustPosition();
            }
        }

        /// <summary>
        /// Shows one property-change prompt per effect of the buff; unknown army ids are ignored.
        /// </summary>
        private void OnPerformSkillPropertyResult(long armyId, int buffId)
        {
            var army = Singleton<Battle.Battle>.Instance.GetArmy(armyId);
            if (army != null)
            {
                var list = army.GetBuffEffects(buffId);
                foreach (var item in list)
                {
                    ShowPropertyChange(armyId, item);
                }
            }
        }

	    /// <summary>
	    /// Pops one red prompt per hit, 0.15 seconds apart, so a three-hit list shows its last
	    /// number about 0.3 seconds after the first.
	    /// </summary>
	    IEnumerator CoroutineMoreThanOnceDamage(long Id, List<int> hpChangeList)
	    {
		    foreach (var hpChange in hpChangeList)
		    {
				PromptText prompt = Singleton<PromptTextMgr>.Instance.Pop();  // 掉血/加血提示
				prompt.Init(Id, hpChange.ToString(), PromptText.FontType.Red);
			    yield return new WaitForSeconds(0.15f);
		    }
	    }

		/// <summary>
		/// Does nothing while prompts are off. A non-empty hit list is shown hit by hit through the
		/// coroutine, and nothing else is shown. Otherwise skills and plain hits show green for a
		/// positive change and red for zero or negative. A crit target uses the special prompt, and
		/// any other damage type logs an error and falls back to red.
		/// </summary>
		private void OnPerformSkillResult(long id, PerformSkillBaseResult.DamageType act, int hpChanged, List<int> hpChangeList, bool isSkill)
        {
            if (Singleton<Settings>.Instance.DisablePrompt)
            {
                return;
            }

            Army army = Singleton<Battle.Battle>.Instance.GetArmy(id);
		    if (hpChangeList != null && hpChangeList.Count > 0)
		    {
				//多段伤害
			    StartCoroutine(CoroutineMoreThanOnceDamage(army.Id, hpChangeList));
			    return;
		    }
            PromptText.FontType type;
            if (isSkill)
            {
                if (hpChanged > 0)
                {
                    type = PromptText.FontType.Green;
                }
                else
                {
                    type = PromptText.FontType.Red;
                }
            }
            else
            {
                switch (act)
                {
                    case PerformSkillBaseResult.DamageType.DamageTypeHit:
                        if (hpChanged > 0)
                        {
                            type = PromptText.FontType.Green;
                        }
                        else
                        {
                            type = PromptText.FontType.Red;
                        }
                        break;
                    case PerformSkillBaseResult.DamageType.DamageTypeBaoJiTarget:
                        PromptTextSpecial prompt = Singleton<PromptTextSpecialMgr>.Instance.Pop();
                        prompt.Init(id, hpChanged.ToString(), PromptText.FontType.Red);
                        return;
                    default:
                        type = PromptText.FontType.Red;
                        Debug.LogError("BattlePanel.PerformResult type error. armyId: " + id + ",  armyCfgId:" + army.Cfg.CfgId + ",  name:" + army.Name);
                        break;
                }
            }

            PromptText p = Singleton<PromptTextMgr>.Instance.Pop();  // 掉血/加血提示
            p.Init(id, hpChanged.ToString(), type);
        }

        /// <summary>
        /// Hides this panel, then runs BattleFinished through Utils.StartConroutine rather than
        /// this component's StartCoroutine.
        /// </summary>
        private void OnReceiveBattleResult()
        {
            GameDebug.Log("--------------OnReceiveBattleResult--------------");
            Hide();
            Utils.StartConroutine(BattleFinished());
        }

        /// <summary>
        /// Clears the flag and unhooks itself, then shows the opening the scenario was holding
        /// back.
        /// </summary>
        private void OnScenarioEndBeforeBattle()
        {
            _playingScenario = false;
            ScenarioEvent.OnScenarioEnd -= OnScenarioEndBeforeBattle;
            ShowKaiZhan();
        }

        /// <summary>
        /// Clearing the flag lets BattleFinished move on to the result panel.
        /// </summary>
        private void OnScenarioEndAfterBattle()
        {
            _playingScenario = false;
            ScenarioEvent.OnScenarioEnd -= OnScenarioEndAfterBattle;
        }

        /// <summary>
        /// Ends the opening: it lifts the pause, shows the main UI, raises OnStartTiming and
        /// unhooks itself, and the opening panel is destroyed at the end of the frame. Chapter and
        /// difficult-chapter battles dispatch BattleStart twice, keyed first by the stage id and
        /// then by -1, before the guide check.
        /// </summary>
        private void OnKaiZhanAniOver()
        {
            Utils.BigPause(false);

            SetShowBattleMainUi(true);
			if(BattleEvent.OnStartTiming!=null)
            {
                BattleEvent.OnStartTiming();
            }
            BattleEvent.OnKaiZhanAniOver -= OnKaiZhanAniOver;
            StartCoroutine(DestroyKaiZhanPanel());

            BattleContext context = Singleton<BattleMgr>.Instance.Context;
            if (context.Type == BattleContext.BattleType.Chapter || context.Type == BattleContext.BattleType.DifficultChapter)
            {
                int stageId = ((ChapterBattleContext)context.UserData).StageId;
                Singleton<EventCenter>.Instance.DispatchEvent(EventCenter.GetEventCode(eCodeType.BattleStart, stageId.ToString()), stageId.ToString());
                int generalstarID = -1;
                Singleton<EventCenter>.Instance.DispatchEvent(EventCenter.GetEventCode(eCodeType.BattleStart, generalstarID.ToString()), generalstarID.ToString());
            }

            HandleFirstYuanJunJuQing();
        }

        /// <summary>
        /// Loader callback for each queued resource. Only paths in _setModelPath are handled, so
        /// effect resources do nothing here. The task context, the boolean IsOptimizer flag,
        /// decides whether the object goes to SkinnedMeshOptimizer or to ArmyView3DMgr.
        /// </summary>
        public void OnLoaded(string resource, object obj, object context)
        {
            if (_setModelPath.Contains(resource))
            {
                var optimized = (bool)context;
                if (optimized)
                {
                    Singleton<SkinnedMeshOptimizer>.Instance.AddModelRes(resource, obj, context);
                }
                else
                {
                    Singleton<ArmyView3DMgr>.Instance.AddModelRes(resource, obj, context);
                }
            }
        }

        /// <summary>
        /// Skips null or empty paths, "0", and any path BattleResourceMgr already holds. A new path
        /// is registered there first, so a resource shared by several armies is queued once. Tasks
        /// are cached and carry isOptimizer as the context read by OnLoaded.
        /// </summary>
        private void AddResource2GroupLoad(string resource, bool isOptimizer = false)
        {
            if (string.IsNullOrEmpty(resource) || (resource == "0") || Singleton<BattleResourceMgr>.Instance.Exist(resource))
            {
                return;
            }
            Singleton<BattleResourceMgr>.Instance.AddResource(resource);

            var task = new LoadTask
            {
                resource = resource,
                cache = true,
                percent = 10f,
                onLoaded = OnLoaded,
                context = isOptimizer
            };

            Singleton<LoadMgr>.Instance.AddGroupLoad(task);
        }

        /// <summary>
        /// Waits until the end of the current frame before destroying the opening panel.
        /// </summary>
        private IEnumerator DestroyKaiZhanPanel()
        {
            yield return new WaitForEndOfFrame();
            ViewManager.GetInstance().Destroy<KaiZhanPanel>();
        }

        /// <summary>
        /// When the guide is open, a chapter battle on stage 1001 calls the guide delegate at index
        /// 6 with 1400. It first checks that the list is non-null, has at least seven entries and
        /// that entry is set.
        /// </summary>
        private void HandleFirstYuanJunJuQing()
        {
            if (!Main.Ins.IsOpenGuide)
            {
                return;
            }
            BattleContext context = Singleton<BattleMgr>.Instance.Context;
            if (context.Type == BattleContext.BattleType.Chapter)
            {
                var chapCtx = (ChapterBattleContext)context.UserData;
                if (chapCtx.StageId == 1001 && Singleton<GuideEvent>.Instance.IntDelegateList != null && Singleton<GuideEvent>.Instance.IntDelegateList.Count >= 7 &&  Singleton<GuideEvent>.Instance.IntDelegateList[6] != null)
                {
                    Singleton<GuideEvent>.Instance.IntDelegateList[6](1400);                
                }
            }
        }

        /// <summary>
        /// Final loading step. It removes the loading panel, raises OnBattleFieldLoaded, resets the
        /// buff timestamps, switches to battle music and starts the camera with Init followed by
        /// Cruise.
        /// </summary>
        public void EnterBattleScene()
        {
            ViewManager.GetInstance().Destroy<LoadingPanel>();
            if (BattleEvent.OnBattleFieldLoaded != null)
            {
                BattleEvent.OnBattleFieldLoaded();
            }

            _lastNegBuffTime = 0;
            _lastPosBuffTime = 0;

            Singleton<AudioMgr>.Instance.ReleaseSounds();
            Singleton<AudioMgr>.Instance.StopMainMusic();
            Singleton<AudioMgr>.Instance.PlayBattleMusic();

			Singleton<BattleFieldCamera>.Instance.Init();
			Singleton<BattleFieldCamera>.Instance.Cruise();
        }

        private void SetShowBattleMainUi(bool show)
        {
            _battleMainUi.SetActive(show);
        }

        /// <summary>
        /// Sequences the start. It waits for BattleStart and shows the main UI, then starts the
        /// battle a frame later. A frame after that it enables the Update tick and sets the camera
        /// to AutoMove.
        /// </summary>
        private IEnumerator ShowMainUi()
        {
            yield return StartCoroutine(BattleStart());
			SetShowBattleMainUi(true);
            yield return true;
            Singleton<BattleMgr>.Instance.StartBattle();
            yield return true;
            _startCountDown = true;
            _lastTickTime = Time.time;
			Singleton<BattleFieldCamera>.Instance.AutoMove();
            yield return true;
        }

        /// <summary>
        /// Sorts banners nearest-first with BannerDepthCompare and gives each a depth by position;
        /// for example, three banners get 2000, 1990 and 1980. With zero or one banner nothing
        /// changes.
        /// </summary>
        private void SortBanners()
        {
            if (_listBannerSequence.Count > 1)
            {
                _listBannerSequence.Sort(new BannerDepthCompare());
                for (int i = 0; i < _listBannerSequence.Count; ++i)
                {
                    var gBanner = _listBannerSequence[i];
                    gBanner.SortShowDepth((DepthBase - i) * DepthInterval);
                }
            }
        }

        /// <summary>
        /// Called each tick to refresh every mapped grid.
        /// </summary>
        private void UpdateBattleSkillGrid()
        {
            foreach (var item in _dicBattleSkillGrid)
            {
                var gBattleSkillGrid = item.Value;
                gBattleSkillGrid.UpdateUi();
            }
        }

        /// <summary>
        /// Runs once every TickDuration after start. It sorts banners and refreshes grids, then
        /// removes the front queued status of each army when more than StatusPlayInterval has
        /// passed since that army's last removal. For example, after a removal at 5.0, the next
        /// happens on the first tick after 6.3.
        /// </summary>
        void Update()
        {
            if (_startCountDown)
            {
                float curTime = Time.time;
                float timeFromLastTick = curTime - _lastTickTime;
                if (timeFromLastTick >= TickDuration)
                {
                    SortBanners();
                    UpdateBattleSkillGrid();
                    _lastTickTime = curTime;

                    foreach (var kvp in _dicStatusPlayList)
                    {
                        int armyId = kvp.Key;
                        var ids = kvp.Value;
                        if (ids.Count == 0)
                        {
                            continue;
                        }

                        if (curTime - _dicStatusLastPlayTime[armyId] > StatusPlayInterval)
                        {
                            _dicStatusLastPlayTime[armyId] = curTime;
                            _dicStatusPlayList[armyId].RemoveAt(0);
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Orders banners by the distance from the army position, flattened onto the y = 0 plane, to
    /// the point on the z axis at the camera's default z, smallest first.
    /// </summary>
    public class BannerDepthCompare : IComparer<GBattleBanner>
    {
        public int Compare(GBattleBanner left, GBattleBanner right)
        {
			// The projection drops height, so two armies over the same ground spot compare equal
			// whatever their y.
			float leftDistance = Vector3.Distance(Math3d.ProjectPointOnPlane(Vector3.up, Vector3.zero, left.Army.Position), BattleFieldCamera.DefaultCameraPosition.z * Vector3.forward);
			float rightDistance = Vector3.Distance(Math3d.ProjectPointOnPlane(Vector3.up, Vector3.zero, right.Army.Position), BattleFieldCamera.DefaultCameraPosition.z * Vector3.forward);
			return leftDistance.CompareTo(rightDistance);
        }
    }
}
