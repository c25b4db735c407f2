/*
 * Keeps the signed-in role's client-side state: identity, numeric properties, daily reset
 * counters, guide progress and the timer for energy (JunLing) recovery. Init must run once to
 * subscribe the server message handlers. After that, an SPack message fills this state through
 * RoleDataDel and hands each section to the other game managers. Later SUpdateRoleProperty and
 * SUpdatePropertyReset messages patch the _propertys and _resets arrays in place and raise
 * RoleEvent and EventCenter notifications. OnLoginFinished then uses the flag set by SPack to pick
 * between a demo battle, an error notice, the main UI or loading the main scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.Equipment;
using Assets.Scripts.Factory;
using Assets.Scripts.Resource;
using Assets.Scripts.Load;

using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using UnityEngine;
using System.Reflection;
using Assets.Scripts.NetMsg.Shop;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using Assets.Scripts.NetMsg.LoginExt;
using Assets.Scripts.NetMsg.Activities;
using Assets.Scripts.NetMsg.Role;

using cfg;
using Assets.Scripts.Guide;
using Assets.Scripts.NetMsg.Clan;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.League;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.Statistics;
using SCreateRoleExt = GameServer.Proto.Protocol.LoginExt.SCreateRoleExt;
using SExistName = GameServer.Proto.Protocol.LoginExt.SExistName;
using SAllGuides = GameServer.Proto.Protocol.Guide.SAllGuides;
using SGuideComplete = GameServer.Proto.Protocol.Guide.SGuideComplete;
using SItemDayMaxOutput = GameServer.Proto.Protocol.Rewards.SItemDayMaxOutput;
using SResets = GameServer.Proto.Protocol.Resets.SResets;
using SPack = GameServer.Proto.Protocol.SPack;
using SChangeSex = GameServer.Proto.Protocol.SChangeSex;
using SUpdateRoleProperty = GameServer.Proto.Protocol.SUpdateRoleProperty;
using SUpdatePropertyReset = GameServer.Proto.Protocol.SUpdatePropertyReset;

namespace Assets.Scripts.Role
{
    /// <summary>
    /// Singleton holding the current role's data. Its shared arrays are indexed directly by enum
    /// value, so every server property or reset id must be below the matching enum's member count,
    /// or the write throws IndexOutOfRangeException.
    /// </summary>
    public class RoleMgr : Singleton<RoleMgr>
    {
        /// <summary>
        /// Set from RoleData in RoleDataDel. OnLoginFinished treats 0 as "no role yet" and starts
        /// the demo battle instead of entering the game.
        /// </summary>
        private long _roleId;
        private string _roleName;

        /// <summary>
        /// One-second step subtracted from mNextJunLingUpdateRemain on each tick of the energy
        /// countdown timer.
        /// </summary>
        public static readonly System.TimeSpan DTOneSecond = new System.TimeSpan(0, 0, 1);
        bool mFirstLogin;
        private static int s_mMaxLevel;

        public System.Action SChangeSexEvent;

        public System.Action<DateTime> OnUpdateResetTimeNenLiang;

        /// <summary>
        /// Set to 86400 when the login pack arrives and exposed through OnlineCountDownTime.
        /// </summary>
        private int _mOnlineCountDownTime;
        /// <summary>
        /// Value of Time.realtimeSinceStartup captured when role data arrives. SystemTimeNow
        /// subtracts it to know how much real time has passed since login.
        /// </summary>
        private float _timeFromStartToLogin;
        /// <summary>
        /// Becomes true only at the end of OnSPackRecv. If OnLoginFinished finds it still false for
        /// a real role, it shows a sync error and stops.
        /// </summary>
        private bool _mLoginInGameComplete;

        /// <summary>
        /// Role creation timestamp. It is -1 until read from PlayerPrefs in Init or written by
        /// OnSCreateRoleExtRecieve.
        /// </summary>
        public static long RoleCreatTime;
        public static long RoleLevelUpTime;
        System.DateTime mLastJunLingUpdateTime;

        /// <summary>
        /// One slot per RolePropertysType member, filled by OnRoleInfo and patched by
        /// OnUpdateRoleProperty. Most currency and level properties below just read a slot.
        /// </summary>
        private readonly int[] _propertys = new int[System.Enum.GetValues(typeof(RolePropertysType)).Length];
        /// <summary>
        /// One counter per EnumResetType member, written by OnSUpdatePropertyReset. The daily count
        /// properties read these slots.
        /// </summary>
        private readonly int[] _resets = new int[System.Enum.GetValues(typeof(EnumResetType)).Length];

        /// <summary>
        /// Raised after every reset batch is stored. Init also adds OnSUpdatePropertyResetEvent to
        /// it.
        /// </summary>
        public event System.Action<SUpdatePropertyReset> SUpdatePropertyResetEvent;

        public event System.Action<SCreateRoleExt> OnSCreateRoleExt;

        public event System.Action<SEmperorInfo> OnSEmperorInfo;

        public event System.Action<SExistName> OnSExistName;

        public event System.Action<SAllGuides> OnSAllGuides;

        public event System.Action<SGuideComplete> OnSGuideComplete;

        int _mFightValue;

        //军令恢复
        public static int EnergyUpdateDuration;
        /// <summary>
        /// Time when energy next recovers, and the remaining time as counted down by the timer.
        /// Both are recomputed in OnSRoleResetTime; the remaining time drops by one second on each
        /// timer tick.
        /// </summary>
        public System.DateTime mNextJunLingUpdateTime;
        public System.TimeSpan mNextJunLingUpdateRemain;

        public int AvatarId { get; set; }

        public bool Sex { get; set; }

        //玩家各种次数的数据入口
        public SRoleResetTime AllResetTime { get; set; }

        /// <summary>
        /// Returns the live property array itself, so a caller that writes into it changes the
        /// role's stored values.
        /// </summary>
        public int[] Properties
        {
            get
            {
                return _propertys;
            }
        }

        public System.DateTime dtNextJunLingChangeTime = DateTime.Now;

        //引导数据

        public Dictionary<int, bool> GuideInfos { get; private set; }

        #region 常用属性

        /// <summary>
        /// Estimates the current time by adding to the server login time the real seconds elapsed
        /// since role data arrived. It depends on RoleDataDel having set LoginTime and
        /// _timeFromStartToLogin.
        /// </summary>
        public static System.DateTime SystemTimeNow
        {
            get
            {
                System.DateTime tResultTime = Singleton<RoleMgr>.Instance.LoginTime.AddSeconds(Time.realtimeSinceStartup - Singleton<RoleMgr>.Instance._timeFromStartToLogin);
                
                return tResultTime;
            }
        }

        /// <summary>
        /// 勋章数量
        /// </summary>
        public int HuiZhang { get { return _propertys[(int)RolePropertysType.ROLE_PROP_HUIZHANG]; } }

        /// <summary>
        /// 竞技场购买次数
        /// </summary>
        public int JjcChancesPurchaseTimes { get { return _resets[(int)EnumResetType.JJC_CHANCES_PURCHASE_TIMES]; } }

        /// <summary>
        /// 每日购买水晶（元宝）次数
        /// </summary>
        public int BuyCrystalDayCount
        {
            // Reads the same ROLE_BUY_CRYSTAL slot that FreeBuyCrystalTime returns.
            get
            {
                return _resets[(int)EnumResetType.ROLE_BUY_CRYSTAL];
            }
        }

        /// <summary>
        /// 每日军令购买次数
        /// </summary>
        public int BuyEnergyDayCount
        {
            get
            {
                return _resets[(int)EnumResetType.ROLE_BUY_ENERGY];
            }
        }

        public int RobTimeBuyTime
        {
            get { return _resets[(int)EnumResetType.JJC_ROB_TIMES_BUY]; }
        }

        /// <summary>
        /// 金币
        /// </summary>
        public int JinBi
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_GOLD]; }
        }

        /// <summary>
        /// 银币
        /// </summary>
        public int YinBi
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_SILVER]; }
        }

        /// <summary>
        /// 钻石
        /// </summary>
        public int ZuanShi
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_DIAMOND]; }
        }

        /// <summary>
        /// 名望值
        /// </summary>
        public int MingWang
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_HONOR]; }
        }


        /// <summary>
        /// 军令
        /// </summary>
        public int JunLing
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_ENERGY]; }
        }

        /// <summary>
        /// Exposes the whole live reset array, not a copy, so writes through it change the stored
        /// counters.
        /// </summary>
        public int[] ChongZhi
        {
            get {
                return _resets; }
        }

        /// <summary>
        /// 免费挑战次数
        /// </summary>
        public int DailyFreePickTime
        {
            get { return _resets[(int)EnumResetType.DAILY_FREE_TIMES]; }
        }

        /// <summary>
        /// Same slot as BuyCrystalDayCount. Likewise, FreeBuyEngeryTime below shares the
        /// ROLE_BUY_ENERGY slot with BuyEnergyDayCount.
        /// </summary>
        public int FreeBuyCrystalTime
        {
            get { return _resets[(int)EnumResetType.ROLE_BUY_CRYSTAL]; }
        }

        public int FreeBuyEngeryTime
        {
            get { return _resets[(int)EnumResetType.ROLE_BUY_ENERGY]; }
        }

        public int ConsumeTimes
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_POWER_CONSUME_TIMES]; }
        }

        //历史贡献
        public int FriendShipVal
        {
            get { return _propertys[(int)RolePropertysType.ROLLPROP_HISTORY_CONTRIBUTE]; }
        }

        public int Hammers
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_HAMMER]; }
        }

        /// <summary>
        /// Replaced as a whole each time OnSItemDayMaxOutout runs. It stays null until the first
        /// message or login pack arrives.
        /// </summary>
        public Dictionary<int, int> ItemDayMaxOutouts
        {
            get;
            private set;
        }

        #endregion 常用属性

        /// <summary>
        /// Call only once. Each call adds every handler again with +=, so a second call would make
        /// each server message run its handler twice.
        /// </summary>
        public void Init()
        {
            RoleLevelUpTime = -1;
            RoleCreatTime = -1;
            // The stored creation time is parsed with long.Parse, which throws if PlayerPrefs
            // holds text that is not a number.
            if (UnityEngine.PlayerPrefs.HasKey("RoleCreatTime"))
            {
                RoleCreatTime = long.Parse(UnityEngine.PlayerPrefs.GetString("RoleCreatTime"));
            }

            _mLoginInGameComplete = false;
            AllResetTime = new SRoleResetTime();
            // Each MsgEx<T>.handler subscription routes one server message type to a private
            // handler here. The handlers fill the state that the properties above read.
            MsgEx<SErrorCode>.handler += OnSErrorCode;
            MsgEx<SRoleUpLevel>.handler += OnSRoleUpLevel;
            MsgEx<SRoleChangeFightingPower>.handler += OnSRoleChangeFightingPower;
            MsgEx<SRoleResetTime>.handler += OnSRoleResetTime;
            MsgEx<SEmperorInfo>.handler += OnRoleInfo;

            OnlineEvent.OnLoginFinished += OnLoginFinished;
            OnlineEvent.OnCloseSession += OnCloseSession;
            MsgEx<SUpdateRoleProperty>.handler += OnUpdateRoleProperty;
            MsgEx<SUpdatePropertyReset>.handler += OnSUpdatePropertyReset;
            // Hooks this class's own reset event, so every stored reset batch is also passed to
            // HandleRoleResetsPropertyChanged.
            SUpdatePropertyResetEvent += OnSUpdatePropertyResetEvent;
			MsgEx<SCreateRoleExt>.handler += OnSCreateRoleExtRecieve;
            MsgEx<SExistName>.handler += OnSExistNameRecv;
            MsgEx<SPack>.handler += OnSPackRecv;
            MsgEx<SResets>.handler += OnSResetsRecv;

            //引导消息处理
            MsgEx<SAllGuides>.handler += OnSGuidesRecv;
            MsgEx<SGuideComplete>.handler += OnSGuideCompleteRecv;

            // 处理每日每物品出产上限的服务器推送
            MsgEx<SItemDayMaxOutput>.handler += OnSItemDayMaxOutout;
            // SChangeSex is subscribed twice, to OnChangeSex and to OnSChangeSex, so one message
            // runs both: the first sets Sex, the second sets Sex again and also marks ChangeFlag
            // and raises SChangeSexEvent.
            MsgEx<SChangeSex>.handler += OnChangeSex;
            GuideMgr.Instance.Init();
            // The recovery interval is read from constant config 30012 as minutes and stored in
            // seconds. For example, a content of "6" gives 360. int.Parse throws if the content is
            // not an integer.
            MsgEx<SChangeSex>.handler += OnSChangeSex;
            //军令恢复
            EnergyUpdateDuration = int.Parse(CfgGenericity<cfg.Consts>.Get(30012).content) * 60; //分钟转为秒
        }

        /// <summary>
        /// Only sends the request. The answer comes back through OnSExistNameRecv, which forwards
        /// it to OnSExistName subscribers.
        /// </summary>
        public void CheckExistName(string name)
        {
            CExistName msg = new CExistName();
            msg.SetData(new GameServer.Proto.Protocol.LoginExt.CExistName() { Name = name });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 军令是否足够消耗
        /// </summary>
        /// <param name="costJunLing"></param>
        /// <returns></returns>
        public bool CheckJunLingCost(int costJunLing)
        {
            // Returns true when current energy is at least the cost, so an exact match passes: 10
            // energy against a cost of 10 gives true.
            int energy = Singleton<RoleMgr>.Instance.JunLing;
            if (energy < costJunLing)
                return false;
            return true;
        }

        /// <summary>
        /// 获取货币界面上显示的货币文本
        /// </summary>
        /// <returns></returns>
        public string GetMoneyText()
        {
            // Food is read into a long so that the division below cannot overflow.
            long money = _propertys[(int)RolePropertysType.ROLE_PROP_FOOD];    //粮食数
            // Large amounts are shown in units of ten thousand through string 10033. For example,
            // 2,345,678 passes 234, while exactly 1,000,000 is still shown as "1000000".
            if (money > 1000000)
            {
                return Utils.GetString(10033, money / 10000);
            }
            return money.ToString();
        }

        /// <summary>
        /// Builds a name from three config tables by picking a random id from 1 to each table's
        /// count. This assumes each table's ids are numbered in sequence from 1.
        /// </summary>
        public string GetRandomName()
        {
            int iName1Count = CfgGenericity<Name1Cfg>.GetAll().Count;
            int iName2Count = CfgGenericity<Name2Cfg>.GetAll().Count;
            int iName3Count = CfgGenericity<Name3Cfg>.GetAll().Count;
            // Each lookup draws a random id between 1 and the table count plus one. Whether that
            // upper bound is included depends on Utils.Random.
            string name1 = cfg.Name1Cfg.Get(Utils.Random(1, iName1Count + 1)).content;
            string name2 = cfg.Name2Cfg.Get(Utils.Random(1, iName2Count + 1)).content;
            string name3 = cfg.Name3Cfg.Get(Utils.Random(1, iName3Count + 1)).content;

            // The third part is appended only when the second part has at most one character, so
            // names keep a similar length.
            string kk = name1 + name2 + ((name2.Length <= 1) ? name3 : string.Empty);
            return kk;
        }
        
        #region 等级和战力

        /// <summary>
        /// Every 2000 fighting power makes one small level, and every 10 small levels make one big
        /// level.
        /// </summary>
        private const int ZhanLiPerSLevel = 2000;
        private const int ZhanLiPerBLevel = 10;

        /// <summary>
        /// 根据战力计算小等级、大等级以及当前小等级内的进度
        /// </summary>
        public void GetLevelFromZhanLi(int iZhanLi, ref int sLevel, ref int bLevel, ref float percent)
        {
            // Worked example for 45300: GetLevel gives 22, bLevel is 22/10 = 2 and sLevel is 22%10
            // = 2. The remainder is 45300 % 20000 = 5300, then 5300 % 2000 = 1300, so percent is
            // 0.65.
            sLevel = GetLevel(iZhanLi);
            bLevel = sLevel / ZhanLiPerBLevel;
            sLevel = sLevel % ZhanLiPerBLevel;
            // Taking the remainder by 20000 first does not change the result, because 20000 is a
            // multiple of 2000. The final remainder is the progress inside the current small
            // level.
            int remain = iZhanLi % (ZhanLiPerSLevel * ZhanLiPerBLevel) % ZhanLiPerSLevel;
            percent = remain / (float)ZhanLiPerSLevel;
        }

        private int GetLevel(int iZhanLi)
        {
            return iZhanLi / ZhanLiPerSLevel;
        }

        public int GetLevel()
        {
            return GetLevel(GetZhanli());
        }

        /// <summary>
        /// Highest fighting power that still belongs to the given levels. For example, sLevel 2 and
        /// bLevel 2 give (20 + 3) × 2000 − 1 = 45999, one below the 46000 that begins the next
        /// small level.
        /// </summary>
        public int GetLevelMaxZhanli(int sLevel, int bLevel)
        {
            return (bLevel * ZhanLiPerBLevel + (sLevel + 1)) * ZhanLiPerSLevel - 1;
        }

        public string GetTileLevelSprText(int sLevel)
        {
            string spr = string.Empty;
            // Builds a sprite name by prefixing "Z" to the small level, so 3 becomes "Z3".
            spr = "Z" + sLevel.ToString();
            return spr;
        }

        public string GetTileSprText(int bLevel)
        {
            string spr = string.Empty;
            // Big-level values are cast to PlayerLevelType. A value with no case logs an error and
            // falls back to "XinShou".
            switch ((PlayerLevelType)bLevel)
            {
                case PlayerLevelType.XinShou:
                    spr = "XinShou";
                    break;
                case PlayerLevelType.ChengZhu:
                    spr = "ChengZhu";
                    break;
                case PlayerLevelType.ZhouMu:
                    spr = "ZhouMu";
                    break;
                case PlayerLevelType.ZhuHou:
                    spr = "ZhuHou";
                    break;
                case PlayerLevelType.WangHou:
                    spr = "WangHou";
                    break;
                case PlayerLevelType.BaWang:
                    spr = "BaWang";
                    break;
                default:
                    UnityEngine.Debug.LogError("--->UITitlePanel.GetTileSprText.PlayerType ERROR! bLevel: " + bLevel);
                    spr = "XinShou";
                    break;
            }
            return spr;
        }

        /// <summary>
        /// 当前阵型中所有武将的战力之和
        /// </summary>
        public int GetZhanli()
        {
            // Adds the FightingPower value of each hero placed in the current formation.
            int zhanLi = 0;
            foreach (Troop troop in FormationMgr.Instance.GetFormation().Troops)
            {
                HeroInfo hero = HeroMgr.Instance.GetHero(troop.HeroId);
                // On the first troop whose hero cannot be found, it logs the id and returns the
                // sum collected up to that point.
                if (hero == null)
                {
                    GameDebug.LogError("--------------------hero is NULL,heroId: " + troop.HeroId);
                    return zhanLi;
                }
                zhanLi += (int)hero.getValue(ArmyPropertyType.FightingPower);
            }
            return zhanLi;
        }

        /// <summary>
        /// 勇武过关
        /// </summary>
        public void Stage()
        {
            // Sets DailyPassTime to zero on every stage of both the normal and the difficult
            // chapters. A ResetType whose name matches can reach it through BackUpReset.
            ChapterMgr mgr = Singleton<ChapterMgr>.Instance;

            var norChapter = mgr.NormalChapters;
            var normalStages = norChapter.SelectMany(item => item.Value.Stages);
            var diffcutChapters = mgr.DifficultChapter;
            var diffcutStages = diffcutChapters.SelectMany(item => item.Value.Stages);

            // Union merges the two stage sequences and drops pairs that compare equal, so each
            // stage entry is reset once.
            var stages = normalStages.Union(diffcutStages);
            foreach(var data in stages)
            {
                data.Value.DailyPassTime = 0;
            }
        }

        /// <summary>
        /// 重置好友可领取军令状态
        /// </summary>
        public void SendFriends()
        {
            // Marks every friend as able to send energy again.
            Singleton<Friend.FriendMgr>.Instance.AllFriends.ForEach(s => s.CanRecvJunLing = true);
        }

        /// <summary>
        /// 战役
        /// </summary>
        public void ZhanYi()
        {
            ChapterMgr mgr = Singleton<ChapterMgr>.Instance;
            mgr.ResetZhanYi();
        }


        /// <summary>
        /// 恢复固定刷新
        /// </summary>
        private void HandleRoleResetsPropertyChanged(int propertyId, int propertyValue)
        {
            var roleProperty = (EnumResetType)propertyId;
            switch (roleProperty)
            {
                case EnumResetType.JJC_CHANCES_PURCHASE_TIMES:
                    return;
            }
        }

        /// <summary>
        /// Rebuilds the per-item daily output limits. A message with null Items leaves an empty
        /// dictionary rather than null.
        /// </summary>
        private void OnSItemDayMaxOutout(SItemDayMaxOutput msg)
        {
            ItemDayMaxOutouts = new Dictionary<int, int>();
            if (msg.Items != null)
            {
                foreach (KeyValuePair<int, int> kvp in msg.Items)
                {
                    ItemDayMaxOutouts.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// 恢复属性改变
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="propertyValue"></param>
        private void HandleRolePropertyChanged(int propertyId, int propertyValue, int deltaValue)
        {
            // Casts the id to RolePropertysType and notifies listeners for the currencies and
            // stats the UI shows. Ids without a case are only logged.
            var roleProperty = (RolePropertysType)propertyId;
            switch (roleProperty)
            {
                case RolePropertysType.ROLE_PROP_CRYSTAL:
                    // The EventCenter event is sent inside the RoleEvent null check. As a result,
                    // DiamondChange, ExpChange, EnergyChange, LevelChange and CrystalChange events
                    // go out only while a matching RoleEvent listener is attached.
                    if (RoleEvent.YuanbaoChanged != null)
                    {
                        RoleEvent.YuanbaoChanged(propertyValue);
                        DisPatchProChangeEvent(eEvent.DiamondChange, propertyValue, deltaValue);
                    }
                    return;
                case RolePropertysType.ROLE_PROP_GOLD:
                    if (RoleEvent.JinBiChanged != null)
                    {
                        RoleEvent.JinBiChanged(propertyValue);
                    }
                    return;
                case RolePropertysType.ROLE_PROP_EXPERIENCE:
                    if (RoleEvent.ExpChanged != null)
                    {
                        RoleEvent.ExpChanged(propertyValue);
                        DisPatchProChangeEvent(eEvent.ExpChange, propertyValue, deltaValue);
                        //经验值发生变化
                    }
                    return;
                case RolePropertysType.ROLE_PROP_ENERGY:
                    if (RoleEvent.JunLingChanged != null)
                    {
                        RoleEvent.JunLingChanged(propertyValue);
                        DisPatchProChangeEvent(eEvent.EnergyChange, propertyValue, deltaValue);
                        //军令发生变化
                    }
                    return;
                case RolePropertysType.ROLE_PROP_LEVEL:
                    if (RoleEvent.LevelChanged != null)
                    {
                        RoleEvent.LevelChanged(propertyValue);
                        DisPatchProChangeEvent(eEvent.LevelChange, propertyValue, deltaValue);
                        // Besides notifying, a level change records its time and reports
                        // ROLE_LEVEL_UP to the SDK, again only when LevelChanged has a listener.
                        RoleLevelUpTime = ConvertDataTimeHelper.ConvertDataTimeLong(System.DateTime.Now);
                        BaseSdkHelper.GetInstance().SubmitGameRole((int)SumbitGameRoleState.ROLE_LEVEL_UP);
                    }
                    break;
                case RolePropertysType.ROLE_PROP_FOOD:
                    if (RoleEvent.FoodChanged != null)
                    {
                        RoleEvent.FoodChanged(propertyValue);
                        DisPatchProChangeEvent(eEvent.CrystalChange, propertyValue, deltaValue);
                    }
                    return;
                case RolePropertysType.ROLE_PROP_SILVER:
                    if (RoleEvent.YinBiChanged != null)
                    {
                        RoleEvent.YinBiChanged(propertyValue);
                    }
                    return;
                case RolePropertysType.ROLE_PROP_HUIZHANG:
                    if (RoleEvent.HuiZhangChanged != null)
                    {
                        RoleEvent.HuiZhangChanged(propertyValue);
                    }
                    return;
                case RolePropertysType.ROLE_PROP_HAMMER:
                    if (RoleEvent.ChuiZiChanged != null)
                    {
                        RoleEvent.ChuiZiChanged(propertyValue);
                    }
                    return;

                default:
                    // Properties without a dedicated notification are still stored by the caller;
                    // this only logs them.
                    GameDebug.Log("RoleMgr.HandleRolePropertyChanged. Property: " + propertyId + ",value: " + propertyValue);
                    return;
            }
        }

        /// <summary>
        /// Wraps the new value and the delta in a RoleProDataStruct, so EventCenter listeners get
        /// both.
        /// </summary>
        private void DisPatchProChangeEvent(eEvent type, int propertyValue, int deltaValue)
        {
            RoleProDataStruct data;
            data = new RoleProDataStruct();
            data.propertyValue = propertyValue;
            data.deltaValue = deltaValue;
            Singleton<EventCenter>.Instance.DispatchEvent(type, data);
        }
        #endregion 等级和战力

        #region 屏幕切换

        /// <summary>
        /// 跳转到主场景
        /// </summary>
        private void LoadMainScene()
        {
            // Shows the loading panel, then clears any earlier group load before queuing the
            // scene, so only this scene task is in the group.
            ViewManager.GetInstance().ShowView<LoadingPanel>(-1, false);
            LoadMgr.Instance.ClearLoadGroup();
            LoadTask loader = new LoadTask
            {
                resource = Utils.GetString(StringsConst.MAIN_SCENE_NAME),
                type = LoadTask.ResType.Scene,
                percent = 100,
                onError = OnLoadMainSceneError,
                onLoaded = OnMainSceneLoaded
            };
            LoadMgr.Instance.AddGroupLoad(loader);
            // The parameterless OnMainSceneLoaded finishes the transition. It unsubscribes itself
            // when called, so repeated scene loads do not stack handlers.
            LoadMgr.Instance.OnGroupLoadFinished += OnMainSceneLoaded;
            LoadMgr.Instance.StartGroupLoad();
        }

        private void OnLoadMainSceneError(string strPath, object obj, object context)
        {
            GameDebug.LogError("RoleMgr.Load Main Scene Error! path: " + strPath);
        }

        /// <summary>
        /// Per-task load callback with no effect. The real work happens in the parameterless
        /// overload attached to OnGroupLoadFinished.
        /// </summary>
        private void OnMainSceneLoaded(string strPath, object obj, object context)
        {
           
        }

        /// <summary>
        /// 在战斗中出现错误
        /// </summary>
        public void HandleInBattleError()
        {
            // After a battle error the client recovers by reloading the main scene, with the same
            // loading panel and follow-up as a normal entry.
            LoadMainScene();
        }

        #endregion 屏幕切换


        public void Update()
        {

        }

        #region 监听 服务器的消息

        /// <summary>
        /// For each reset the server reports, it calls the public method of this class named after
        /// that reset type.
        /// </summary>
        private void OnSResetsRecv(SResets msg)
        {
            foreach(var kv in msg.Results)
            {
                BackUpReset(kv.Key);
            }
        }

        /// <summary>
        /// Reflection lookup: the enum name, or the part after its last dot, must match a public
        /// instance method here. That method must take no parameters, because Invoke passes null as
        /// the argument list. A name with no matching method is skipped silently.
        /// </summary>
        private void BackUpReset(ResetType type)
        {
            // LastOrDefault gives the whole name when there is no dot. The null branch is only
            // reached for an empty sequence.
            string propName = type.ToString().Split('.').LastOrDefault();
            if(propName == null)
            {
                return;
            }
            // GetMethod searches public methods by exact, case-sensitive name. A parameterless
            // Stage, SendFriends or ZhanYi method here can be reached only by a ResetType member
            // with exactly that name.
            var reset = this.GetType().GetMethod(propName);
            if(reset != null)
            {
                reset.Invoke(this, null);
            }
        }
        #endregion
        #region 角色监听消息处理函数

        /// <summary>
        /// Handles the full login snapshot. Role data is applied first, so time, properties and
        /// resets exist before the other managers load their parts.
        /// </summary>
        private void OnSPackRecv(SPack msg)
        {
            GameDebug.Log(Utils.GetColorLog("OnSPackRecv Begin!", Color.yellow));
            // Also sets LoginTime and the reset times, which the energy timer and ServerTime
            // depend on.
            RoleDataDel(msg.RoleData);
            //初始化引导
            OnSGuidesRecv(msg.AllGuides);

            JiYiSuo.JiYiSuoMgr.Instance.OnUpdateJiYiData(msg.JiYiData);

            //装备
            EquipmentMgr.Instance.Equipments.Clear();
            // The equipment dictionary is cleared just before loading, so a second pack replaces
            // the equipment list instead of adding to it.
            EquipmentMgr.Instance.OnSAllEquipments(msg.AllEquipments);

            //阵型
            FormationMgr.Instance.OnSFormation(msg.Formation);

            //英雄
            HeroMgr.Instance.OnAllHeros(msg.AllHeroes);

            //副本
            ChapterMgr.Instance.OnSchapterInfoRecieve(msg.ChapterInfo);
            ChapterMgr.Instance.SetOpenSaoDang(msg.OpenSaoDang);
            //好友
            Friend.FriendMgr.Instance.OnSFriendAsk(msg.FriendAsk);
            //好友的详细信息
            Friend.FriendMgr.Instance.OnSAllFriendsInfo(msg.AllFriendsInfo);
            //竞技场
            JJC.JjcMgr.Instance.OnSjjcInfoBase(msg.JjcInfoBase);
            //每日签到次数
            Activities.ActivitiesMgr.Instance.SetCanPickDailyLoginReward(msg.IsDailyRewardPicked);
            // Daily-login, seven-day and gift-exchange reward flags are all handed to
            // ActivitiesMgr from the same pack.
            Activities.ActivitiesMgr.Instance.SetPicked7DaysReward(msg.SvDaysRewardsInfo);
            Activities.ActivitiesMgr.Instance.SetCanPickLiBaoDuiHuanReward(msg.IsLiBaoDuiHuanPicked);
            //每日物品出产上限
            OnSItemDayMaxOutout(msg.DayMaxOutputs);
            //加工厂
            FactoryMgr.Instance.OnSFactoryInfo(msg.FactoryData);
            //背包
            BackpackMgr.Instance.OnSCreateGood(msg.AllGood);
            //赌馆
            Card.DrunkeryMgr.Instance.OnSDrunkeryData(msg.DrunkeryData);
            //任务
            Dungeon.TaskMgr.Instance.OnSTaskGetList(msg.AllTask);
            //婚姻
            MarriageMgr.MarriageMgr.Instance.OnSMarriageAllData(msg.AllMarriage);
            //公会
            ClanMgr.Instance.OnSClanAllData(msg.AllClanData);
            //攻城战
            CBMgr.Instance.OnSCBSelfData(msg.AllCBSelfData);
            //军火商店
            ShopMunitions.ShopMunitions.Instance.OnGetList(msg.AllShopMunitionList);
            //友情商店
            FriendShipMgr.FriendShipMgr.Instance.OnSFriendShipAllData(msg.AllFriendShip);

            //定时器
            _mOnlineCountDownTime = 86400;

            //状态量
            _mLoginInGameComplete = true;
            
            // By now _mLoginInGameComplete is true and the online countdown is set, which allows
            // OnLoginFinished to move on to the main scene or main UI.
            GameDebug.Log(Utils.GetColorLog("OnSPackRecv End!", Color.yellow));
        }

        /// <summary>
        /// Copies identity, time, clan and flag fields from RoleData, then replays the embedded
        /// property, reset-time and reset data through the same handlers the live server messages
        /// use.
        /// </summary>
        private void RoleDataDel(RoleData data)
        {
            // Level is written here, but OnRoleInfo later copies data.Propertys over the whole
            // array, so the level slot ends up holding whatever that array carries.
            _roleId = data.Id;
            _roleName = data.Name;
            AvatarId = data.AvatarId;
            Sex = data.Sex;
            Level = data.Lv;
            // Marks the realtimeSinceStartup value paired with the server login time.
            // SystemTimeNow is measured from this point.
            _timeFromStartToLogin = Time.realtimeSinceStartup;
            // The server sends the login time as DateTime ticks.
            LoginTime = new System.DateTime(data.LoginTime);

            #region TimeCost
            //从程序开始运行到抓取军团资料的时间
            TimeSpan useTime = DateTime.Now - RoleMgr.StartGameTime;
            // Wall-clock seconds from StartGameTime to the arrival of role data. ServerTime
            // subtracts this value from realtimeSinceStartup.
            StartToLoginTime = useTime.TotalSeconds;
            #endregion

            #region SociolGroup
            ClanID = data.ClanID;
            ClanLastLeave = data.ClanLastLeave;
            SurplusContriBute = data.SurplusContriBute;
            HisClanContriBute = data.HisClanContriBute;
            ItemsClanSkill = data.ItemsClanSkill;

            // Runs the reset-time handler now, so the energy timer starts as soon as login data
            // arrives.
            OnSRoleResetTime(data.AllResetTime);

            #endregion

            //改名时间等
            ChangeFlag = data.ChangeFlag;

            // Runs after the role's reset times have been stored.
            TimeUtil.ExecutePreAlarmAfterLogin();

            // Wraps the role's properties in an SEmperorInfo, so the property copy and the
            // OnSEmperorInfo subscribers behave as they would for a live emperor-info message.
            OnRoleInfo(new SEmperorInfo
            {
                AllAvatar = data.AllAvatar,
                Avatar = data.AvatarId,
                Info = new EmperorInfo { Propertys = data.Propertys },
                IsAllowChallenge = data.IsAllowChallenge,
                IsShowFormation = data.IsShowFormation
            });



            // Converts the id-to-value dictionary into Reset entries, in the same form a live
            // reset update uses.
            SUpdatePropertyReset msgReset = new SUpdatePropertyReset
            {
                Data = (from s in data.RoleResets select new Reset { Id = s.Key, Val = s.Value }).ToList()
            };
            // Stores the counters in _resets and raises SUpdatePropertyResetEvent, which already
            // includes OnSUpdatePropertyResetEvent because Init subscribed it.
            OnSUpdatePropertyReset(msgReset);
            // Calls the reset-change handler directly as well.
            OnSUpdatePropertyResetEvent(msgReset);
            
            Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().RegisterRoleIdToYouMeng(_roleId);
        }

        private void OnSExistNameRecv(SExistName msg)
        {
            if (OnSExistName != null)
                OnSExistName(msg);
        }

        /// <summary>
        /// Forwards the creation result, then records the creation time locally and reports role
        /// creation to the SDK.
        /// </summary>
        private void OnSCreateRoleExtRecieve(SCreateRoleExt msg)
        {
            if (OnSCreateRoleExt != null)
                OnSCreateRoleExt(msg);

            // This time is kept in PlayerPrefs as text, and Init reads it back on the next start.
            RoleCreatTime = ConvertDataTimeHelper.ConvertDataTimeLong(System.DateTime.Now);
            // The old key is removed before the new value is written, and Save flushes it to
            // storage right away.
            UnityEngine.PlayerPrefs.DeleteKey("RoleCreatTime");
            UnityEngine.PlayerPrefs.SetString("RoleCreatTime", RoleCreatTime.ToString());
            UnityEngine.PlayerPrefs.Save();
            

            BaseSdkHelper.GetInstance().SubmitGameRole((int)SumbitGameRoleState.ROLE_CRETAE);
        }
                
        /// <summary>
        /// Writes each reset value into its slot and then notifies subscribers. A null Data list
        /// skips the writes but still raises the event.
        /// </summary>
        private void OnSUpdatePropertyReset(SUpdatePropertyReset msg)
        {
            // Each Id is used as an index into _resets, so an id at or beyond the EnumResetType
            // count throws.
            if (msg.Data != null)
                msg.Data.ForEach(s => { _resets[s.Id] = s.Val; });

            if (SUpdatePropertyResetEvent != null)
                SUpdatePropertyResetEvent(msg);
        }

        /// <summary>
        /// Reads msg.Data without a null check, so it expects a message with a non-null list.
        /// </summary>
        private void OnSUpdatePropertyResetEvent(SUpdatePropertyReset msg)
        {
            for (int i = 0, n = msg.Data.Count; i < n; i++)
            {
                HandleRoleResetsPropertyChanged(msg.Data[i].Id, msg.Data[i].Val);
            }
        }

        private void OnCloseSession()
        {
        }

        /// <summary>
        /// Only integer properties are applied; the bool, long and string lists are checked but not
        /// used.
        /// </summary>
        void OnUpdateRoleProperty(SUpdateRoleProperty data)
        {
            if (data.ListBool != null)
            {
            }
            if (data.ListInt != null)
            {
                foreach (PropertyInt prop in data.ListInt)
                {
                    // The old value is read before the overwrite so that the delta can be passed
                    // on. For example, food going from 100 to 130 reports 130 with a delta of 30.
                    int iOldVal = _propertys[prop.PropertyId];
                    int iNewVal = prop.Value;
                    _propertys[prop.PropertyId] = iNewVal;

                    // Listeners run after the array is updated, so any property read made by a
                    // listener already sees the new value.
                    HandleRolePropertyChanged(prop.PropertyId, prop.Value, iNewVal - iOldVal);
                }
            }
            if (data.ListLong != null)
            {
            }
            if (data.ListString != null)
            {
            }
        }

        //角色属性初始化
        private void OnRoleInfo(SEmperorInfo msg)
        {
            // Copies properties position by position. A shorter server array leaves the higher
            // slots unchanged; a longer one throws.
            for (int i = 0; i < msg.Info.Propertys.Length; i++)
            {
                _propertys[i] = msg.Info.Propertys[i];
            }
            if (OnSEmperorInfo != null)
            {
                OnSEmperorInfo(msg);
            }
        }
        #endregion 角色监听消息处理函数

        #region 界面显示

        /// <summary>
        /// Runs when login finishes. Only the real-role path that finds the login pack missing
        /// returns early; every other path reports ROLE_ENTER_GAME to the SDK.
        /// </summary>
        private void OnLoginFinished()
        {
            Singleton<AudioMgr>.Instance.StopLoginMusic();
            // A role id of 0 means no role data was received, so a demo battle starts instead.
            if (Singleton<RoleMgr>.Instance._roleId == 0)
            {
                Battle.Battle.StartDemoBattle();
            }
            else if (!Singleton<BattleMgr>.Instance.IsBattleStarted())
            {
                // The pack never arrived: it shows the role id and name in an error notice and
                // stops without loading a scene.
                if (!_mLoginInGameComplete)
                {
                    string error = "账号初始化同步数据出错, 角色Id： " + RoleId + ",角色名： " + RoleName;
                    List<string> list = new List<string>();
                    list.Add(error);
                    Common.ShowMany(list);
                    return;
                }
                else
                {
                  

                    // New users go straight to the main UI without the scene load. Returning users
                    // go through LoadMainScene and its loading panel.
                    if (OnlineMgr.Ins.IsNewUser)
                    {
                        ViewManager.GetInstance().ShowView<MainUIPanel>(-1, null, false);
                    }
                    else
                    {
                        LoadMainScene();
                    }
                }
            }

            // Reached after the demo battle, after an already started battle, and after either
            // main-entry path.
            BaseSdkHelper.GetInstance().SubmitGameRole((int)SumbitGameRoleState.ROLE_ENTER_GAME);
        }

        /// <summary>
        /// Group-load completion handler for the main scene. It unsubscribes first, so it runs once
        /// per LoadMainScene call.
        /// </summary>
        private void OnMainSceneLoaded()
        {
            // Overload resolution chooses this parameterless method because of the delegate type
            // of OnGroupLoadFinished.
            LoadMgr.Instance.OnGroupLoadFinished -= OnMainSceneLoaded;
            ViewManager.GetInstance().Destroy<LoadingPanel>();
          
            ViewManager.GetInstance().ShowView<MainUIPanel>(-1, null, false);
            Main.GetMainCameraOriginalPos();

            // Server data is requested only once the main UI is showing.
            RequestServerData();


            // If a battle is in progress, every view except the main panel is destroyed.
            if (BattleMgr.Instance.IsBattleStarted())
            {
                ViewManager.Ins.DestroyWithoutMainPanel();
            }
        }

        /// <summary>
        /// 从服务器要请求的数据
        /// </summary>
        private void RequestServerData()
        {
            // Asks DungeonMgr for its list right after entering the main scene.
            Dungeon.DungeonMgr.Instance.CGetList();
        }

        #endregion 界面显示

        #region 军令
        //上线5分钟倒计时，由于涉及到快速上下线问题，所以定时器变更为总的在线时间为基础，避免倒计时逻辑复杂。
        public int OnlineCountDownTime
        {
            // Set to 86400 when the login pack arrives; nothing shown here changes it afterwards.
            get { return _mOnlineCountDownTime; }
        }
        #endregion

        #region Util
        /// <summary>
        /// 检测货币是否足够扣
        /// </summary>
        /// <param name="currencyType"></param>
        /// <param name="currencyCost"></param>
        /// <returns></returns>
        public bool CheckCurrencyEnough(RolePropertysType currencyType, int currencyCost)
        {
            // Compares the amount in the given property slot with the cost. An equal amount counts
            // as enough.
            return _propertys[(int)currencyType] >= currencyCost;
        }
        #endregion Util

        /// <summary>
        /// Only sends the creation request. The reply arrives in OnSCreateRoleExtRecieve.
        /// </summary>
        public void CreateRole(GameServer.Proto.Protocol.LoginExt.CCreateRoleExt dat)
        {
            CCreateRoleExt msg = new CCreateRoleExt();
            msg.SetData(dat);
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// Empties the three name tables. After this, GetRandomName sees counts of zero, and its
        /// lookups depend on what Name1Cfg.Get returns for a missing id.
        /// </summary>
        public void ReleaseNameCfg()
        {
            cfg.CfgGenericity<cfg.Name1Cfg>.GetAll().Clear();
            cfg.CfgGenericity<cfg.Name2Cfg>.GetAll().Clear();
            cfg.CfgGenericity<cfg.Name3Cfg>.GetAll().Clear();
        }

        /// <summary>
        /// 返回从本等级到下一等级的经验百分比
        /// </summary>
        public float GetExpPercent()
        {
            // Looks up the experience needed for the current level. Level must have a
            // RoleUpLevelCfg entry.
            RoleUpLevelCfg upLevelCfg = CfgGenericity<RoleUpLevelCfg>.Get(Level);
            // Float division, so 150 out of 600 gives 0.25. A config Exp of 0 produces Infinity or
            // NaN, not an exception.
            return (float)Exp / (float)upLevelCfg.Exp;
        }

        #region Properties
        public int Exp
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_EXPERIENCE]; }
            set { _propertys[(int)RolePropertysType.ROLE_PROP_EXPERIENCE] = value; }
        }

        public int Level
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_LEVEL]; }
            set { _propertys[(int)RolePropertysType.ROLE_PROP_LEVEL] = value; }
        }

        public long RoleId
        {
            get { return _roleId; }
            set { _roleId = value; }
        }

        public string RoleName
        {
            get { return _roleName; }
            set { _roleName = value; }
        }

        /// <summary>
        /// VIP等级
        /// </summary>
        public int VipLevel
        {
            get
            {
                return _propertys[(int)RolePropertysType.ROLE_PROP_VIP];
            }
            set
            {
                _propertys[(int)RolePropertysType.ROLE_PROP_VIP] = value;
            }
        }

        /// <summary>
        /// 总共支付的元宝数目
        /// </summary>
        public int TotalPay
        {
            get
            {
                return _propertys[(int)RolePropertysType.ROLE_PROP_TOTAL_PAY_IN];
            }
        }

        public int Yuanbao
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_CRYSTAL]; }
        }

        /// <summary>
        /// The stored food value is an int and is widened to long here.
        /// </summary>
        public long LiangShi
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_FOOD];}
        }

        public long LiangShiMax
        {
            get { return _propertys[(int)RolePropertysType.ROLE_PROP_FOOD_MAX]; }
        }

        public int ZhanYiTimes
        {
            get { return _resets[(int)EnumResetType.ZHAN_YI_TIMES]; }
        }
         
        #endregion Properties

        public static DateTime StartGameTime { get; set; }

        public DateTime LoginTime { get; set; }

        public double StartToLoginTime { get; set; }

        /// <summary>
        /// Estimates server time as LoginTime plus the truncated whole seconds of
        /// realtimeSinceStartup minus StartToLoginTime. The energy timer measures its remaining
        /// time against this value.
        /// </summary>
        public DateTime ServerTime
        {
            get
            {
                //时间估计公式
                return LoginTime + new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - StartToLoginTime));
            }
        }

        public DateTime LastJunLingUpdateTime
        {
            get { return mLastJunLingUpdateTime; }
        }

        #region SociolGroup
        public long ClanID
        {
            get;
            set;
        }

        public long ClanLastLeave
        {
            get;
            set;
        }

        public int SurplusContriBute
        {
            get;
            set;
        }

        public int HisClanContriBute
        {
            get;
            set;
        }

        public Dictionary<int, int> ItemsClanSkill
        {
            get;
            set;
        }
        #endregion

        public int ChangeFlag
        {
            get;
            set;
        }

        #region 军令相关

        public int FightValue
        {
            get
            {
                return _mFightValue;
            }
            set
            {
                _mFightValue = value;
            }
        }

        /// <summary>
        /// Maps a currency property id to its sprite name. For example, ROLE_PROP_ENERGY gives
        /// "GuangQiaLingPai".
        /// </summary>
        public string GetHuoBiSprite(int type)
        {
            string path = string.Empty;
            var huoBi = (RolePropertysType)type;
            switch (huoBi)
            {
                case RolePropertysType.ROLE_PROP_CRYSTAL:
                    path = "YuanBao";       //元宝(钻石)
                    break;
                case RolePropertysType.ROLE_PROP_SILVER:
                    path = "YinBi";         //银币
                    break;
                case RolePropertysType.ROLE_PROP_GOLD:
                    path = "JinBi";         //金币
                    break;
                case RolePropertysType.ROLE_PROP_DIAMOND:
                    path = "ZuanShi";       //钻石
                    break;
                case RolePropertysType.ROLE_PROP_HONOR:
                    path = "MingWang";      //名望
                    break;
                case RolePropertysType.ROLE_PROP_FOOD:
                    path = "LiangShi";      //粮食
                    break;
                case RolePropertysType.ROLE_PROP_ENERGY:
                    path = "GuangQiaLingPai";    //军令
                    break;
                case RolePropertysType.ROLE_PROP_HUIZHANG:
                    path = "HuiZhang";      //勋章
                    break;
                case RolePropertysType.ROLE_PROP_HAMMER:
                    path = "ChuiZi";        //锤子
                    break;
                case RolePropertysType.ROLE_PROP_SOARING:
                    path = "JiFen";        //竞技场积分
                    break;
                // Unknown types log an error and return the empty string.
                default:
                    GameDebug.LogError("--->RoleMgr.GetHuoBiSprite.HuoBi Type ERROR! type: " + huoBi);
                    break;
            }
            return path;
        }

        /// <summary>
        /// Maps a currency property id to its display text through a StringsConst id.
        /// </summary>
        public string GetHuoBiWenZi(int type)
        {
            int stringID;
            string strResult = string.Empty;
            var huoBi = (RolePropertysType)type;
            switch (huoBi)
            {
                case RolePropertysType.ROLE_PROP_CRYSTAL:
                    stringID = StringsConst.HUO_BI_WEN_ZI_YUAN_BAO;
                    break;
                case RolePropertysType.ROLE_PROP_SILVER:
                    stringID = StringsConst.HUO_BI_WEN_ZI_YIN_BI;
                    break;
                case RolePropertysType.ROLE_PROP_GOLD:
                    stringID = StringsConst.HUO_BI_WEN_ZI_JIN_BI;
                    break;
                case RolePropertysType.ROLE_PROP_DIAMOND:
                    stringID = StringsConst.HUO_BI_WEN_ZI_ZUAN_SHI;
                    break;
                case RolePropertysType.ROLE_PROP_HONOR:
                    stringID = StringsConst.HUO_BI_WEN_ZI_MING_WANG;
                    break;
                case RolePropertysType.ROLE_PROP_FOOD:
                    stringID = StringsConst.HUO_BI_WEN_ZI_LIANG_SHI;
                    break;
                case RolePropertysType.ROLE_PROP_ENERGY:
                    stringID = StringsConst.HUO_BI_WEN_ZI_JUN_LING;
                    break;
                case RolePropertysType.ROLE_PROP_HUIZHANG:
                    stringID = StringsConst.HUO_BI_WEN_ZI_HUI_ZHANG;
                    break;
                case RolePropertysType.ROLE_PROP_HAMMER:
                    stringID = StringsConst.HUO_BI_WEN_ZI_CHUI_ZI;
                    break;
                case RolePropertysType.ROLE_PROP_SOARING:
                    stringID = StringsConst.HUO_BI_WEN_ZI_TELVAREL_JI_CHANG_JI_FEN;
                    break;
                // Unknown types log an error and fall back to the YuanBao text, so a caller still
                // receives a string.
                default:
                    stringID = StringsConst.HUO_BI_WEN_ZI_YUAN_BAO;
                    GameDebug.LogError("--->RoleMgr.GetHuoBiWenZi.HuoBi Type ERROR! type: " + huoBi);
                    break;
            }
            strResult = Utils.GetString(stringID);
            return strResult;
        }

        /// <summary>
        /// Returns 0 when the hero cannot be found. For a known hero, the result depends only on
        /// the effect type, not on which hero it is.
        /// </summary>
        public static float GetJiYiAddition(long armyId, EnumJiYiType enumJiYiType)
        {
            HeroInfo hero = HeroMgr.Instance.GetHero(armyId);
            if (hero == null)
                return 0;
            // JiYiSuoMgr keeps one effect value per type.
            return JiYiSuo.JiYiSuoMgr.Instance.GetJiYiEffectByType(enumJiYiType);
        }

        /// <summary>
        /// 获取配合效果加成
        /// </summary>
        /// <param name="heroCfgId">武将配置ID</param>
        /// <param name="propertyType">要增加的属性</param>
        /// <returns>返回30%时，则为0.3</returns>
        public static float GetCombineHeroEffectAddtion(int heroCfgId, ArmyPropertyType propertyType)
        {
            // Adds up the bonus that the other heroes in the formation give to this hero's group
            // for one property, as a fraction.
            HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
            int result = 0;
            // Without a formation, there is no bonus.
            Formation formation = FormationMgr.Instance.GetFormation();
            if (formation == null)
            {
                return result;
            }
            List<Troop> otherHero = new List<Troop>();
            foreach (Troop troop in formation.Troops)
            {
                otherHero.Add(troop);
            }
            // Removes every troop that uses the same config id, so a hero never adds to its own
            // bonus.
            otherHero.RemoveAll(s => s.CfgId == heroCfgId); //先去除自己

            if (otherHero.Count == 0)
            {
                return result;
            }

            // Each remaining troop is counted, so two troops with the same config id both
            // contribute.
            List<int> listCfgId = otherHero.Select(troop => troop.CfgId).ToList(); //获取其它武将id
            foreach (int cfgId in listCfgId)
            {
                HeroCfg otherHeroCfg = CfgGenericity<HeroCfg>.Get(cfgId);

                List<CombineHeroContext> combineHeroContext = otherHeroCfg.CombineHeroContexts;

                foreach (CombineHeroContext context in combineHeroContext)
                {
                    // A context counts only when it targets this hero's GroupId and the requested
                    // property. Each PropertyAdd is cast to int before it is added.
                    if (context.HeroGroupId == heroCfg.GroupId && context.PropertyType == propertyType)
                        result = result + ((int)context.PropertyAdd);
                }
            }

            // Converts the percentage sum to a fraction. For example, contributions of 10 and 20
            // give 30, which becomes 0.3.
            return result / 100f;
        }

        /// <summary>
        /// 判断竞技场购买次数是否达到最大值
        /// </summary>
        /// <param name="buyTimes">已购买竞技场挑战次数</param>
        public bool UptoMaxJjcBuyTimes(int buyTimes)
        {
            // The last config entry marks the purchase limit. If the table is empty, the limit is
            // never reached.
            JjcPurchaseCfg purchaseCfg = CfgGenericity<JjcPurchaseCfg>.AllList.LastOrDefault();

            if (purchaseCfg != null)
            {
                // Only an exact match counts. With a last Id of 10, a buyTimes of 10 returns true,
                // while 9 or 11 return false.
                if (buyTimes == purchaseCfg.Id)
                    return true;
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 扫荡符个数
        /// </summary>
        public int SaoDangFu
        {
            // Counts sweep items in the backpack by their config id.
            get
            {
                int cfgId = cfg.Consts.SaoDangFuCfgId;
                ItemBase saoDangFuItemBase = new ItemBase(cfgId, 0);
                // TryGetValue sets the out variable to null when the item is missing, replacing
                // the placeholder ItemBase, so the check below returns 0.
                BackpackMgr.Instance.Items.TryGetValue(cfgId, out saoDangFuItemBase);
                if (saoDangFuItemBase == null)
                    return 0;
                return saoDangFuItemBase.Count;
            }
        }

        /// <summary>
        /// 当前可扫荡次数
        /// </summary>
        /// <param name="saoDangStageId">当前扫荡关卡ID</param>
        public int GetSaoDangTimes(int saoDangStageId)
        {
            // The number of sweeps is the smallest of three limits: energy, sweep items and the
            // single-sweep cap.
            StageCfg curStageCfg = CfgGenericity<StageCfg>.Get(saoDangStageId);
            int times = JunLing / curStageCfg.cost;
            int times1 = SaoDangFu / ChapterMgr.SaoDangFuCostPerSaoDang;
            // Example: 50 energy at a cost of 6 allows 8, 3 sweep items at 1 per sweep allow 3,
            // and the result is 3 if the cap is at least 3. A stage cost of 0 throws
            // DivideByZeroException.
            return Math.Min(ChapterMgr.SingleMaxSaoDangTimes, Math.Min(times, times1));
        }

        /// <summary>
        /// Checks that energy covers the stage cost multiplied by the number of sweeps; an exact
        /// match is enough.
        /// </summary>
        public bool CheckJunLingEnoughForSaoDang(int saoDangStageId, int saoDangTimes)
        {
            StageCfg curStageCfg = CfgGenericity<StageCfg>.Get(saoDangStageId);
            return JunLing >= saoDangTimes * curStageCfg.cost;
        }

        public bool CheckSaoDangFuEnoughForSaoDang(int saoDangTimes)
        {
            return SaoDangFu >= saoDangTimes * ChapterMgr.SaoDangFuCostPerSaoDang;
        }

        /// <summary>
        /// 修改性别并通知服务器
        /// </summary>
        /// <param name="sex">是否女性</param>
        public void ChangeSex(bool sex)
        {
            // Asking for the current sex does nothing and sends nothing.
            if (Sex == sex)
            {
                return;
            }
            // Sex changes locally before the server answers. The SChangeSex reply sets it again
            // from the server's value.
            Sex = sex;
            Assets.Scripts.NetMsg.Role.CChangeSex msg = new Assets.Scripts.NetMsg.Role.CChangeSex();
            msg.SetData(new GameServer.Proto.Protocol.CChangeSex { NewSex = sex });
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// Server reply to a sex change. A null message is ignored.
        /// </summary>
        void OnSChangeSex(SChangeSex msg)
        {
            if (msg == null)
            {
                return;
            }
            Sex = msg.NewSex;
            // Sets the ChangeSex bit and keeps any other bits already in ChangeFlag.
            ChangeFlag = ChangeFlag | (int)ChangeFlagEnum.ChangeSex;

            if (SChangeSexEvent != null)
            {
                SChangeSexEvent();
            }
        }
        #endregion

        #region 军令恢复

        /// <summary>
        /// The energy cap comes from the RoleUpLevelCfg entry for the current level, which must
        /// exist.
        /// </summary>
        public int GetJunLingLimit()
        {
            int lv = Level;
            cfg.RoleUpLevelCfg roleUpLevelCfg = cfg.RoleUpLevelCfg.Get(lv);
            return roleUpLevelCfg.PowerLimit;
        }

        #endregion

        /// <summary>
        /// Turns clan-related server error codes into alert text. Any code not listed shows the
        /// generic "undefined error" text.
        /// </summary>
        private void OnSErrorCode(SErrorCode msg)
        {
            string strErrorMsg = "未知错误";

            var errorCode = msg.eErrorCode;

            switch (errorCode)
            {
                case EnumErrorCode.ENUM_ERRORCODE_ADDED_CLAN_ERROR_CLAN_MEMBER_OVERTOP:
                    strErrorMsg = "加入失败，公会人数达到上限。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_ERROR_MEMBER_OVERTOP:
                    strErrorMsg = "加入失败，公会人数达到上限。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_ERROR_IN_COOLING:
                    strErrorMsg = "加入失败，加入时间冷却中。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_ERROR_CAN_NOT_ADD:
                    strErrorMsg = "加入失败，公会设置为不允许加入。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_REQ_REJECT:
                    strErrorMsg = "加入失败，等级不满足。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_REQ_CLAN_NOT_EXISTS:
                    strErrorMsg = "加入失败，公会不存在、";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_REQ_EXISTS_CLAN:
                    strErrorMsg = "加入失败，已经有公会。";
                    break;
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_DEFAULT:
                    strErrorMsg = "未知错误";
                    break;
                // An invalid clan level returns before the alert, so no box is shown for it.
                case EnumErrorCode.ENUM_ERRORCODE_ADD_CLAN_INVALID_LEVEL:
                    return;
                default:
                    strErrorMsg = "未定义错误";
                    break;
            }

            AlertBox.Show(strErrorMsg);
        }

        /// <summary>
        /// 玩家升级
        /// </summary>
        /// <param name="msg"></param>
        private void OnSRoleUpLevel(SRoleUpLevel msg)
        {
            // Level-up message from the server.
            RoleUpLevelCfg cfg = CfgGenericity<RoleUpLevelCfg>.Get(msg.LevelTarget);

            // Sends the stored Level value, not msg.LevelTarget, as the LevelChange event
            // argument.
            Singleton<EventCenter>.Instance.DispatchEvent(eEvent.LevelChange, Level);
            CRoleLevelUpContext context = new CRoleLevelUpContext
            {
                OldLevel = msg.LevelSour,
                NewLevel = msg.LevelTarget,
                IsSaoDang = false
            };
            // The modal panel receives both the old and the new level; IsSaoDang is false because
            // this did not come from a sweep.
            ViewManager.GetInstance().ShowModalView<RoleLevelUpPanel>(400, context);
        }

        /// <summary>
        /// 玩家军团战力改变
        /// </summary>
        /// <param name="msg"></param>
        private void OnSRoleChangeFightingPower(SRoleChangeFightingPower msg)
        {
            // Shows how much fighting power changed and in which direction.
            int fightSour = msg.FightingPowerSour;
            int fightTarg = msg.FightingPowerTarget;

            // Only a strictly positive change counts as an increase.
            bool isedit = fightTarg - fightSour > 0;

            // Always the absolute difference. 1200→1500 gives 300 with "增加", 1500→1200 gives 300
            // with "减少", and no change gives 0 with "减少".
            int zhanliA = (isedit ? 1 : -1) * (fightTarg - fightSour);
            var edit = "减少";
            if (isedit)
            {
                edit = "增加";
            }

            String tips = string.Format("指挥官，你部队的战斗力{0}了{1}", edit, zhanliA);

            List<string> tipMsg;
            tipMsg = new List<string>()
                {
                    tips
                };
            Common.ShowMany(tipMsg);
        }

        /// <summary>
        /// Shows the FightValue property, which is set from outside, not recalculated here.
        /// </summary>
        public void OnSRoleFightingPowerChanged()
        {
            string strMessage = string.Format("指挥官，目前你部队的战斗力变为{0}", FightValue);
            List<string> listMsg = new List<string>()
            {
                strMessage
            };
            global::Common.ShowMany(listMsg);
        }

        /// <summary>
        /// 处理服务器的角色次数重置时间
        /// </summary>
        /// <param name="msg"></param>
        private void OnSRoleResetTime(SRoleResetTime msg)
        {
            // Merges the received reset times into AllResetTime, updating existing keys and adding
            // new ones, so keys missing from this message keep their earlier times.
            foreach (KeyValuePair<int, System.DateTime> elm in msg.ResetTime)
            {
                if (AllResetTime.ResetTime.ContainsKey(elm.Key))
                    AllResetTime.ResetTime[elm.Key] = elm.Value;
                else
                    AllResetTime.ResetTime.Add(elm.Key, elm.Value);
            }

            // Once an energy reset time is known, the recovery countdown is restarted from it.
            if (AllResetTime.ResetTime.ContainsKey((int)EnumTimeType.ENERGY_TIME_TYPE))
            {
                DateTime dtLastTime = AllResetTime.ResetTime[(int)EnumTimeType.ENERGY_TIME_TYPE];

                //移除定时器
                CDTimer.RemoveCDTime(Main.Ins.gameObject, "EnergyTimeUpdate");

                // The next recovery is the last recovery time plus the interval, measured against
                // the estimated ServerTime.
                TimeSpan timeSpan = new TimeSpan(0, 0, EnergyUpdateDuration);
                mNextJunLingUpdateTime = dtLastTime + timeSpan;
                mNextJunLingUpdateRemain = mNextJunLingUpdateTime - Singleton<RoleMgr>.Instance.ServerTime;

                // If that time has already passed, the remaining time is folded into a single
                // interval.
                if(mNextJunLingUpdateRemain.TotalSeconds < 0)
                {
                    int iRemainSeconds = (int)mNextJunLingUpdateRemain.TotalSeconds;

                    // In C#, % keeps the sign of the dividend. With an interval of 300 seconds and
                    // a remaining time of -700, the result is -100, and adding 300 below gives
                    // 200. A remaining time of exactly -600 folds to 0.
                    iRemainSeconds %= EnergyUpdateDuration;

                    if(iRemainSeconds < 0)
                    {
                        iRemainSeconds = iRemainSeconds + EnergyUpdateDuration ;
                    }
                    mNextJunLingUpdateRemain = new TimeSpan(0, 0, iRemainSeconds);
                }

                // The named timer is removed before it is added, so at most one energy countdown
                // runs at a time.
                CDTimer.AddCDTime(Main.Ins.gameObject, "EnergyTimeUpdate", (int)mNextJunLingUpdateRemain.TotalSeconds, (t) =>
                {
                    // The tick only updates the remaining time shown on screen, stopping at zero.
                    // The completion callback asks the server to recover energy.
                    if (mNextJunLingUpdateRemain.TotalSeconds <= 0)
                        return;
                    mNextJunLingUpdateRemain -= DTOneSecond;
                },
                () =>
                {
                    // The server's answer is expected to carry a new reset time, which comes back
                    // through OnSRoleResetTime and starts the next cycle.
                    QuestRecoverEnergy();
                });

                //发送事件刷新军令显示时间
                if (OnUpdateResetTimeNenLiang != null)
                {
                    OnUpdateResetTimeNenLiang(mLastJunLingUpdateTime);
                }
            }
        }
        

        #region 前端发给服务器
        /// <summary>
        /// Sends an empty recovery request; the client does not change energy itself.
        /// </summary>
        public void QuestRecoverEnergy()
        {
            Assets.Scripts.NetMsg.Role.CRecoverEnergy msg = new Assets.Scripts.NetMsg.Role.CRecoverEnergy();
            msg.SetData(new GameServer.Proto.Protocol.CRecoverEnergy());
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// Unlike ChangeSex, it sends even when the value is unchanged and does not update Sex
        /// locally.
        /// </summary>
        public void QuestChangeSex(bool bSex)
        {
            Assets.Scripts.NetMsg.Role.CChangeSex msg = new Assets.Scripts.NetMsg.Role.CChangeSex();
            msg.SetData(new GameServer.Proto.Protocol.CChangeSex { NewSex = bSex });
            OnlineMgr.Ins.Send(msg);
        }
        #endregion

        /// <summary>
        /// Runs together with OnSChangeSex for the same message, because Init subscribes both.
        /// </summary>
        public void OnChangeSex(SChangeSex msg)
        {
            Sex = msg.NewSex;
        }

        public void UpdateItemDayMaxOutout(Dictionary<EnumRewardType, List<AwardItem>> awardItems)
        {

        }

        /// <summary>
        /// 服务器返回引导记录
        /// </summary>
        /// <param name="msg"></param>
        void OnSGuidesRecv(SAllGuides msg)
        {
            // A new dictionary is created on each call, so guides missing from a newer message are
            // dropped.
            GuideInfos = new Dictionary<int, bool>();

            // A null message leaves an empty dictionary, but subscribers are still called with
            // null.
            if (msg != null)
            {
                foreach (var s in msg.Infos)
                {
                    GuideInfos[s.Key] = s.Value;
                }
            }

            if (OnSAllGuides != null)
            {
                OnSAllGuides(msg);
            }
        }

        /// <summary>
        /// 服务器确认引导完成
        /// </summary>
        /// <param name="msg"></param>
        void OnSGuideCompleteRecv(SGuideComplete msg)
        {
            // Requires GuideInfos to exist already, which means SAllGuides or the login pack came
            // first. The indexer adds or overwrites the entry.
            GuideInfos[msg.Id] = msg.IsCompleted;

            if (OnSGuideComplete != null)
            {
                OnSGuideComplete(msg);
            }
        }

        /// <summary>
        /// 客户端通知更新数据
        /// </summary>
        /// <param name="cfgId"></param>
        public void GuideComplete(int cfgId, bool isSaveLocal)
        {
            // Only notifies the server. GuideInfos changes when SGuideComplete comes back.
            Assets.Scripts.NetMsg.Guide.CGuideComplete data = new Assets.Scripts.NetMsg.Guide.CGuideComplete
            {
                Data = new GameServer.Proto.Protocol.Guide.CGuideComplete { Id = cfgId, UserData = isSaveLocal }
            };
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(data);
        }
    }

}
