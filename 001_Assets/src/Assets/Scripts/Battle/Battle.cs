/*
 * Runs one battle as a singleton. DoBattleStart turns an SBtStart message into Army objects for
 * both sides, their soldiers and their backups, indexes them all by id, positions them and sends a
 * FightStart script while paused. Start then unpauses, creates the battle result and starts a 0.1
 * s repeating timer. Each timer call advances a pause-aware combat clock, runs registered tickers,
 * ticks every fighting unit, sends backups in and flushes queued scripts to BattleMgr. Dying units
 * leave the Attackers or Defenders lists, and once a side is empty or time runs out, Close fills
 * the CBtResult by battle context, sends FightEnd and destroys everything, while static helpers
 * pick skill targets by camp, shape, unit kind, order and count.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.NetMsg.Share;
using Assets.Scripts.Role;
using Assets.Scripts.Scenario;
using Assets.Scripts.Setting;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Hero = Assets.Scripts.NetMsg.Battle.Msg.Hero;
using Assets.Scripts.Statistics;
using Assets.Scripts.Friend;
using Assets.Scripts.JJC;
using Assets.Scripts.Chapter;
using Assets.Scripts.Factory;


namespace Assets.Scripts.Battle
{
    /// <summary>
    /// Holds all state of the current battle; Clear resets it between battles, while _mDicArmy is
    /// only emptied when the next DoBattleStart runs.
    /// </summary>
    public class Battle : Singleton<Battle>
    {
        /// <summary>
        /// Selects how a battle was started; only Normal makes Close fill the context-specific
        /// result fields, and IsDemoBattle tests for SevVsSev.
        /// </summary>
        public enum BattleType:int
        {
            Normal,
            TestDemo,//Demo战斗(1V1)
            SevVsSev,//Demo战斗(7V7)
            TestDemo2,//Demo可手动战斗(1V1)
            /// <summary>
            /// Plot shares Normal's underlying value, so every check against Normal also matches
            /// Plot.
            /// </summary>
            Plot = Normal,//剧情/正常战斗: 发送战斗结果
        }
        /// <summary>
        /// Callback run once per battle tick with the current combat duration in seconds.
        /// </summary>
        public delegate void Ticker(float time);

        /// <summary>
        /// Limit on side list entries used when summoning backups; soldiers count toward it because
        /// they sit in the same lists as their main army.
        /// </summary>
        private const int ArmyMax = 7;
        /// <summary>
        /// Backup main armies still waiting; their soldiers are linked to them but never stored
        /// here, and PutBackup removes an army once it is sent in.
        /// </summary>
        protected List<Army> AttackerBackups = new List<Army>();
        /// <summary>
        /// Backup trigger text from SBtStart, left-padded with '0' to the backup count: HasDead
        /// mode parses it as one whole number, Time mode reads each character as one backup's delay
        /// in seconds.
        /// </summary>
        protected string AttackerBackupArg;
        protected BackupsAppearMode AttackerBackupMode;
        /// <summary>
        /// Attacking units currently fighting, main armies and soldiers alike; OnArmyDie removes
        /// entries and OnCreateBackupArmyEnd adds arriving backups.
        /// </summary>
        protected List<Army> Attackers = new List<Army>();
        protected List<Army> DefenderBackups = new List<Army>();
        protected string DefenderBackupArg;
        protected BackupsAppearMode DefenderBackupMode;
        protected List<Army> Defenders = new List<Army>();
        /// <summary>
        /// Ids of the DelayCall timers that send attacker backups in Time mode, kept so ClearTimer
        /// can cancel them.
        /// </summary>
        private readonly List<int> _attackerBackupTimerIds = new List<int>();
        /// <summary>
        /// Role id of the attacking player, compared with the local role id to set SelfIsAttacker.
        /// </summary>
        protected long AttackerRoleId;
        private bool _autoRunSkill;
        /// <summary>
        /// Result message created in Start and filled by AddRunSkillInfo, OnArmyDie and Close; it
        /// is null until the first Start.
        /// </summary>
        private CBtResult _battleResult;
        /// <summary>
        /// Every unit of the battle by id, including soldiers and backups not yet fighting; GetArmy
        /// resolves ids through it.
        /// </summary>
        private readonly Dictionary<long, Army> _mDicArmy = new Dictionary<long, Army>();
        /// <summary>
        /// Frame number of the last processed tick, so the tick logic runs at most once per frame.
        /// </summary>
        private int _lastTickFrame = -1;

        /// <summary>
        /// Combat seconds since the start minus paused time; static so DurationTimeOfCombat can be
        /// read without an instance.
        /// </summary>
        private static float _mDurationTimeOfCombat;
        /// <summary>
        /// Set to Time.time in DoBattleStart and grown by every finished pause, so Time.time minus
        /// this value is the unpaused combat time.
        /// </summary>
        private float _pausedTotaltime;
        /// <summary>
        /// Time.time at which the current pause began, or -1 when not paused.
        /// </summary>
        private float _lastPauseStartTime = -1f;
        private readonly List<int> _defenderBackupTimerIds = new List<int>();
        /// <summary>
        /// Queue of script id and message pairs sent to BattleMgr by NotifyScripts, which only
        /// flushes while IsStarted is true.
        /// </summary>
        protected List<KeyValuePair<int, Marshal>> Scripts = new List<KeyValuePair<int, Marshal>>();
        /// <summary>
        /// Active tickers; AddTicker and RemoveTicker only queue into the two lists below, which
        /// ProcessTicker applies after running the set, so callbacks can change registrations
        /// without altering the set during enumeration.
        /// </summary>
        private readonly HashSet<Ticker> _tickers = new HashSet<Ticker>();
        private readonly List<Ticker> _tickersToAdd = new List<Ticker>();
        private readonly List<Ticker> _tickersToRemove = new List<Ticker>();
        /// <summary>
        /// Id of the repeating tick timer, or -1 when none runs; Start logs an error instead of
        /// creating a second one.
        /// </summary>
        private int _tickTimerId = -1;
        /// <summary>
        /// Server-provided random values replayed in order by RandProb, with RandIndex as the read
        /// position.
        /// </summary>
        protected List<int> Rands;
        protected int RandIndex;
        public int SceneId;

        /// <summary>
        /// Camp filter per SkillTargetType, filled by InitFilterFuncs when Init runs.
        /// </summary>
        private static Dictionary<SkillTargetType, FilterFunc> _selectTargetFuncs = new Dictionary<SkillTargetType, FilterFunc>();

        public int MonsterId;
        public BattleType MBattleType;
        /// <summary>
        /// True from Start until Close; gates NotifyScripts and the result handling in Close.
        /// </summary>
        public bool IsStarted { get; private set; }
        /// <summary>
        /// Combat clock value at the moment Start created the tick timer.
        /// </summary>
        public float StartTime { get; private set; }

        public bool SelfIsAttacker { get; private set; }

        /// <summary>
        /// Records a skill use in the current result; only valid after Start has created
        /// _battleResult.
        /// </summary>
        public void AddRunSkillInfo(RunSkillInfo runInfo)
        {
            _battleResult.RunSkillInfos.Add(runInfo);
        }

        /// <summary>
        /// Queues a script for the next NotifyScripts flush; BattleMgr receives queued scripts in
        /// the order they were added.
        /// </summary>
        public void AddScript(int id, Marshal data)
        {
            Scripts.Add(new KeyValuePair<int, Marshal>(id, data));
        }

        /// <summary>
        /// The ticker first runs on the tick after the one that is running, once ProcessTicker has
        /// moved it into the set.
        /// </summary>
        public void AddTicker(Ticker ticker)
        {
            _tickersToAdd.Add(ticker);
        }

        /// <summary>
        /// The ticker is skipped from the next ProcessTicker pass on and then removed from the set.
        /// </summary>
        public void RemoveTicker(Ticker ticker)
        {
            _tickersToRemove.Add(ticker);
        }

        /// <summary>
        /// Backup trigger for HasDead mode: when a side's fighting list has shrunk to the parsed
        /// argument or below, every waiting backup of that side is sent. With argument "3",
        /// Attackers dropping from 4 entries to 3 triggers SummonAttackerBackup; it runs on every
        /// tick and every death, and does nothing once the backup list is empty.
        /// </summary>
        private void CheckAndPutBackup()
        {
            if (AttackerBackupMode == BackupsAppearMode.HasDead && Attackers.Count <= int.Parse(AttackerBackupArg))
            {
                SummonAttackerBackup();
            }

            if (DefenderBackupMode == BackupsAppearMode.HasDead &&
                Defenders.Count <= int.Parse(DefenderBackupArg))
            {
                SummonDefenderBackup();
            }
        }

        protected bool CheckEnd()
        {
            return IsEnd();
        }

        /// <summary>
        /// Destroys every unit in the four lists and resets per-battle data, timers and tickers;
        /// _mDicArmy keeps its entries until the next DoBattleStart, so GetArmy can still return
        /// destroyed units in between.
        /// </summary>
        private void Clear()
        {
            GameDebug.Log("Battle  clear data.");
            foreach (var army in Attackers)
            {
                army.Destroy();
            }
            Attackers.Clear();
            foreach (var army in Defenders)
            {
                army.Destroy();
            }
            Defenders.Clear();
            foreach (var army in AttackerBackups)
            {
                army.Destroy();
            }
            AttackerBackups.Clear();
            foreach (var army in DefenderBackups)
            {
                army.Destroy();
            }
            DefenderBackups.Clear();
            Scripts.Clear();
            _autoRunSkill = false;
            Rands = null;
            RandIndex = 0;
            // Cancels the tick timer so no further OnTickTimer call runs against the emptied
            // lists.
            ClearTimer();
            _tickers.Clear();
            _tickersToAdd.Clear();
            _tickersToRemove.Clear();
            SceneId = 0;
            _mDurationTimeOfCombat = 0f;
        }

        /// <summary>
        /// Cancels the tick timer and every pending backup delay; a tick timer id of 0 or below is
        /// treated as no timer.
        /// </summary>
        private void ClearTimer()
        {
            if (_tickTimerId > 0)
            {
                GameDebug.Log("Battle clear data. set tickTimerId = -1");
                TimeUtil.CancelCall(_tickTimerId);
                _tickTimerId = -1;
            }
            foreach (var id in _attackerBackupTimerIds)
            {
                TimeUtil.CancelCall(id);
            }
            _attackerBackupTimerIds.Clear();
            foreach (var id in _defenderBackupTimerIds)
            {
                TimeUtil.CancelCall(id);
            }
            _defenderBackupTimerIds.Clear();
        }

        /// <summary>
        /// Returns every fighting unit to STANDBY so the models are in a neutral state for the next
        /// battle.
        /// </summary>
        private void ResetAllArmysToIdle()
        {
            List<Army> allArmies = GetAllArmiesAtBattle();
            foreach (var army in allArmies)
            {
                army.SwitchStatus((int)MonsterStatus.STANDBY, null);
            }
        }
        /// <summary>
        /// Ends the battle. Order matters: the result and FightEnd are built while IsStarted is
        /// still true, because NotifyScripts only flushes when started; IsStarted is cleared
        /// afterwards, and Clear runs last so HP ratios are read before the units are destroyed.
        /// </summary>
        public void Close()
        {
            Singleton<ArmyView3DMgr>.Instance.Pause(true);
            //没有在战斗中，更新army模型状态，为了下次进入战斗做好准备
            ResetAllArmysToIdle();
            DumpInfo();
            if (IsStarted)
            {
                //停止(发送战斗结束消息
                FightEnd info = new FightEnd();
                // Attackers win only by emptying Defenders; when time runs out with both sides
                // still present, AttackerWin is false.
                info.AttackerWin = Defenders.Count == 0;

                _battleResult.AttackerWin = info.AttackerWin;  
                // Side HP ratios come from the survivors only, since OnArmyDie removed the dead
                // from the lists.
                _battleResult.AttackerBlood = GetArmysHpPercent(true);
                _battleResult.DefenderBlood = GetArmysHpPercent(false);

                // Only Normal, and Plot which equals it, fills the context-specific fields; the
                // demo types leave them unset.
                if (MBattleType == BattleType.Normal)
                {
                    var battleContext = Singleton<BattleMgr>.Instance.Context;
                    // UserData must hold the type each case casts it to; a different type throws
                    // InvalidCastException.
                    switch (battleContext.Type)
                    {
                        case BattleContext.BattleType.Chapter://章节
                            var chapterContext = (ChapterBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.NormalChanpter;
                            _battleResult.StageId = chapterContext.StageId;
                            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().StageStatisticsEnd(false,
                                _battleResult.StageId, _battleResult.AttackerWin);
                            break;
                        case BattleContext.BattleType.JJC://竞技场
                            // Opponent refresh follows the win flag of this battle.
                            Singleton<JjcMgr>.Instance.RefreshOpps = _battleResult.AttackerWin;
                            var jjcContext = (JJCBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.Jjc;
                            _battleResult.JjcBattleType = jjcContext.JjcBattleType;
                            _battleResult.OpponentId = jjcContext.PlayerId;
                            if (_battleResult.AttackerWin == true)
                            {
                                Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().JjcBattleWinStatistics();
                            }
                            break;
                        case BattleContext.BattleType.Friend://好友
                            var dungeonContext = (FirendBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.Friend;
                            _battleResult.OpponentId = dungeonContext.PlayerId;
                            break;
                        case BattleContext.BattleType.DifficultChapter://难度章节
                            var difficultContext = (ChapterBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.DifficultChanpter;
                            _battleResult.StageId = difficultContext.StageId;
                            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().StageStatisticsEnd(true,
                                _battleResult.StageId, _battleResult.AttackerWin);
                            break;
                        case BattleContext.BattleType.ZhanYi://战役
                            var zhanyiContext = (ChapterBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.ZhanYi;
                            _battleResult.StageId = zhanyiContext.StageId;
                            // ZhanYi sends the saved stage back with each hero's HP replaced by
                            // SetZhanYiResultData.
                            _battleResult.msgDungeonResult = new CDungeonResult();
                            _battleResult.msgDungeonResult.StageInfo = zhanyiContext.BattleStageSave;
                            SetZhanYiResultData(_battleResult.msgDungeonResult.StageInfo);
                            break;
                        // Chat battles are reported with the Friend battle type and the chat
                        // partner's id.
                        case BattleContext.BattleType.Chat://聊天
                            var chatContext = (FirendBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.Friend;
                            _battleResult.OpponentId = chatContext.PlayerId;
                            break;
                        case BattleContext.BattleType.RobFactory://掠夺小二
                            var robFactoryContext = (RobFactoryBattleContext)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.RobFactory;
                            _battleResult.RobFactoryType = robFactoryContext.RobFactoryType;
                            _battleResult.RobeeId = robFactoryContext.RobeeId;
                            break;
                        case BattleContext.BattleType.ClansBattle:
                        {
                            // ClansBattle carries the enemy id itself as a boxed long in UserData.
                            long enemyId = (long)battleContext.UserData;
                            _battleResult.BattleType = EnumBattleType.ClansBattle;
                            _battleResult.CBResult = new CCBBattleResult();
                            _battleResult.CBResult.IDTarget = (long)battleContext.UserData;
                                break;
                        }
                        // Unknown context types only log; the type-specific result fields then
                        // keep their defaults.
                        default:
                            Debug.LogError("--->Battle.Close.battleContext.Type Error! type: " + battleContext.Type);
                            break;
                    }
                }

                // FightEnd is queued after the result is filled, and NotifyScripts sends it
                // together with anything still pending.
                AddScript((int)BattleScriptId.FightEnd, info);

                NotifyScripts();
                IsStarted = false;
            }
            Clear();
        }

        /// <summary>
        /// Writes the end-of-battle HP ratio into each saved hero, matched by config id against
        /// GetArmyHPPercent, so a hero at 450 of 900 HP is stored as 0.5. Heroes with no fighting
        /// main army left, such as those removed on death, get 0.01 instead.
        /// </summary>
        private void SetZhanYiResultData(MsgTBattleStageSave msgTBattleStageSave)
        {
            Dictionary<int, float> armyHps = GetArmyHPPercent();

            foreach (var item in msgTBattleStageSave.heros)
            {
                if (armyHps.ContainsKey(item.Key))
                {
                    item.Value.Blood = armyHps[item.Key]; //更新HP
                }
                else
                {
                    item.Value.Blood = 0.01f;
                }
            }
        }

        /// <summary>
        /// Builds the battle from a start message, returning early if BattleMgr already reports a
        /// started battle or the clan start result failed. Main armies go into Attackers or
        /// Defenders with their soldiers after them, backups only into the backup lists, and all of
        /// them enter _mDicArmy. Positions and Init are then applied to every unit, and
        /// NotifyBattleStart pauses and sends FightStart; the tick timer only begins in Start.
        /// </summary>
        private void DoBattleStart(SBtStart info, bool auto)
        {
            if (Singleton<BattleMgr>.Instance.IsBattleStarted())
            {
                return;
            }

            if (info.CBBtStartResult != null)
            {
                if (!info.CBBtStartResult.bSuccess)
                {
                    AlertBox.Show("对手已死亡或进入防守状态");
                    return;
                }
            }
            // Emptied here rather than in Clear, so ids from the previous battle stay resolvable
            // until a new one begins.
            _mDicArmy.Clear();

            // Marked at once, so another start message arriving during setup is rejected by the
            // check above.
            Singleton<BattleMgr>.Instance.SetBattleStarted(true);
            _lastPauseStartTime = -1f;
            // Seeds the pause bookkeeping with the start time, so DurationTimeOfCombat counts from
            // here.
            _pausedTotaltime = Time.time;

            _autoRunSkill = auto;

            AttackerRoleId = info.AttackerId;
            SelfIsAttacker = AttackerRoleId == Singleton<RoleMgr>.Instance.RoleId;

            SceneId = info.SceneId;
            MonsterId = info.MonsterId;
            AttackerBackupMode = (BackupsAppearMode) info.AttackerBackupMode;
            DefenderBackupMode = (BackupsAppearMode) info.DefenderBackupMode;
            // Pads to the backup count with leading zeros so Start can read one character per
            // backup: "35" with 3 backups becomes "035", giving delays of 0, 3 and 5 seconds; in
            // HasDead mode leading zeros leave the parsed number unchanged.
            AttackerBackupArg =
                info.AttackerBackupArg.PadLeft(info.AttackerBackups != null && info.AttackerBackups.Count > 0
                                                   ? info.AttackerBackups.Count
                                                   : 0, '0');
            DefenderBackupArg =
                info.DefenderBackupArg.PadLeft(info.DefenderBackups != null && info.DefenderBackups.Count > 0
                                                   ? info.DefenderBackups.Count
                                                   : 0, '0');
            // RandProb reads this list cyclically, starting again from index 0.
            Rands = info.Rands;
            RandIndex = 0;

            // Soldier ids are handed out downward from int.MaxValue - 1 across all four loops, so
            // no two soldiers in one battle share an id.
            int tmpId = int.MaxValue - 1;
            //生成士兵
            foreach (var info2 in info.Attackers)
            {
                var army = Army.CreateArmy(info2, true);
                army.IsBattle = true;
                army.SoliderId = 0;
                Attackers.Add(army);
                _mDicArmy[army.Id] = army;

                CreateSubArmysInfo(army, info2, ref tmpId);
            }

            foreach (var info2 in info.Defenders)
            {
                var army = Army.CreateArmy(info2, false);
                army.IsBattle = true;
                army.SoliderId = 0;
                Defenders.Add(army);
                _mDicArmy[army.Id] = army;

                CreateSubArmysInfo(army, info2, ref tmpId);
            }

            //生成替补军队
            if (info.AttackerBackups != null)
            {
                foreach (var info2 in info.AttackerBackups)
                {
                    var army = Army.CreateArmy(info2, true, true);
                    army.IsBattle = false;
                    army.SoliderId = 0;
                    AttackerBackups.Add(army);
                    _mDicArmy[army.Id] = army;
                    CreateBackupSubArmysInfo(army, info2, ref tmpId);
                }
            }

            if (info.DefenderBackups != null)
            {
                foreach (var info2 in info.DefenderBackups)
                {
                    var army = Army.CreateArmy(info2, false, true);
                    army.IsBattle = false;
                    army.SoliderId = 0;
                    DefenderBackups.Add(army);
                    _mDicArmy[army.Id] = army;
                    CreateBackupSubArmysInfo(army, info2, ref tmpId);
                }
            }

            //依次刷新位置
            foreach (var armyId in _mDicArmy)
            {
                Army temp = armyId.Value;
                Singleton<Battle>.Instance.UpdateArmyBirthPos(temp);
                temp.Init();
                if (Singleton<BattleMgr>.Instance.Context.Type == BattleContext.BattleType.ZhanYi)
                {
                    // Scales HP by HeroMgr.GetHeroInWarBloodProgress and truncates to int; a
                    // factor of 0.4 on 1000 HP gives 400.
                    temp.Hp = (int)(temp.Hp*HeroMgr.GetHeroInWarBloodProgress(temp.Cfg.CfgId));
                }
            }

            SetAutoRunSkill(_autoRunSkill);

            NotifyBattleStart();

            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().StageStatisticsStart();
        }

        /// <summary>
        /// Creates MaxNum - 1 soldiers for a fighting main army from its battle preset, each built
        /// from the same info with a fresh id and SoliderId 1, 2 and so on; they go into the
        /// master's side list, its soldier list and _mDicArmy. A preset with MaxNum of 1 or less
        /// adds none.
        /// </summary>
        private void CreateSubArmysInfo(Army army, BattleArmyInfo info2, ref int tmpId)
        {
            var armys = Attackers;
            if (!army.IsAttacker)
            {
                armys = Defenders;
            }
            var armId = army.Cfg.BattlePresetCfgId;
            ArmyUtils.ARMY_DATA armGroup = ArmyUtils.GetArmyData(armId);
            for (int i = 1; i < armGroup.MaxNum; i++)
            {
                //-1,-2,-3生成其他士兵
                info2.Id = tmpId--;
                var army2 = Army.CreateArmy(info2, army.IsAttacker, army.IsBackup);
                army2.IsBattle = army.IsBattle;
                army2.SoliderId = i;
                army2.MasterArmy = army;
                armys.Add(army2);
                army.AddSoldier(army2);

                _mDicArmy[army2.Id] = army2;
            }

        }

        /// <summary>
        /// Same as CreateSubArmysInfo, but the soldiers stay out of the side lists until
        /// OnCreateBackupArmyEnd adds them when the backup arrives.
        /// </summary>
        private void CreateBackupSubArmysInfo(Army army, BattleArmyInfo info2, ref int tmpId)
        {
            var armId = army.Cfg.BattlePresetCfgId;
            ArmyUtils.ARMY_DATA armGroup = ArmyUtils.GetArmyData(armId);
            for (int i = 1; i < armGroup.MaxNum; i++)
            {
                //-1,-2,-3生成其他士兵
                info2.Id = tmpId--;
                var army2 = Army.CreateArmy(info2, army.IsAttacker, army.IsBackup);
                army2.IsBattle = army.IsBattle;
                army2.SoliderId = i;
                army2.MasterArmy = army;
                army.AddSoldier(army2);
                _mDicArmy[army2.Id] = army2;
            }
        }

        /// <summary>
        /// Copies the fields that the FightStart and AddBackup scripts carry from a unit into a
        /// Hero message.
        /// </summary>
        private static void FillHeroFromArmy(Army army, ref Hero hero)
        {
            hero.IsHero = army.IsHero;
            hero.HpMax = (int)army.getValue(ArmyPropertyType.MAX_HP);
            hero.Id = army.Id;
            hero.Speed = army.getValue(ArmyPropertyType.MOVE_SPEED);
            hero.TypeId = army.Cfg.CfgId;
            hero.Name = army.Cfg.Name;
            hero.NormalAtkId = army.NormalSkillId;
            hero.NormalAtkRange = army.Cfg.AttackRadius;
            hero.ActiveSkillId = army.GetActiveSkillId();
            hero.Quality = army.Quality;
            hero.ZhanFa = army.ZhanFa;
        }

        /// <summary>
        /// Sums current and maximum HP over one side's fighting units, soldiers included, and
        /// returns the ratio, so 300 of 1200 gives 0.25. A side whose total maximum is 1 or less,
        /// an empty side included, returns 0.
        /// </summary>
        public float GetArmysHpPercent(bool isAttacker)
        {
            float hp = 0;
            float hpMax = 0;
            List<Army> armys = Attackers;
            if (!isAttacker)
            {
                armys = Defenders;
            }

            foreach (var army in armys)
            {
                if (army.IsBattle)
                {
                    hp += army.Hp;
                    hpMax += army.HpMax;
                }
            }

            if (hpMax > 1)
            {
                return hp/hpMax;
            }

            return 0;
        }

        /// <summary>
        /// Maps config id to HP ratio for each fighting attacker main army; Dictionary.Add throws
        /// if two of them share a config id.
        /// </summary>
        public Dictionary<int, float> GetArmyHPPercent()
        {
            Dictionary<int, float> armyDic = new Dictionary<int, float>();
            foreach (var army in Attackers)
            {
                if (army.IsBattle && army.SoliderId == 0)
                {
                    armyDic.Add(army.Cfg.CfgId, 1.0f * army.Hp / army.HpMax);
                }
            }
            return armyDic;
        }
      

        /// <summary>
        /// 获取单位的所有友军。注：获取的战场上所有的单位，与spaceManager无关。
        /// </summary>
        /// <param name="army"></param>
        /// <returns></returns>
        public List<Army> GetAllFriend(Army army)
        {
            return (army.IsAttacker) ? Attackers : Defenders;
        }

        /// <summary>
        /// 获取单位的所有敌军。注：获取的战场上所有的单位，与spaceManager无关。
        /// </summary>
        /// <param name="army"></param>
        /// <returns></returns>
        public List<Army> GetAllEnemy(Army army)
        {
            return army.IsAttacker ? Defenders : Attackers;
        }

        /// <summary>
        /// Only RING narrows the list, to units within Arg1 of the army; a radius near zero and
        /// every other shape return the live Defenders or Attackers list itself, not a copy.
        /// </summary>
        public List<Army> GetEnemyListInRange(Army army, SkillRangeContext range)
        {
            List<Army> enemyList = GetAllEnemy(army);

            switch (range.RangeType)
            {
                case SkillRangeType.RING:
                {
                    if (System.Math.Abs(range.Arg1) < 0.0001f)
                    {
                        return enemyList;
                    }
                    return ArmyListInRangeCircle(army, range.Arg1, enemyList);
                }
                case SkillRangeType.CIRCLE:
                    break;
                case SkillRangeType.RECT:
                    break;
                case SkillRangeType.SECTOR:
                    break;
                case SkillRangeType.ANNULAR:
                    break;
            }
            return enemyList;
        }

        /// <summary>
        /// Same rules as GetEnemyListInRange, applied to the army's own side, which includes the
        /// army itself.
        /// </summary>
        public List<Army> GetFriendListInRange(Army army, SkillRangeContext range)
        {
            List<Army> friendList = GetAllFriend(army);

            switch (range.RangeType)
            {
                case SkillRangeType.RING:
                {
                    if (System.Math.Abs(range.Arg1) < 0.0001f)
                    {
                        return friendList;
                    }
                    return ArmyListInRangeCircle(army, range.Arg1, friendList);
                }
                case SkillRangeType.CIRCLE:
                    break;
                case SkillRangeType.RECT:
                    break;
                case SkillRangeType.SECTOR:
                    break;
                case SkillRangeType.ANNULAR:
                    break;
            }
            return friendList;
        }

        /// <summary>
        /// Builds a new list of the units that Army.InRange reports within range of the army.
        /// </summary>
        static List<Army> ArmyListInRangeCircle(Army army, float range, List<Army> list)
        {
            List<Army> result = new List<Army>();
            foreach (var enemy in list)
            {
                if (army.InRange(enemy, range))
                {
                    result.Add(enemy);
                }
            }
            return result;
        }

        /// <summary>
        /// Compares squared distances, which needs no square root; returns null when the enemy side
        /// is empty and the first of equally near enemies on a tie.
        /// </summary>
        public Army GetNearestEnemy(Army army)
        {
            float minSqrDis = float.MaxValue;
            Vector3 selfPos = army.GetPosition();
            Army target = null;
            List<Army> enemyList = GetAllEnemy(army);
            foreach (Army enemy in enemyList)
            {
                float tempSqrDis = (selfPos - enemy.GetPosition()).sqrMagnitude;
                if (tempSqrDis < minSqrDis)
                {
                    minSqrDis = tempSqrDis;
                    target = enemy;
                }
            }
            return target;
        }

        /// <summary>
        /// Dispatches on shape: SECTOR passes Arg1 and Arg2 as radius and angle, RECT as width and
        /// length, RING uses Arg1 as radius around referArmy, ANNULAR as inner and outer radius;
        /// CIRCLE returns an empty list.
        /// </summary>
        public static BetterList<Army> SelectTargetsInVariousShape(Army selfArmy, Army referArmy, SkillTargetType targetType,
            SkillRangeContext context,
            SkillTargetArmyType armyType, SkillTargetSelect targetSelect, int count)
        {
            BetterList<Army> armys = new BetterList<Army>();
            switch(context.RangeType)
            {
                case SkillRangeType.CIRCLE:
                    break;
                case SkillRangeType.SECTOR:
                    armys = GetArmiesInValideSector(selfArmy, referArmy, targetType, context.Arg1, context.Arg2, armyType,
                        targetSelect, count);
                    break;
                case SkillRangeType.RECT:
                    armys = GetArmiesInValidRectangle(selfArmy, referArmy, targetType, context.Arg1, context.Arg2, armyType, targetSelect, count);
                    break;
                case SkillRangeType.RING:
                {
                    armys = GetArmiesInValideCircle(selfArmy, referArmy, targetType, context.Arg1, 
                        armyType, targetSelect, count);
                    break;
                }
                case SkillRangeType.ANNULAR:
                    armys = GetArmiesInValideRing(selfArmy, referArmy, targetType, context.Arg1, context.Arg2, armyType,
                        targetSelect, count);
                    break;
            }
            return armys;

        }

        /// <summary>
        /// Finds any unit of the battle, fighting or waiting, soldiers included; null when the id
        /// is unknown.
        /// </summary>
        public Army GetArmy(long id)
        {
            Army army = null;
            if (_mDicArmy.TryGetValue(id, out army))
            {
                return army;
            }
            return null;
        }

        /// <summary>
        /// Includes waiting backups and every soldier.
        /// </summary>
        public List<Army> GetAllArmies()
        {
            return _mDicArmy.Select(s => s.Value).ToList();
        }

        /// <summary>
        /// A fresh copy of both side lists, so callers may change it freely.
        /// </summary>
        public List<Army> GetAllArmiesAtBattle()
        {
            List<Army> result = new List<Army>(Attackers);
            result.AddRange(Defenders);
            return result;
        }

        /// <summary>
        /// Main armies currently fighting on either side, drawn from _mDicArmy.
        /// </summary>
        public List<Army> GetAllMainArmiesAtBattle()
        {
            return _mDicArmy.Select(s => s.Value).Where(t => t.SoliderId == 0 && t.IsBattle).ToList();
        }

        /// <summary>
        /// Arrived backups keep IsBackup set after joining Attackers, so this returns only the
        /// original attacking main armies.
        /// </summary>
        public List<Army> GetAttackerMainArmies()
        {
            return Attackers.Where(t => t.SoliderId == 0 && t.IsBackup == false).ToList();
        }

        /// <summary>
        /// 得到所有攻方的士兵
        /// </summary>
        /// <returns></returns>
        public List<Army> GetAttackerArmies()
        {
            // Attacking units, soldiers included, that are not dead.
            return Attackers.Where(t=> !t.IsDead()).ToList();
        }

        public List<Army> GetAttackerBackupsMainArmies()
        {
            return AttackerBackups.Where(t => t.SoliderId == 0).ToList();
        }

        /// <summary>
        /// Fills the static selector tables and subscribes to start, session close and backup
        /// arrival events; every further call subscribes the handlers again.
        /// </summary>
        public void Init()
        {
            MBattleType = BattleType.Normal;
            InitCompareFuncs();
            InitFilterFuncs();
            var battleMgr = Singleton<BattleMgr>.Instance;
            battleMgr.OnSBtStart += OnSBattleStart;
            OnlineEvent.OnCloseSession += OnCloseSession;
            BattleEvent.OnCreateBackupArmyEnd += OnCreateBackupArmyEnd;
        }

        /// <summary>
        /// 战斗中动态创建士兵完毕
        /// </summary>
        /// <param name="armyId"></param>
        private void OnCreateBackupArmyEnd(long armyId)
        {
            // Moves an arrived backup and each of its soldiers into its side's fighting list and
            // starts them, so from here on they count for IsEnd, Tick and the HP sums.
            Army army = GetArmy(armyId);
            if (army != null)
            {
                UpdatePutBackupResult(army);
                army.IsBattle = true;
                army.StartWork();
                foreach (var soliderArmy in army._soldierList)
                {
                    UpdatePutBackupResult(soliderArmy);
                    soliderArmy.IsBattle = true;
                    soliderArmy.StartWork();
                }
            }
            else
            {
                Debug.LogError("Battle.OnCreateBackupArmyEnd logic error  armyId = " + armyId);
            }
        }

        public bool IsAutoRunSkill()
        {
            return _autoRunSkill;
        }

        /// <summary>
        /// True when either side list is empty or the combat clock has reached Consts.MaxFightTime;
        /// waiting backups are not in the lists and do not keep a side alive.
        /// </summary>
        public bool IsEnd()
        {
            bool battleResult = Attackers.Count == 0 || Defenders.Count == 0;
            if (battleResult)
            {
                return true;
            }
            else
            {
                return DurationTimeOfCombat >= Consts.MaxFightTime;
            }
        }

        /// <summary>
        /// Pauses first so the combat clock does not run before Start, then sends FightStart with
        /// every unit of both side lists and every waiting backup main army, straight to BattleMgr
        /// rather than through the Scripts queue, which it empties.
        /// </summary>
        private void NotifyBattleStart()
        {
            Pause(true);
            FightStart info = new FightStart
                                  {
                                      SceneId = SceneId,
                                      AttackerId = AttackerRoleId
                                  };
            foreach (var army in Attackers)
            {
                var hero = new Hero();
                FillHeroFromArmy(army, ref hero);
                info.Attackers.Add(hero);
            }
            foreach (var army in Defenders)
            {
                var hero = new Hero();
                FillHeroFromArmy(army, ref hero);
                info.Defenders.Add(hero);
            }
            foreach (var army in AttackerBackups)
            {
                var hero = new Hero();
                FillHeroFromArmy(army, ref hero);
                info.AttackerBackups.Add(hero);
            }
            foreach (var army in DefenderBackups)
            {
                var hero = new Hero();
                FillHeroFromArmy(army, ref hero);
                info.DefenderBackups.Add(hero);
            }

            Scripts.Clear();
            Singleton<BattleMgr>.Instance.OnBattleScript((int) BattleScriptId.FightStart, info);
        }

        /// <summary>
        /// Sends queued scripts in order and empties the queue; while not started they stay queued.
        /// </summary>
        public void NotifyScripts()
        {
            if (IsStarted && Scripts.Count > 0)
            {
                foreach (var script in Scripts)
                {
                    Singleton<BattleMgr>.Instance.OnBattleScript(script.Key, script.Value);
                }
                Scripts.Clear();
            }
        }

        /// <summary>
        /// Removes a dying unit from its side, counts the death in the result only for non-backup
        /// main armies, destroys it and checks the HasDead backup trigger. Losing a main army and
        /// its two soldiers adds 1 to AttackerDie.
        /// </summary>
        public void OnArmyDie(Army army)
        {
            if (army.IsAttacker)
            {
                Attackers.Remove(army);
                if (!army.IsBackup && army.SoliderId == 0)
                {
                    _battleResult.AttackerDie++;
                }
            }
            else
            {
                Defenders.Remove(army);
                if (!army.IsBackup && army.SoliderId == 0)
                {
                    _battleResult.DefenderDie++;
                }
            }

            army.Destroy();
            CheckAndPutBackup();
        }

        /// <summary>
        /// Server start handler: a missing random list becomes empty so RandProb falls back to
        /// local random numbers, and auto skill mode comes from Settings.
        /// </summary>
        private void OnSBattleStart(SBtStart info)
        {
            MBattleType = BattleType.Normal;
            if (info.Rands == null)
            {
                info.Rands = new List<int>();
            }

            var auto = Singleton<Settings>.Instance.IsAutoBattle();
            DoBattleStart(info, auto);
        }

        void OnCloseSession()
        {
            Close();
        }

        /// <summary>
        /// Runs every 0.1 s from the repeating timer. While paused, or when this frame was already
        /// handled, only the script flush happens; otherwise the clock advances and tickers, units
        /// and backups update in that order with the same time value. A second call in one frame is
        /// logged as an error.
        /// </summary>
        private void OnTickTimer(params object[] args)
        {
			if(Time.frameCount == _lastTickFrame)
			{
				Debug.LogError("Battle OnTickTimer 出现重入！！！！！Time.frameCount == _lastTickFrame");
			}
            if (_lastPauseStartTime <= 0 && Time.frameCount != _lastTickFrame)
            {
                _lastTickFrame = Time.frameCount;
                UpdateCombatDuration();
                float t = DurationTimeOfCombat;
                ProcessTicker(t);
                Tick(t);
                TickBackups(t);
            }
            NotifyScripts();
        }

        /// <summary>
        /// Tickers queued for removal are skipped in this pass even though still in the set;
        /// tickers queued during this pass first run on the next tick.
        /// </summary>
        private void ProcessTicker(float f)
        {
            foreach(var ticker in _tickers)
            {
                if (_tickersToRemove.Contains(ticker))
                    continue;
                ticker(f);
            }
            foreach (var ticker in _tickersToRemove)
            {
                _tickers.Remove(ticker);
            }
            _tickersToRemove.Clear();
            foreach (var ticker in _tickersToAdd)
            {
                _tickers.Add(ticker);
            }
            _tickersToAdd.Clear();
        }

        /// <summary>
        /// Pauses do not nest: a second Pause(true) keeps the first start time and one Pause(false)
        /// ends it. Paused at 10 s and resumed at 12 s adds 2 s to _pausedTotaltime, so the combat
        /// clock skips those 2 s. The flag is also passed to every fighting unit.
        /// </summary>
        public void Pause(bool pause)
        {
            if (pause)
            {
                if (_lastPauseStartTime < 0)
                {
                    _lastPauseStartTime = Time.time;
                }
            }
            else
            {
                if (_lastPauseStartTime > 0)
                {
                    _pausedTotaltime += Time.time - _lastPauseStartTime;
                    _lastPauseStartTime = -1;
                }
            }

            foreach (var army in Attackers)
            {
                army.Pause(pause);
            }
            foreach (var army in Defenders)
            {
                army.Pause(pause);
            }
        }

        /// <summary>
        /// Units with a formation slot above 0 get a spawn point: main armies from the slot's grid
        /// cell using ArmyUtils spacing and origin, soldiers at their master's point minus the
        /// preset offset for their index, so SoliderId 2 uses btBattleArray[1]. Facing is set for
        /// every unit by side.
        /// </summary>
        public void UpdateArmyBirthPos(Army army)
        {
            if (army.PositionBuZhen > 0)
            {
                if (army.SoliderId == 0)
                {
                    // 上小队
                    float xInterval = Singleton<ArmyUtils>.Instance.ArmysInterval;
                    SVector2 leftBottomPos = Singleton<ArmyUtils>.Instance.LeftBottomPos;
                    army.BirthPosition = army.PositionBuZhen.GetWorldPositionFromIdx(army.IsAttacker,
                        xInterval,
                        xInterval,
                        leftBottomPos);
                }
                else
                {
                    ArmyUtils.ARMY_DATA data = ArmyUtils.GetArmyData(army.Cfg.BattlePresetCfgId);
                    SVector2 vDis = data.btBattleArray[army.SoliderId - 1];
                    Vector3 v3Dis = new Vector3(vDis.x, 0, vDis.y);
                    army.BirthPosition = army.MasterArmy.BirthPosition - v3Dis;
                }
            }

            army.BirthRotation = PublicFunExt.GetDirectionFromAttackInfo(army.IsAttacker);
        }

        /// <summary>
        /// Scales a draw out of 10000 to max with integer division: a draw of 2500 with max 8 gives
        /// 2.
        /// </summary>
        public static int RandNum(int max)
        {
            return Singleton<Battle>.Instance.RandProb() * max / 10000;
        }

        //战斗中每次判定输入10000，内部来除以，防止判定概率为0
        public static int Rand100()
        {
            // A draw of 2500 gives 25.
            return Singleton<Battle>.Instance.RandProb() / 100;
        }

        /// <summary>
        /// Replays the server list cyclically, wrapping after the last value; with an empty list it
        /// uses Public.Utils.Random(10000) instead.
        /// </summary>
        public int RandProb()
        {
            if (Rands.Count == 0)
            {
                return Public.Utils.Random(10000);
            }
            int result = Rands[RandIndex++];
            if (RandIndex >= Rands.Count)
            {
                RandIndex = 0;
            }
            return result;
        }

        /// <summary>
        /// While the battle has not ended, sets ReadyToSwitch on a living unit; unknown or dead
        /// units are left alone.
        /// </summary>
        public bool RunSkill(long armyId)
        {
            if (!IsEnd())
            {
                Army army = GetArmy(armyId);
                if(army == null || army.IsDead())
                {
                    return false;
                }
                army.StatusSwitchContext.ReadyToSwitch = true;
            }

            return false;
        }

        public void SetAutoRunSkill(bool auto)
        {
            _autoRunSkill = auto;
        }

        /// <summary>
        /// Resumes the clock, then on the first call of a battle creates the result, starts the
        /// tick timer, queues StartTiming, lets every fighting unit react to the start and flushes
        /// the queue. Calls while already started only unpause.
        /// </summary>
        public void Start()
        {
            Pause(false);
            if (!IsStarted)
            {
                IsStarted = true;
                Scripts.Clear();
                _battleResult = new CBtResult {RunSkillInfos = new List<RunSkillInfo>()};

                if (_tickTimerId <= 0)
                {
                    // Reads the stored clock, which only OnTickTimer recomputes and which has not
                    // ticked yet for this battle.
                    StartTime = DurationTimeOfCombat;
                    _tickTimerId = TimeUtil.RepeatCall(0f, 0.1f, OnTickTimer);
                    AddScript((int)BattleScriptId.StartTiming, new StartTiming());

                    foreach (var army in Attackers)
                    {
                        army.OnBattleStart();
                    }

                    foreach (var army in Defenders)
                    {
                        army.OnBattleStart();
                    }
                    NotifyScripts();
                }
                else
                {
                    Debug.LogError("战斗开始，发现逻辑错误 _tickTimerId != -1");
                }

                // Time mode: backup i is sent after the delay in character i of the argument, so
                // each delay is a single digit of seconds; "035" sends three backups at 0, 3 and 5
                // s.
                if (AttackerBackupMode == BackupsAppearMode.Time)
                {
                    _attackerBackupTimerIds.Clear();
                    for (int i = 0; i < AttackerBackups.Count; i++)
                    {
                        // The padding in DoBattleStart makes the argument at least as long as the
                        // backup list, so every index has a character.
                        float key = float.Parse(AttackerBackupArg.Substring(i, 1));
                        _attackerBackupTimerIds.Add(TimeUtil.DelayCall(key, OnTimePutBackupArmy, AttackerBackups[i].Id,
                                                                       true));
                    }
                }

                if (DefenderBackupMode == BackupsAppearMode.Time)
                {
                    _defenderBackupTimerIds.Clear();
                    for (int i = 0; i < DefenderBackups.Count; i++)
                    {
                        float key = float.Parse(DefenderBackupArg.Substring(i, 1));
                        _defenderBackupTimerIds.Add(TimeUtil.DelayCall(key, OnTimePutBackupArmy, DefenderBackups[i].Id,
                                                                       false));
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback for Time mode; args carry the id and side flag passed by Start, and the
        /// unit is looked up again through _mDicArmy.
        /// </summary>
        private void OnTimePutBackupArmy(params object[] args)
        {
            var id = (long) args[0];
            var isAttacker = (bool) args[1];
            var army = GetArmy(id);
            PutBackup(army);
        }

        /// <summary>
        /// Sends a chosen backup into formation slot posIdx, moving its soldiers to the same slot
        /// so their offsets follow the new master position; logs and returns false when the id is
        /// unknown or not a backup.
        /// </summary>
        public bool PutAttackerBackup(long armyId, int posIdx)
        {
            var army = GetArmy(armyId);
            if (army != null && army.IsBackup)
            {
                army.PositionBuZhen = posIdx;
                UpdateArmyBirthPos(army);
                foreach (var soldier in army._soldierList)
                {
                    soldier.PositionBuZhen = posIdx;
                    UpdateArmyBirthPos(soldier);
                }
                PutBackup(army);
                return true;
            }
            Debug.LogError("Battle.PutAttackerBackup. Failure by id for forces . id = " + armyId);
            return false;
        }

        /// <summary>
        /// Sends a backup: recomputes its spawn point, resets its active skill cooldown, queues an
        /// AddBackup script and removes it from the waiting list. It does not join Attackers or
        /// Defenders here; OnCreateBackupArmyEnd does that once the unit has been created.
        /// </summary>
        private void PutBackup(Army army)
        {
            UpdateArmyBirthPos(army);

            Skill skill = army.GetActiveSkill();
            if (skill != null)
            {
                skill.InitCd();
            }

            AddBackup info = new AddBackup {IsAttacker = army.IsAttacker};
            FillHeroFromArmy(army, ref info.Info);
            AddScript((int)BattleScriptId.AddBackup, info);

            if (army.IsAttacker)
            {
                AttackerBackups.Remove(army);
            }
            else
            {
                DefenderBackups.Remove(army);
            }
        }

        /// <summary>
        /// Attackers.Count does not change inside the loop, because PutBackup does not add to it,
        /// so once the condition holds every waiting backup is sent in this call; the loop ends as
        /// each pass removes index 0. Returns whether any was sent.
        /// </summary>
        private bool SummonAttackerBackup()
        {
            bool result = false;
            while (AttackerBackups.Count > 0 && Attackers.Count < ArmyMax)
            {
                result = true;
                Army army = AttackerBackups[0];
                PutBackup(army);
            }
            return result;
        }

        /// <summary>
        /// Defender counterpart of SummonAttackerBackup, with the same behaviour.
        /// </summary>
        private bool SummonDefenderBackup()
        {
            bool result = false;
            while (DefenderBackups.Count > 0 && Defenders.Count < ArmyMax)
            {
                result = true;
                Army army = DefenderBackups[0];
                PutBackup(army);
            }
            return result;
        }

        /// <summary>
        /// Adds one arrived unit to its side's fighting list; called for the master and for each
        /// soldier.
        /// </summary>
        public void UpdatePutBackupResult(Army backupArmy)
        {
            if (backupArmy.IsAttacker)
            {
                Attackers.Add(backupArmy);
            }
            else
            {
                Defenders.Add(backupArmy);
            }
        }

        /// <summary>
        /// Ends the battle through Close once IsEnd holds; otherwise ticks each side from a copy,
        /// because a unit dying during a tick is removed from the live list by OnArmyDie.
        /// </summary>
        private void Tick(float time)
        {
            if (CheckEnd())
            {
                GameDebug.Log("Battle tick. battle end.");
                Close();
            }
            else if (IsStarted)
            {
                var attackerArmies = new List<Army>();
                attackerArmies.AddRange(Attackers);
                foreach (var army in attackerArmies)
                {
                    army.Tick(time);
                }
                var defenderArmies = new List<Army>();
                defenderArmies.AddRange(Defenders);
                foreach (var army in defenderArmies)
                {
                    army.Tick(time);
                }
            }
        }

        /// <summary>
        /// Re-checks the HasDead trigger each tick; the time value is not used.
        /// </summary>
        private void TickBackups(float time)
        {
            CheckAndPutBackup();
        }

        public CBtResult GetBattleResult()
        {
            return _battleResult;
        }

        /// <summary>
        /// 更新总的战斗时长
        /// </summary>
        private void UpdateCombatDuration()
        {
            // OnTickTimer calls this only while unpaused, where the result is Time.time minus
            // _pausedTotaltime: started at 10 s and paused for 2 s, the clock reads 8 s at 20 s.
            if (Singleton<Battle>.Instance._lastPauseStartTime > 0)
            {
                _mDurationTimeOfCombat = Singleton<Battle>.Instance._lastPauseStartTime -
                                         Singleton<Battle>.Instance._pausedTotaltime;
            }

            _mDurationTimeOfCombat = Time.time - Singleton<Battle>.Instance._pausedTotaltime;
        }

        /// <summary>
        /// Read by IsEnd and passed to tickers and units; it only changes when OnTickTimer runs.
        /// </summary>
        public static float DurationTimeOfCombat
        {
            get { return _mDurationTimeOfCombat; }
        }

        /// <summary>
        /// Builds the corners of a width by length rectangle starting at the source and reaching
        /// toward desArmy; with no source, desArmy's own transform is used, and the source
        /// transform is turned to face desArmy as a side effect. Facing +z from the origin with
        /// width 4 and length 10 gives (-2,0,10), (2,0,10), (2,0,0), (-2,0,0), a walk around the
        /// edge in the order IsINRect expects.
        /// </summary>
        public static List<Vector3> MakeValidRectangle(Army sourceArmy, Army desArmy, float length, float width)
        {
            if (sourceArmy == null)
                sourceArmy = desArmy;

            Transform tran = sourceArmy.GetTransform();
            //face skillpos
            tran.LookAt(desArmy.GetPosition());
            Quaternion TQuaternion = tran.rotation;
            // Near corners sit half the width to each side of the source; far corners are pushed
            // forward by the length.
            Vector3 p1 = tran.position + TQuaternion * (Vector3.left) * width / 2;
            Vector3 p2 = tran.position + TQuaternion * (Vector3.right) * width / 2;
            Vector3 p3 = p1 + TQuaternion * (Vector3.forward) * length;
            Vector3 p4 = p2 + TQuaternion * (Vector3.forward) * length;
            List<Vector3> listRect = new List<Vector3>();
            listRect.Add(p3);
            listRect.Add(p4);
            listRect.Add(p2);
            listRect.Add(p1);
            return listRect;
        }


        /// <summary>
        /// Picks the target camp around desArmy, keeps those inside the rectangle drawn from
        /// sourceArmy, then filters by unit kind and sorts and cuts to count.
        /// </summary>
        public static BetterList<Army> GetArmiesInValidRectangle(Army sourceArmy,
            Army desArmy,
            SkillTargetType targetType,
            float width,
            float length,
            SkillTargetArmyType targetArmyType,
            SkillTargetSelect targetSelect,
            int count)
        {
            List<Vector3> listRect = MakeValidRectangle(sourceArmy, desArmy, length, width);
            BetterList<Army> armys = new BetterList<Army>();

            // 1 选择友敌模型
            SelectTargets(targetType, desArmy, ref armys);

            //2 选择相应的范围
            for (int i = armys.size - 1; i >= 0; i--)
            {
                // Walking backwards keeps the remaining indices valid while RemoveAt shifts later
                // entries.
                Army army = armys[i];
                if (!IsArmyInRectangle(army, listRect))
                {
                    armys.RemoveAt(i);
                }
            }

            //3 选择士兵or英雄
            FilterHeroTypeTargets(targetArmyType, ref armys);

            // 4 选择目标数
            SortAndLimitHeroNums(desArmy, targetSelect, count, ref armys);

            return armys;
        }

        /// <summary>
        /// Two-dimensional cross product of (p2 - p1) and (p0 - p1): positive on one side of the
        /// line through p1 and p2, negative on the other, zero on it.
        /// </summary>
        static float Multiply(float p1x, float p1y, float p2x, float p2y, float p0x, float p0y)
        {
            return ((p2x - p1x)*(p0y - p1y) - (p0x - p1x)*(p2y - p1y));
        }

        /// <summary>
        /// A point is inside when, for both pairs of opposite edges taken in opposite directions,
        /// the two cross products do not share a sign; points on an edge count as inside. Corners
        /// (-2,10), (2,10), (2,0), (-2,0) in x/z and point (0,5) give -20 and 20 for both pairs, so
        /// it is inside.
        /// </summary>
        static bool IsINRect(Vector3 point, Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
        {
            float p0x = point.x, p0y = point.z, p1x = v0.x, p1y = v0.z;
            float p2x = v1.x, p2y = v1.z, p3x = v2.x, p3y = v2.z;
            float p4x = v3.x, p4y = v3.z;
            if (Multiply(p1x, p1y, p2x, p2y, p0x, p0y)*Multiply(p4x, p4y, p3x, p3y, p0x, p0y) <= 0 
                &&Multiply(p4x, p4y, p1x, p1y, p0x, p0y)*Multiply(p3x, p3y, p2x, p2y, p0x, p0y)<=0)
                return true;
            return false;
        }

        /// <summary>
        /// Expects the four corners in the order MakeValidRectangle returns them; only the unit's x
        /// and z are tested.
        /// </summary>
        public static bool IsArmyInRectangle(Army army, List<Vector3> rectanglePoints)
        {
            bool isIn = false;
            Vector3 enemyPos = army.GetPosition();
            isIn = IsINRect(enemyPos, rectanglePoints[0], rectanglePoints[1], rectanglePoints[2],
                            rectanglePoints[3]);
            return isIn;
        }

        /// <summary>
        /// Distance between two coordinate pairs in the plane; callers pass x and z.
        /// </summary>
        public static float GetDistance(float x1, float y1, float x2, float y2)
        {
            return Mathf.Sqrt(GetDistancePower(x1, y1, x2, y2));
        }

        public static float GetDistancePower(float x1, float y1, float x2, float y2)
        {
            return Mathf.Pow(x1 - x2, 2) + Mathf.Pow(y1 - y2, 2);
        }

        public static float GetDistance(Transform from, Transform to)
        {
            return GetDistance(from.position.x, from.position.z, to.position.x, to.position.z);
        }

        /// <summary>
        /// Direction from one point to another on x and z; the y component is the start point's y
        /// as is.
        /// </summary>
        public static Vector3 GetVetor(Vector3 from, Vector3 to)
        {
            return new Vector3(to.x - from.x, from.y, to.z - from.z);
        }

        /// <summary>
        /// True when the target is closer than radius in the x/z plane and the angle between the
        /// source's facing and the direction to the target is below half of angle, so an angle of
        /// 90 allows targets within 45 degrees to either side. Vector3.Angle returns an unsigned
        /// angle.
        /// </summary>
        public static bool IsInSector(Transform source, Transform target, float angle, float radius)
        {
            float dis = GetDistance(source, target);
            Vector3 angleVector = GetVetor(source.transform.position, target.transform.position);

            Vector3 sRay = source.rotation * (Vector3.forward) * radius;
            float angleValue = Vector3.Angle(angleVector, sRay);
            if (dis < radius && angleValue < angle / 2 && angleValue > -(angle / 2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pipeline as the rectangle version, with the sector anchored on sourceArmy's
        /// position and facing; sourceArmy must not be null here.
        /// </summary>
        public static BetterList<Army> GetArmiesInValideSector(Army sourceArmy,
            Army desArmy,
            SkillTargetType targetType,
            float radius,
            float angle,
            SkillTargetArmyType targetArmyType,
            SkillTargetSelect targetSelect,
            int count)
        {
            BetterList<Army> armys = new BetterList<Army>();

            // 1 选择友敌模型
            SelectTargets(targetType, desArmy, ref armys);

            //2 选择相应的范围
            Transform tran = sourceArmy.GetTransform();
            for (int i = armys.size - 1; i >= 0; i--)
            {
                Army army = armys[i];
                Transform target = army.GetTransform();
                if (!IsInSector(tran, target, radius, angle))
                {
                    armys.RemoveAt(i);
                }
            }

            //3 选择士兵or英雄
            FilterHeroTypeTargets(targetArmyType, ref armys);

            // 4 选择目标数
            SortAndLimitHeroNums(desArmy, targetSelect, count, ref armys);

            return armys;
        }

        /// <summary>
        /// Same pipeline with a circle of the given radius centred on desArmy rather than
        /// sourceArmy; distance is measured in 3D.
        /// </summary>
        public static BetterList<Army> GetArmiesInValideCircle(Army sourceArmy,
            Army desArmy,
            SkillTargetType targetType,
            float range,
            
            SkillTargetArmyType targetArmyType,
            SkillTargetSelect targetSelect,
            int count)
        {
            BetterList<Army> armys = new BetterList<Army>();

            // 1 选择友敌模型
            SelectTargets(targetType, desArmy, ref armys);

            //2 选择相应的范围
            Transform target1 = desArmy.GetTransform();
            for (int i = armys.size - 1; i >= 0; i--)
            {
                Army army = armys[i];
                Transform target = army.GetTransform();
                if (!IsInRange(target1, target, range))
                {
                    armys.RemoveAt(i);
                }
            }

            //3 选择士兵or英雄
            FilterHeroTypeTargets(targetArmyType, ref armys);

            // 4 选择目标数
            SortAndLimitHeroNums(desArmy, targetSelect, count, ref armys);

            return armys;
        }

        /// <summary>
        /// Inclusive 3D distance test: a unit exactly at range is inside.
        /// </summary>
        public static bool IsInRange(Transform source, Transform target, float range)
        {
            bool result = false;
            result = (target.position - source.position).magnitude <= range;
            return result;
        }

        /// <summary>
        /// Keeps units farther than minRange and no farther than maxRange from desArmy: with 2 and
        /// 5, distances 2 and 6 are removed, 2.5 and 5 are kept.
        /// </summary>
        public static BetterList<Army> GetArmiesInValideRing(Army sourceArmy,
            Army desArmy,
            SkillTargetType targetType,
            float minRange,
            float maxRange,
            SkillTargetArmyType targetArmyType,
            SkillTargetSelect targetSelect,
            int count)
        {
            BetterList<Army> armys = new BetterList<Army>();

            // 1 选择友敌模型
            SelectTargets(targetType, desArmy, ref armys);

            //2 选择相应的范围
            Transform target1 = desArmy.GetTransform();
            for (int i = armys.size - 1; i >= 0; i--)
            {
                Army army = armys[i];
                Transform target = army.GetTransform();
                if (!IsInRange(target1, target, maxRange) || IsInRange(target1, target, minRange))
                {
                    armys.RemoveAt(i);
                }
            }

            //3 选择士兵or英雄
            FilterHeroTypeTargets(targetArmyType, ref armys);

            // 4 选择目标数
            SortAndLimitHeroNums(desArmy, targetSelect, count, ref armys);

            return armys;
        }

        /// <summary>
        /// Signature shared by the PublicFunExt camp filters stored in _selectTargetFuncs.
        /// </summary>
        private delegate void FilterFunc(Army target, ref BetterList<Army> armys);
        
        /// <summary>
        /// Maps each supported target type to its filter; a type without an entry makes
        /// SelectTargets leave the list as it is.
        /// </summary>
        static void InitFilterFuncs()
        {
            _selectTargetFuncs[SkillTargetType.ALL_ENEMIES] = PublicFunExt.FilterAllEnemies;
            _selectTargetFuncs[SkillTargetType.ALL_OUR] = PublicFunExt.FilterAllOur;
            _selectTargetFuncs[SkillTargetType.SELF] = PublicFunExt.FilterSelf;
            _selectTargetFuncs[SkillTargetType.SELFNORMALTARGET] = PublicFunExt.FilterSelfNormalTarget;
            _selectTargetFuncs[SkillTargetType.RENZU_ENEMIES] = PublicFunExt.FilterRenZuEnemies;
            _selectTargetFuncs[SkillTargetType.SHENZU_ENEMIES] = PublicFunExt.FilterShenZuEnemies;
            _selectTargetFuncs[SkillTargetType.CHONGZU_ENEMIES] = PublicFunExt.FilterChongZuEnemies;
            _selectTargetFuncs[SkillTargetType.RENZU_OUR] = PublicFunExt.FilterRenZuOur;
            _selectTargetFuncs[SkillTargetType.SHENZU_OUR] = PublicFunExt.FilterShenZuOur;
            _selectTargetFuncs[SkillTargetType.CHONGZU_OUR] = PublicFunExt.FilterChongZuOur;
            _selectTargetFuncs[SkillTargetType.ALL_FRIENDS_EXCEPTSELF] = PublicFunExt.FilterAllFriendsExceptSelf;
        }
        /// <summary>
        /// Ordering per SkillTargetSelect used by SortAndLimitHeroNums; SHAPEORDER and RANDOM are
        /// handled there without an entry.
        /// </summary>
        private static Dictionary<SkillTargetSelect, BetterList<Army>.CompareFuncEx> _compareFuncs
            = new Dictionary<SkillTargetSelect, BetterList<Army>.CompareFuncEx>();

        /// <summary>
        /// 技能目标选择器初始化
        /// </summary>
        static void InitCompareFuncs()
        {
            // Each criterion has a DOWN and an UP comparer; SortEx passes the reference army along
            // with each comparison.
            _compareFuncs[SkillTargetSelect.BASE_ATTACK_DOWN] = PublicFunExt.BaseAttackDownCmp;
            _compareFuncs[SkillTargetSelect.BASE_ATTACK_UP] = PublicFunExt.BaseAttackUpCmp;
            _compareFuncs[SkillTargetSelect.BASE_DEFENSE_DOWN] = PublicFunExt.BaseDefenseDownCmp;
            _compareFuncs[SkillTargetSelect.BASE_DEFENSE_UP] = PublicFunExt.BaseDefenseUpCmp;
            _compareFuncs[SkillTargetSelect.WULI_DOWN] = PublicFunExt.WuliDownCmp;
            _compareFuncs[SkillTargetSelect.WULI_UP] = PublicFunExt.WuliUpCmp;
            _compareFuncs[SkillTargetSelect.ZHILI_DOWN] = PublicFunExt.ZhiliDownCmp;
            _compareFuncs[SkillTargetSelect.ZHILI_UP] = PublicFunExt.ZhiliUpCmp;
            _compareFuncs[SkillTargetSelect.SHIQI_DOWN] = PublicFunExt.ShiqiDownCmp;
            _compareFuncs[SkillTargetSelect.SHIQI_UP] = PublicFunExt.ShiqiUpCmp;
            _compareFuncs[SkillTargetSelect.DISTANCE_DOWN] = PublicFunExt.DistanceDownCmp;
            _compareFuncs[SkillTargetSelect.DISTANCE_UP] = PublicFunExt.DistanceUpCmp;
            _compareFuncs[SkillTargetSelect.HP_DOWN] = PublicFunExt.HpDownCmp;
            _compareFuncs[SkillTargetSelect.HP_UP] = PublicFunExt.HpUpCmp;
            _compareFuncs[SkillTargetSelect.HPPERCENT_DOWN] = PublicFunExt.HpPercentDownCmp;
            _compareFuncs[SkillTargetSelect.HPPERCENT_UP] = PublicFunExt.HpPercentUpCmp;
            _compareFuncs[SkillTargetSelect.HAVE_BUFF] = PublicFunExt.HaveBuffCmp;
            _compareFuncs[SkillTargetSelect.HAVE_DEBUF] = PublicFunExt.HaveDeBuffCmp;
        }

        /// <summary>
        /// Camp, unit kind, then order and count, with no shape test.
        /// </summary>
        public static void SelectValidTarget(SkillSelectCondition condition, Army target, ref BetterList<Army> armys)
        {
            SelectTargets(condition.TargetType, target, ref armys);
            FilterHeroTypeTargets(condition.TargetArmyType, ref armys);
            SortAndLimitHeroNums(target, condition.TargetSelect, condition.TargetSize, ref armys);
        }

        /// <summary>
        /// Filters an existing list in place by shape: SECTOR from sourceArmy's facing, RECT from
        /// sourceArmy toward target, RING and ANNULAR around target. CIRCLE only logs an error and
        /// keeps the list. SECTOR needs sourceArmy, while RECT falls back to target when it is
        /// null.
        /// </summary>
        public static void SelectInRangeTargets(SkillRangeContext skillRange, Army target, 
            ref BetterList<Army> armys,
            Army sourceArmy =null)
        {
            switch(skillRange.RangeType)
            {
                case SkillRangeType.CIRCLE:
                    GameDebug.LogError("--->Battle.SelectValidTargetEx.Error! skillRange Type: " + skillRange.RangeType);
                    break;
                case SkillRangeType.SECTOR:
                    {
                        Transform tran = sourceArmy.GetTransform();
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            Army army = armys[i];
                            Transform armyTransform = army.GetTransform();
                            if (!IsInSector(tran, armyTransform, skillRange.Arg1, skillRange.Arg2))
                            {
                                armys.RemoveAt(i);
                            }
                        }
                        break;
                    }
                case SkillRangeType.RECT:
                    {
                        List<Vector3> listRect = MakeValidRectangle(sourceArmy, target, skillRange.Arg1, skillRange.Arg2);
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            Army army = armys[i];
                            if (!IsArmyInRectangle(army, listRect))
                            {
                                armys.RemoveAt(i);
                            }
                        }
                        break;
                    }
                case SkillRangeType.RING:
                    {
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            if (!IsInRange(target.GetTransform(), armys[i].GetTransform(), skillRange.Arg1))
                            {
                                armys.RemoveAt(i);
                            }
                        }
                        break;
                    }
                case SkillRangeType.ANNULAR:
                {
                    Transform tran = target.GetTransform();
                    for (int i = armys.size - 1; i >= 0; i--)
                    {
                        Army army = armys[i];
                        Transform armyTransform = army.GetTransform();
                        if (!IsInRange(tran, armyTransform, skillRange.Arg2) || IsInRange(tran, armyTransform, skillRange.Arg1))
                        {
                            armys.RemoveAt(i);
                        }
                    }
                    break;
                }

            }

        }

        /// <summary>
        /// 得到目标阵营单位
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="target"></param>
        /// <param name="armys"></param>
        public static void SelectTargets(SkillTargetType targetType, Army target, ref BetterList<Army> armys)
        {
            // An unknown target type finds no filter and leaves armys unchanged.
            FilterFunc func;
            _selectTargetFuncs.TryGetValue(targetType, out func);
            if (func != null)
            {
                func(target, ref armys);
            }
        }

        /// <summary>
        /// Scans in order and answers true at the first main army; a null list, a null entry met
        /// first, or soldiers only give false.
        /// </summary>
        private static bool CheckAnyHero(BetterList<Army> armys)
        {
            if(armys == null)
            {
                return false;
            }
            foreach(var army in armys)
            {
                if(army == null)
                {
                    return false;
                }
                if(army.SoliderId == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ALL keeps only main armies when at least one is present and otherwise keeps the
        /// soldiers; HERO always drops soldiers, even if nothing is left; SOLDIER keeps everything.
        /// </summary>
        public static void FilterHeroTypeTargets(SkillTargetArmyType armyType, ref BetterList<Army> armys)
        {
            if (armys.size <= 0) return;

            switch (armyType)
            {
                case SkillTargetArmyType.ALL:
                    if (CheckAnyHero(armys))
                    {
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            if (armys[i].SoliderId != 0 )
                            {
                                armys.RemoveAt(i);
                            }
                        }
                    }
                    break;
                case SkillTargetArmyType.HERO:
                    for (int i = armys.size - 1; i >= 0; i--)
                    {
                        if (armys[i].SoliderId != 0)
                        {
                            armys.RemoveAt(i);
                        }
                    }
                    break;
                case SkillTargetArmyType.SOLDIER:
                    break;
            }
        }

        /// <summary>
        /// Lists of zero or one entry are returned untouched, even when size is 0. SHAPEORDER keeps
        /// the current order and truncates, RANDOM picks distinct random entries, and every other
        /// selector sorts with its registered comparer, if any, before truncating to size.
        /// </summary>
        public static void SortAndLimitHeroNums(Army target, SkillTargetSelect targetSelect, int size,
                                        ref BetterList<Army> armys
            )
        {
            if (armys.size <= 1) return;

            if (targetSelect == SkillTargetSelect.SHAPEORDER)
            {
                LimitHeroNums(size, ref armys);
                return;
            }
            else if (targetSelect == SkillTargetSelect.RANDOM)
            {
                RandomHeros(size, ref armys);
                return;
            }
            BetterList<Army>.CompareFuncEx func;
            _compareFuncs.TryGetValue(targetSelect, out func);
            if (func != null)
            {
                armys.SortEx(target, func);
            }
            LimitHeroNums(size, ref armys);
        }

        /// <summary>
        /// Removes from the end until size entries remain; a size of 0 or below empties the list,
        /// and a shorter list is left as it is.
        /// </summary>
        public static void LimitHeroNums(int size, ref BetterList<Army> armys)
        {
            for (int i = armys.size - 1; i >= size; i--)
            {
                armys.RemoveAt(i);
            }
        }

        /// <summary>
        /// Draws min(size, count) distinct indices with RandNum and rebuilds the list in draw
        /// order. With 5 entries and draws 3, 3 and 4, the second becomes 4 and the third moves on
        /// to 4, then wraps to 0.
        /// </summary>
        public static void RandomHeros(int size, ref BetterList<Army> armys)
        {
            int si = armys.size;
            List<Army> newList = new List<Army>();
            for(int i = 0; i<si;i++)
            {
                newList.Add(armys[i]);
            }
            armys.Clear();
            List<int> randomPramList = new List<int>();
            for (int i = 0; i < size && i < si; i++)
            {
                int random = RandNum(si);
                while (randomPramList.Contains(random)) random = (random + 1) % si;   // 重复的取下一个：凑够 size 个不同目标
                randomPramList.Add(random);
            }
            for(int i=0;i<randomPramList.Count;i++)
            {
                armys.Add(newList[randomPramList[i]]);
            }
        }

        /// <summary>
        /// 选取有效目标
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="skillRange"></param>
        /// <param name="target"></param>
        /// <param name="armys"></param>
        /// <param name="sourceArmy"></param>
        public static void SelectValidTargetEx(SkillSelectCondition condition,SkillRangeContext skillRange, 
            Army target, ref BetterList<Army> armys,Army sourceArmy=null)
        {
            // Clears armys and runs SelectValidTarget first, so the list is already ordered and
            // cut to TargetSize before the shape test; the shape then removes entries and the kind
            // filter and the order-and-count step run again on what remains. A null target returns
            // before anything is cleared.
            if (target == null) return;
            armys.Clear();
            SelectValidTarget(condition, target, ref armys);
            switch (skillRange.RangeType)
            {
                case SkillRangeType.CIRCLE:
                    break;
                case SkillRangeType.SECTOR:
                {
                    Transform tran = sourceArmy.GetTransform();
                    for (int i = armys.size - 1; i >= 0; i--)
                    {
                        Army army = armys[i];
                        Transform armyTransform = army.GetTransform();
                        if (!IsInSector(tran, armyTransform, skillRange.Arg1, skillRange.Arg2))
                        {
                            armys.RemoveAt(i);
                        }
                    }
                    break;
                }
                case SkillRangeType.RECT:
                {
                    List<Vector3> listRect = MakeValidRectangle(sourceArmy, target, skillRange.Arg1, skillRange.Arg2);
                    for(int i = armys.size - 1; i >= 0; i --)
                    {
                        Army army = armys[i];
                        if(!IsArmyInRectangle(army, listRect))
                        {
                            armys.RemoveAt(i);
                        }
                    }
                    break;
                }
                case SkillRangeType.RING:
                {
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            if (!IsInRange(target.GetTransform(), armys[i].GetTransform(), skillRange.Arg1))
                            {
                                armys.RemoveAt(i);
                            }
                        }
                    break;
                }
                case SkillRangeType.ANNULAR:
                {
                        Transform tran = target.GetTransform();
                        for (int i = armys.size - 1; i >= 0; i--)
                        {
                            Army army = armys[i];
                            Transform armyTransform = army.GetTransform();
                            if (!IsInRange(tran, armyTransform, skillRange.Arg2) || IsInRange(tran, armyTransform, skillRange.Arg1))
                            {
                                armys.RemoveAt(i);
                            }
                        }
                    break;
                }

            }
            FilterHeroTypeTargets(condition.TargetArmyType, ref armys);
            SortAndLimitHeroNums(target, condition.TargetSelect, condition.TargetSize,ref armys);
        }

        /// <summary>
        /// Kills the whole losing side through GmKill, iterating a copy so units leaving the side
        /// list while being killed do not disturb the loop; the next tick then sees an empty side
        /// and closes the battle.
        /// </summary>
        public void GmBattleWin(bool win)
        {
            if (win)
            {
                List<Army> attackers = new List<Army>();
                attackers.AddRange(Defenders);
                foreach (var army in attackers)
                {
                    army.GmKill();
                }
            }
            else
            {
                List<Army> attackers = new List<Army>();
                attackers.AddRange(Attackers);
                foreach (var army in attackers)
                {
                    army.GmKill();
                }
            }
        }

        public void DumpInfo()
        {
        }

        /// <summary>
        /// Starts the SevVsSev demo from two fixed monster configs in auto mode.
        /// </summary>
        public static void StartDemoBattle()
        {
            StartDemoBattle(100000, 100001, BattleType.SevVsSev, true);
        }

        public bool IsDemoBattle()
        {
            return Singleton<Battle>.Instance.MBattleType == BattleType.SevVsSev;
        }

        /// <summary>
        /// Plays a scenario first and starts the demo battle from its end event; the handler
        /// unsubscribes itself, so it runs once.
        /// </summary>
        public static void Start7V7DemoBattle()
        {
            //播剧情
            ScenarioEvent.OnScenarioEnd += OnScenario7V7EndBeforeBattle;
            Singleton<Battle>.Instance.MBattleType = BattleType.SevVsSev;
            Singleton<ScenarioMgr>.Instance.PlayScenario(100000, null);
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayLoadingMusic();
        }

        /// <summary>
        /// Starts the battle before unsubscribing, still inside the scenario end event.
        /// </summary>
        static void OnScenario7V7EndBeforeBattle()
        {
            StartDemoBattle(100000, 100001, BattleType.SevVsSev, true);
            ScenarioEvent.OnScenarioEnd -= OnScenario7V7EndBeforeBattle;
        }

        /// <summary>
        /// Sets the battle type before building the start message, because Close reads MBattleType
        /// when the battle ends.
        /// </summary>
        public static void StartDemoBattle(int cfgId1, int cfgId2, BattleType battleType, bool auto)
        {
            Singleton<Battle>.Instance.MBattleType = battleType;
            MonsterCfg attackerCfg = cfg.CfgGenericity<MonsterCfg>.Get(cfgId1);
            MonsterCfg defenderCfg = cfg.CfgGenericity<MonsterCfg>.Get(cfgId2);
            StartDemoBattle(attackerCfg, defenderCfg, auto);
        }


        public static void StartDemoBattle(int cfgId, BattleType battleType, bool auto)
        {
            Singleton<Battle>.Instance.MBattleType = battleType;
            MonsterCfg monsterCfg = cfg.CfgGenericity<MonsterCfg>.Get(cfgId);
            StartDemoBattle(monsterCfg, auto);
        }

        /// <summary>
        /// Builds a local SBtStart from two monster configs: the first supplies the scene,
        /// attackers and attacker backups, the second the defenders and their backups. Ids are
        /// numbered from 1 across all four lists and Rands is empty, so RandProb uses local random
        /// numbers; only the attacker side receives the isHero and auto flags.
        /// </summary>
        public static void StartDemoBattle(MonsterCfg cfg, MonsterCfg cfg2, bool auto, bool isHero = false)
        {
            int tmpId = 1;
            SBtStart start = new SBtStart();
            start.AttackerId = Singleton<RoleMgr>.Instance.RoleId;
            start.SceneId = cfg.Scenes[0];
            start.MonsterId = cfg.CfgId;
            start.Attackers = new List<BattleArmyInfo>();
            start.AttackerBackups = new List<BattleArmyInfo>();
            start.Defenders = new List<BattleArmyInfo>();
            start.DefenderBackups = new List<BattleArmyInfo>();
            start.AttackerBackupMode = (byte)cfg.BackupsAppearMode;
            start.AttackerBackupArg = cfg.BackupsAppearArg;
            foreach (var info in cfg.MonsterList)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos,isHero, auto , out info2);
                info2.Id = tmpId++;
                start.Attackers.Add(info2);
            }

            foreach (var info in cfg.Backups)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos, isHero, auto, out info2);
                info2.Id = tmpId++;
                start.AttackerBackups.Add(info2);
            }

            start.DefenderBackupMode = (byte)cfg2.BackupsAppearMode;
            start.DefenderBackupArg = cfg2.BackupsAppearArg;

            foreach (var info in cfg2.MonsterList)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos, false, false,out info2);
                info2.Id = tmpId++;
                start.Defenders.Add(info2);
            }
            foreach (var info in cfg2.Backups)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos, false, false, out info2);
                info2.Id = tmpId++;
                start.DefenderBackups.Add(info2);
            }

            start.Rands = new List<int>();
            Singleton<Battle>.Instance.DoBattleStart(start, auto);
        }

        /// <summary>
        /// Like the two-config version, but the attackers are the player's current formation
        /// troops, with the attacker backup mode and argument fixed and no attacker backups; the
        /// monster config supplies the scene and defenders.
        /// </summary>
        public static void StartDemoBattle(MonsterCfg cfg, bool auto, bool isHero=false)
        {
            int tmpId = 1;
            SBtStart start = new SBtStart();
            start.AttackerId = Singleton<RoleMgr>.Instance.RoleId;
            start.SceneId = cfg.Scenes[0];
            start.MonsterId = cfg.CfgId;
            start.Attackers = new List<BattleArmyInfo>();
            start.AttackerBackups = new List<BattleArmyInfo>();
            start.Defenders = new List<BattleArmyInfo>();
            start.DefenderBackups = new List<BattleArmyInfo>();
            start.AttackerBackupMode = 0;
            start.AttackerBackupArg = "11";
            List<HeroInfo> heroInfos = Singleton<HeroMgr>.Instance.GetFormationHeros();
            Formation formation = Singleton<FormationMgr>.Instance.GetFormation();
            foreach (var info in formation.Troops)
            {
                BattleArmyInfo info2;
                HeroIn2ArmyInfo(info, true, auto , out info2);
                info2.Id = tmpId++;
                start.Attackers.Add(info2);
            }

            start.DefenderBackupMode = (byte)cfg.BackupsAppearMode;
            start.DefenderBackupArg = cfg.BackupsAppearArg;  
            foreach (var info in cfg.MonsterList)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos, false, false, out info2);
                info2.Id = tmpId++;
                start.Defenders.Add(info2);
            }
            foreach (var info in cfg.Backups)
            {
                BattleArmyInfo info2;
                NpcCfg2ArmyInfo(info.ArmyId, info.ArmyPos, false, false, out info2);
                info2.Id = tmpId++;
                start.DefenderBackups.Add(info2);
            }

            start.Rands = new List<int>();
            Singleton<Battle>.Instance.DoBattleStart(start, auto);
        }

        /// <summary>
        /// Converts a formation troop into battle info: config id from the hero held by HeroMgr,
        /// slot, level and skills from the troop; the caller assigns the id.
        /// </summary>
        static void HeroIn2ArmyInfo(Troop armyCfgInfo, bool isHero, bool auto, out BattleArmyInfo battleArmyInfo)
        {
            var hero = Singleton<HeroMgr>.Instance.GetHero(armyCfgInfo.HeroId);
            battleArmyInfo = new BattleArmyInfo
            {
                IsHero = isHero,
                Id = 0,
                PositionBuZhen = (int)armyCfgInfo.PositionBuZhen,
                CfgId = hero.CfgId,
                Auto = auto,
                ZhanFa = 1,
            };

            battleArmyInfo.Lv = (int)armyCfgInfo.Level;
            battleArmyInfo.Skills = armyCfgInfo.Skills;
        }

        /// <summary>
        /// Converts a configured army into battle info, taking level and skills from its card
        /// config; the caller assigns the id.
        /// </summary>
        static void NpcCfg2ArmyInfo(int armyCfgId, int armyPos, bool isHero, bool auto ,out BattleArmyInfo battleArmyInfo)
        {
            battleArmyInfo = new BattleArmyInfo
            {
                IsHero = isHero,
                Id = 0,
                PositionBuZhen = armyPos,
                CfgId = armyCfgId,
                Auto = auto,
                ZhanFa = 1,
            };
            CardCfg cardCfg = cfg.CardsCfg.Get(armyCfgId);
            battleArmyInfo.Lv = cardCfg.InitLevel;
            battleArmyInfo.Skills = cardCfg.Skills;
        }

        /// <summary>
        /// An unknown id is logged and treated as dead.
        /// </summary>
        public static bool IsDead(long armyId)
        {
            Army army = Singleton<Battle>.Instance.GetArmy(armyId);
            if (army != null)
            {
                return army.IsDead();
            }
            Debug.LogError("battle find army fail. armyId: " + armyId);
            return true;
        }
    }
}
