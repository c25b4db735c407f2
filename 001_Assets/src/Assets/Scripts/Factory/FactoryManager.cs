/*
 * Keeps the client's copy of mine state and handles every mine-related exchange with the game
 * server. Outgoing requests go through the send methods, which wrap a protocol object in a network
 * message and hand it to OnlineMgr. Replies arrive later through the MsgEx handlers that Init
 * subscribes and Release removes. Each reply handler caches the reply, patches the shared
 * SFactoryData snapshot (mine items, hero managers, daily counters) when the reply passes its
 * check, then raises its event for listeners. Helper queries such as the rob-count checks, the
 * manager bonus and the config-id builders read that same snapshot, so they only reflect what the
 * latest replies wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Factory;
using Assets.Scripts.KuangChang;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Factory
{
    /// <summary>
    /// 矿场管理器类
    /// </summary>
    public class FactoryMgr : Singleton<FactoryMgr>
    {
        /// <summary>
        /// 矿场数据信息改变事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactoryData> SFactoryInfoEvent;
        /// <summary>
        /// 矿场数据刷新
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactorySync> SFactorySyncEvent;
        /// <summary>
        /// 升级矿场事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactoryUpgrade> SFactoryUpgradeEvent;
        /// <summary>
        /// 采矿事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactoryHavest> SFactoryHavestEvent;
        /// <summary>
        /// 矿场放置武将事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactoryPlaceHero> SFactoryPlaceHeroEvent;
        /// <summary>
        /// 购买掠夺次数事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SBuyRobTimes> SBuyRobTimesEvent;
        /// <summary>
        /// 获取要掠夺的对象事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SGetFactoryRobee> SGetFactoryRobeeEvent;
        /// <summary>
        /// 获取报仇数据事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SGetRevengerInfo> SGetRevengerInfoEvent;
        /// <summary>
        /// 获取成功掠夺十次事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward> SGetSuccessRobTenTimesRewardEvent;
        /// <summary>
        /// 发起掠夺事件
        /// </summary>
        public event Action<GameServer.Proto.Protocol.Factory.SFactoryRob> SRequestFactoryRobEvent;

        /// <summary>
        /// Each field holds the last accepted reply of its type. All start as new protocol objects,
        /// so the getters below return a non-null object even before the first reply arrives. A
        /// reply that fails its handler's check leaves the previous value in place.
        /// </summary>
        private GameServer.Proto.Protocol.Factory.SFactoryData _mFactoryData = new GameServer.Proto.Protocol.Factory.SFactoryData();
        private GameServer.Proto.Protocol.Factory.SFactorySync _mFactorySyncData = new GameServer.Proto.Protocol.Factory.SFactorySync();
        private GameServer.Proto.Protocol.Factory.SFactoryUpgrade _mFactoryUpgradeData = new GameServer.Proto.Protocol.Factory.SFactoryUpgrade();
        private GameServer.Proto.Protocol.Factory.SFactoryHavest _mFactoryHavestData = new GameServer.Proto.Protocol.Factory.SFactoryHavest();
        private GameServer.Proto.Protocol.Factory.SFactoryPlaceHero _mFactoryPlaceHeroData = new GameServer.Proto.Protocol.Factory.SFactoryPlaceHero();
        private GameServer.Proto.Protocol.Factory.SBuyRobTimes _mFactoryRobTimesData = new GameServer.Proto.Protocol.Factory.SBuyRobTimes();
        private GameServer.Proto.Protocol.Factory.SGetFactoryRobee _mFactoryRobeeData = new GameServer.Proto.Protocol.Factory.SGetFactoryRobee();
        private GameServer.Proto.Protocol.Factory.SGetRevengerInfo _mFactoryRevengerData = new GameServer.Proto.Protocol.Factory.SGetRevengerInfo();
        private GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward _mFactorySuccessRobTenTimesRewardData = new GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward();
        private GameServer.Proto.Protocol.Factory.SFactoryRob _mFactoryRequestRobData = new GameServer.Proto.Protocol.Factory.SFactoryRob();


        /// <summary>
        /// 购买掠夺次数
        /// </summary>
        private const int BaseYuanBao = 50;

        public FactoryMgr()
        {
        }

        /// <summary>
        /// Static, so it is shared across instances and is not cleared by Release.
        /// OnSFactoryUpgrade calls it with the mine's level from any non-null upgrade reply,
        /// whether or not IsSuceess is set.
        /// </summary>
        public static Assets.Scripts.Public.Utils.IntDelegate FactoryLevelDelegate;
        /// <summary>
        /// Subscribes the reply handlers to the static MsgEx dispatch. Because += does not check
        /// for duplicates, calling Init twice without Release in between makes each reply run its
        /// handler twice. Release removes exactly these nine handlers.
        /// </summary>
        public void Init()
        {
            MsgEx<GameServer.Proto.Protocol.Factory.SFactorySync>.handler += OnSFactorySync;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryUpgrade>.handler += OnSFactoryUpgrade;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryHavest>.handler += OnSFactoryHavest;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryPlaceHero>.handler += OnSFactoryPlaceHero;
            MsgEx<GameServer.Proto.Protocol.Factory.SBuyRobTimes>.handler += OnSBuyRobTimes;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetFactoryRobee>.handler += OnSGetFactoryRobee;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetRevengerInfo>.handler += OnSGetRevengerInfo;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward>.handler += OnSGetSuccessRobTenTimesReward;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryRob>.handler += OnSFactoryRob;
        }

        /// <summary>
        /// Takes a full mine snapshot. Unlike the other reply handlers, it is not subscribed in
        /// Init, so it only runs when called directly. A null argument keeps the old snapshot but
        /// still raises SFactoryInfoEvent with it.
        /// </summary>
        public void OnSFactoryInfo(GameServer.Proto.Protocol.Factory.SFactoryData data)
        {
            if (data != null)
            {
                _mFactoryData = data;
                // Marks the heroes in the new manager map as in-factory. This must come after the
                // assignment above, because UpdateManagerStatus walks _mFactoryData rather than
                // its argument.
                UpdateManagerStatus(_mFactoryData.FactoryHeroManager);
            }

            if (SFactoryInfoEvent != null)
            {
                SFactoryInfoEvent(_mFactoryData);
            }
        }

        /// <summary>
        /// 矿场数据
        /// </summary>
        /// <param name="data"></param>
        public void OnSFactorySync(GameServer.Proto.Protocol.Factory.SFactorySync data)
        {
            // A sync reply replaces the whole snapshot rather than patching entries. It does not
            // rerun UpdateManagerStatus, so hero statuses stay as they were.
            if (data != null && data.IsSuceess)
            {
                _mFactorySyncData = data;
                _mFactoryData = _mFactorySyncData.FactoryData;
            }

            // Listeners receive the stored sync object, not the argument. After a null or failed
            // reply, they are handed the last accepted sync instead.
            if (SFactorySyncEvent != null)
            {
                SFactorySyncEvent(_mFactorySyncData);
            }
        }

        /// <summary>
        /// 矿场升级
        /// </summary>
        /// <param name="data"></param>
        public void OnSFactoryUpgrade(GameServer.Proto.Protocol.Factory.SFactoryUpgrade data)
        {
            if (data != null && data.IsSuceess)
            {
                _mFactoryUpgradeData = data;
                // Replaces only the FactoryItems entry keyed by the reply's FactoryIndex; the
                // other mines are untouched.
                _mFactoryData.FactoryItems[_mFactoryUpgradeData.FactoryItem.FactoryIndex] = _mFactoryUpgradeData.FactoryItem;
            }

            if (SFactoryUpgradeEvent != null)
            {
                // Raised with the raw argument, so listeners can receive null or a failed reply
                // and must check it themselves.
                SFactoryUpgradeEvent(data);
            }

            if (FactoryLevelDelegate != null)
            {
                if (data != null)
                {
                    FactoryLevelDelegate(data.FactoryItem.FactoryLevel);
                }
            }
        }

        /// <summary>
        /// 矿场采集
        /// </summary>
        /// <param name="data"></param>
        private void OnSFactoryHavest(GameServer.Proto.Protocol.Factory.SFactoryHavest data)
        {
            if (data != null && data.IsSuceess)
            {
                _mFactoryHavestData = data;
                // Like an upgrade, a harvest replaces only the mine entry at the reply's
                // FactoryIndex.
                _mFactoryData.FactoryItems[_mFactoryHavestData.FactoryItem.FactoryIndex] = _mFactoryHavestData.FactoryItem;
            }

            if (SFactoryHavestEvent != null)
            {
                SFactoryHavestEvent(data);
            }
        }

        /// <summary>
        /// 矿场放置武将
        /// </summary>
        /// <param name="data"></param>
        private void OnSFactoryPlaceHero(GameServer.Proto.Protocol.Factory.SFactoryPlaceHero data)
        {
            if (data != null && data.IsSuceess)
            {
                _mFactoryPlaceHeroData = data;
                //如果一个武将被另外一个武将替换掉，则要修改被替换掉的武将的部分信息
                UpdateManagerStatusAfterPlaceOperation(_mFactoryPlaceHeroData.OldHeroId, _mFactoryPlaceHeroData.NewHeroId);
                // The manager map is swapped in only after the old and new heroes' statuses have
                // been updated from the ids carried in the reply.
                _mFactoryData.FactoryHeroManager = _mFactoryPlaceHeroData.FactoryHeroManager;
            }

            if (SFactoryPlaceHeroEvent != null)
            {
                SFactoryPlaceHeroEvent(data);
            }
        }

        /// <summary>
        /// 购买掠夺次数
        /// </summary>
        /// <param name="data"></param>
        private void OnSBuyRobTimes(GameServer.Proto.Protocol.Factory.SBuyRobTimes data)
        {
            if (data != null && data.IsSuccess)
            {
                _mFactoryRobTimesData = data;
                // The reply's RobTimes overwrites DailyFreeRobTimes rather than adding to it, so
                // the server's value is taken as the new total.
                _mFactoryData.DailyFreeRobTimes = _mFactoryRobTimesData.RobTimes;
            }

            if (SBuyRobTimesEvent != null)
            {
                SBuyRobTimesEvent(data);
            }
        }

        /// <summary>
        /// 得到要掠夺的对象的基本信息
        /// </summary>
        /// <param name="data"></param>
        private void OnSGetFactoryRobee(GameServer.Proto.Protocol.Factory.SGetFactoryRobee data)
        {
            // A null reply and a RobeeId of 0 are both treated as "no opponent matched". The
            // player sees the same notice, an error is logged, and the handler returns without
            // caching or raising SGetFactoryRobeeEvent, so listeners waiting for a target are
            // never called.
            if (data == null)
            {
                string tips = "没有找到匹配的随机掠夺玩家,请稍后再来";
                var infos = new List<string>();
                infos.Add(tips);
                Common.ShowMany(infos);
                GameDebug.LogError("--->FactoryMgr.OnSGetFactoryRobee.data == null");
                return;
            }

            if (data.RobeeId == 0)
            {
                string tips = "没有找到匹配的随机掠夺玩家,请稍后再来";
                var infos = new List<string>();
                infos.Add(tips);
                Common.ShowMany(infos);
                GameDebug.LogError("--->FactoryMgr.OnSGetFactoryRobee.data.RobeeId == 0");
                return;
            }

            _mFactoryRobeeData = data;
            // Each accepted lookup refreshes the remaining free change-target count that
            // CheckChangeRobTimesEnough reads.
            _mFactoryData.DailyFreeChangeRobeeTimes = data.RestChangeRobeeCount;

            GameDebug.Log("--->FactoryMgr.OnSGetFactoryRobee.RobeeId: " + data.RobeeId + ", RobeeName: " + data.RobeeName);

            if (SGetFactoryRobeeEvent != null)
            {
                SGetFactoryRobeeEvent(data);
            }
        }

        /// <summary>
        /// 获取报仇数据
        /// </summary>
        /// <param name="data"></param>
        private void OnSGetRevengerInfo(GameServer.Proto.Protocol.Factory.SGetRevengerInfo data)
        {
            // Only null is filtered before caching; the event still fires with null.
            if (data != null)
            {
                _mFactoryRevengerData = data;
            }

            if (SGetRevengerInfoEvent != null)
            {
                SGetRevengerInfoEvent(data);
            }
        }

        /// <summary>
        /// 获取成功掠夺10次的奖励
        /// </summary>
        /// <param name="data"></param>
        private void OnSGetSuccessRobTenTimesReward(GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward data)
        {
            if (data != null && data.IsSuccess)
            {
                _mFactorySuccessRobTenTimesRewardData = data;
                // Claiming the ten-rob reward resets the local success counter to zero
                // immediately, without waiting for a later sync.
                _mFactoryData.SuccessRobTimes = 0;
            }

            if (SGetSuccessRobTenTimesRewardEvent != null)
            {
                SGetSuccessRobTenTimesRewardEvent(data);
            }
        }

        /// <summary>
        /// 掠夺进度
        /// </summary>
        /// <param name="data"></param>
        private void OnSFactoryRob(GameServer.Proto.Protocol.Factory.SFactoryRob data)
        {
            // Same guard as OnSGetFactoryRobee: null or a zero RobeeId shows a failure notice and
            // returns before the cache, the rob counter or the event are touched.
            if (data == null)
            {
                string tips = "对方数据出错，掠夺失败";
                var infos = new List<string>();
                infos.Add(tips);
                Common.ShowMany(infos);
                GameDebug.LogError("--->FactoryMgr.OnSFactoryRob.data == null");
                return;
            }

            if (data.RobeeId == 0)
            {
                string tips = "对方数据出错，掠夺失败";
                var infos = new List<string>();
                infos.Add(tips);
                Common.ShowMany(infos);
                GameDebug.LogError("--->FactoryMgr.OnSGetFactoryRobee.data.RobeeId == 0");
                return;
            }

            _mFactoryRequestRobData = data;
            // The rob reply carries the remaining daily rob count, which keeps CheckRobTimesEnough
            // current after each rob.
            _mFactoryData.DailyFreeRobTimes = _mFactoryRequestRobData.DailyFreeRobTimes;

            if (SRequestFactoryRobEvent != null)
            {
                SRequestFactoryRobEvent(data);
            }
        }

        /// <summary>
        /// 获取矿场基本数据
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SFactoryData FactoryInfo
        {
            // These getters hand out the cached reply objects themselves, so changing a returned
            // object changes the manager's state.
            get { return _mFactoryData; }
        }

        /// <summary>
        /// 刷新完返回矿场数据
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SFactorySync FactorySyncInfo
        {
            get { return _mFactorySyncData; }
        }

        /// <summary>
        /// 升级矿场返回
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SFactoryUpgrade FactoryUpgradeInfo
        {
            get { return _mFactoryUpgradeData; }
        }

        /// <summary>
        /// 采矿返回
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SFactoryHavest FactoryHavestInfo
        {
            get { return _mFactoryHavestData; }
        }

        /// <summary>
        /// 矿场放置武将返回
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SFactoryPlaceHero FactoryPlaceHeroInfo
        {
            get { return _mFactoryPlaceHeroData; }
        }

        /// <summary>
        /// 购买掠夺次数返回
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SBuyRobTimes FactoryRobTimesInfo
        {
            get { return _mFactoryRobTimesData; }
        }

        /// <summary>
        /// 得到要掠夺的对象
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SGetFactoryRobee FactoryRobeeInfo
        {
            get { return _mFactoryRobeeData; }
        }

        /// <summary>
        /// 报仇数据
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SGetRevengerInfo FactoryRevengerInfo
        {
            get { return _mFactoryRevengerData; }
        }

        /// <summary>
        /// 成功掠夺10次返回
        /// </summary>
        public GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward FactorySuccessRobTenTimesRewardInfo
        {
            get { return _mFactorySuccessRobTenTimesRewardData; }
        }

        /// <summary>
        /// 矿坑管理整体加成
        /// </summary>
        public float FactoryHeroManagerAddition
        {
            get
            {
                // Sums each assigned manager's gold-ore steal property divided by the configured
                // FactoryHeroAddFactor, then divides the total by 100. For example, with a factor
                // of 10, heroes holding 300 and 200 give (30 + 20) / 100 = 0.5. Slots holding hero
                // id 0 are empty and skipped.
                float addition = 0.0f;
                foreach (var item in _mFactoryData.FactoryHeroManager)
                {
                    var hid = item.Value;
                    if (hid != 0)
                    {
                        // The result of GetHero is used without a check, so every nonzero id in
                        // the manager map must be a hero HeroMgr knows.
                        HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(hid);
                        float property = hero.GetHeroProp(ArmyPropertyType.ARMYPROPERTYTYPE_GOLDORESTEALPCT);
                        addition += property / cfg.Consts.FactoryHeroAddFactor;
                    }
                }
                return (addition / 100);
            }
        }

        /// <summary>
        /// 发送刷新矿场请求
        /// </summary>
        /// <param name="request"></param>
        public void GetFactorySyncInfo(GameServer.Proto.Protocol.Factory.CFactorySync request)
        {
            // Every send method rejects a null request before building a message. The answer is
            // not returned here; it arrives later through the matching MsgEx handler.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            Assets.Scripts.NetMsg.factory.CFactorySync msg = new Assets.Scripts.NetMsg.factory.CFactorySync();
            // SetData copies the request into the client's network message type, which OnlineMgr
            // then sends.
            msg.SetData(request);
            // Logs a timestamped request marker; OnOpenKuangChangPenal logs the matching reply
            // marker, so the two lines bracket the round trip.
            GameDebug.Log(Assets.Scripts.Public.Utils.GetColorLog(string.Format("[{0}]《-----矿场请求", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 发送矿场升级请求
        /// </summary>
        /// <param name="request"></param>
        public void UpgradeFactory(GameServer.Proto.Protocol.Factory.CFactoryUpgrade request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The upgrade reply patches one mine in OnSFactoryUpgrade and also feeds
            // FactoryLevelDelegate.
            Assets.Scripts.NetMsg.factory.CFactoryUpgrade msg = new Assets.Scripts.NetMsg.factory.CFactoryUpgrade();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 发送采矿请求
        /// </summary>
        /// <param name="request"></param>
        public void GetFactoryHavest(GameServer.Proto.Protocol.Factory.CFactoryHarvest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The reply is handled by OnSFactoryHavest, which patches only the harvested mine's
            // entry.
            Assets.Scripts.NetMsg.factory.CFactoryHavest msg = new Assets.Scripts.NetMsg.factory.CFactoryHavest();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 发送矿场放置武将请求
        /// </summary>
        /// <param name="request"></param>
        public void PlaceFactoryHero(GameServer.Proto.Protocol.Factory.CFactoryPlaceHero request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The reply's old and new hero ids drive the status changes in
            // UpdateManagerStatusAfterPlaceOperation.
            Assets.Scripts.NetMsg.factory.CFactoryPlaceHero msg = new Assets.Scripts.NetMsg.factory.CFactoryPlaceHero();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 发送购买掠夺次数请求
        /// </summary>
        /// <param name="request"></param>
        public void BuyRobTimes(GameServer.Proto.Protocol.Factory.CBuyRobTimes request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            Assets.Scripts.NetMsg.factory.CBuyRobTimes msg = new Assets.Scripts.NetMsg.factory.CBuyRobTimes();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 得到要掠夺的对象的基本信息
        /// </summary>
        /// <param name="request"></param>
        public void GetFactoryRobee(GameServer.Proto.Protocol.Factory.CGetFactoryRobee request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // If the server finds no target, the reply's RobeeId is 0 and OnSGetFactoryRobee shows
            // a notice instead of raising its event.
            Assets.Scripts.NetMsg.factory.CGetFactoryRobee msg = new Assets.Scripts.NetMsg.factory.CGetFactoryRobee();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        public void GetRevengerInfo(GameServer.Proto.Protocol.Factory.CGetRevengerInfo request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            Assets.Scripts.NetMsg.factory.CGetRevengerInfo msg = new Assets.Scripts.NetMsg.factory.CGetRevengerInfo();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// The reply handler resets SuccessRobTimes to zero when the claim succeeds.
        /// </summary>
        public void GetSuccessRobTenTimesReward(GameServer.Proto.Protocol.Factory.CGetSuccessRobTenTimesReward request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            Assets.Scripts.NetMsg.factory.CGetSuccessRobTenTimesReward msg = new Assets.Scripts.NetMsg.factory.CGetSuccessRobTenTimesReward();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 发起掠夺
        /// </summary>
        /// <param name="request"></param>
        public void RequestRobFacory(GameServer.Proto.Protocol.Factory.CFactoryRob request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // OnSFactoryRob takes the remaining daily rob count from this request's reply.
            Assets.Scripts.NetMsg.factory.CFactoryRob msg = new Assets.Scripts.NetMsg.factory.CFactoryRob();
            msg.SetData(request);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 检查掠夺次数
        /// </summary>
        /// <returns></returns>
        public bool CheckRobTimesEnough()
        {
            // Zero and negative counts both mean no free robs remain. The count is whatever the
            // last buy reply, rob reply or snapshot wrote.
            if (_mFactoryData.DailyFreeRobTimes <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查更换掠夺对象次数
        /// </summary>
        /// <returns></returns>
        public bool CheckChangeRobTimesEnough()
        {
            // True only while at least one free target change is left.
            return _mFactoryData.DailyFreeChangeRobeeTimes > 0;
        }

        /// <summary>
        /// 计算掠夺次数
        /// </summary>
        /// <param name="times"></param>
        /// <returns></returns>
        public int CalcNeedYuanBao(int times)
        {
            // Cost doubles with each purchase, starting at BaseYuanBao for the first: times 1
            // gives 50 * 2^0 = 50, times 2 gives 100, times 3 gives 200. The double is cast to
            // int, so times 0 gives 25 (50 * 0.5), and from times 27 the product exceeds
            // int.MaxValue.
            times--;
            return (int)(BaseYuanBao * Math.Pow(2, times));
        }

        /// <summary>
        /// Mirrors Init handler for handler. Removing a delegate that was never added has no
        /// effect, so calling Release before Init changes nothing.
        /// </summary>
        public void Release()
        {
            MsgEx<GameServer.Proto.Protocol.Factory.SFactorySync>.handler -= OnSFactorySync;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryUpgrade>.handler -= OnSFactoryUpgrade;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryHavest>.handler -= OnSFactoryHavest;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryPlaceHero>.handler -= OnSFactoryPlaceHero;
            MsgEx<GameServer.Proto.Protocol.Factory.SBuyRobTimes>.handler -= OnSBuyRobTimes;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetFactoryRobee>.handler -= OnSGetFactoryRobee;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetRevengerInfo>.handler -= OnSGetRevengerInfo;
            MsgEx<GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward>.handler -= OnSGetSuccessRobTenTimesReward;
            MsgEx<GameServer.Proto.Protocol.Factory.SFactoryRob>.handler -= OnSFactoryRob;
        }

        /// <summary>
        /// 矿场cfg的Id
        /// </summary>
        /// <param name="factoryType"></param>
        /// <param name="factoryIndex"></param>
        /// <param name="factoryLv"></param>
        /// <returns></returns>
        public static int GetFactoryCfgId(EnumFactoryType factoryType, int factoryIndex, int factoryLv)
        {
            // Packs type, index and level into decimal positions: type 2, index 3, level 5 gives
            // 20000 + 3000 + 5 = 23005. The three parts stay separate only while the level is
            // below 1000 and the index below 10.
            return (int)factoryType * 10000 + factoryIndex * 1000 + factoryLv;
        }

        public int GetMineId(int mineIndex, bool isNextLevel = false)
        {
            // Reads the cached sync reply's FactoryData through the singleton, not _mFactoryData.
            // The two are the same object after a sync, but OnSFactoryInfo replaces _mFactoryData
            // without touching the sync copy.
            var factoryInfo = Singleton<FactoryMgr>.Instance.FactorySyncInfo.FactoryData.FactoryItems[mineIndex];
            var factoryType = factoryInfo.FactoryType;
            var factoryLevel = factoryInfo.FactoryLevel;
            // With isNextLevel, mine 2 at level 4 maps to the id for level 5.
            if (isNextLevel) factoryLevel++;
            var id = GetFactoryCfgId(factoryType, mineIndex, factoryLevel);
            return id;
        }
        /// <summary>
        /// 更新矿场管理区域
        /// </summary>
        /// <param name="factoryManagers"></param>
        public void UpdateManagerStatus(Dictionary<Int32, Int64> factoryManagers)
        {
            // Iterates the stored snapshot's manager map, not the factoryManagers argument;
            // OnSFactoryInfo passes that same map, so the two agree there. Each nonzero hero id is
            // set in-factory and its card refreshed. Heroes no longer in the map are not reset
            // here.
            foreach (var item in _mFactoryData.FactoryHeroManager)
            {
                var hid = item.Value;
                if (hid != 0)
                {
                    HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(hid);
                    hero.Status = EnumHeroStatus.ENUMHEROSTATUS_INFACTORY;
                    hero.RefreshCardInfo();
                }
            }
        }

        /// <summary>
        /// 矿场管理武将替换或矿场管理区域武将替换之后，要重新计算被替换掉的矿场管理武将的一些属性
        /// </summary>
        /// <param name="oldHeroId"></param>
        /// <param name="newHeroId"></param>
        public void UpdateManagerStatusAfterPlaceOperation(long oldHeroId, long newHeroId)
        {
            //被替换掉的那个武将
            if (oldHeroId != 0)
            {
                // An id of 0 means no hero on that side, so placing into an empty slot only
                // updates the new hero. The replaced hero goes back to waiting status.
                HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(oldHeroId);
                hero.Status = EnumHeroStatus.ENUMHEROSTATUS_WAITING;
                hero.RefreshCardInfo();
            }
            //新放置的那个武将
            if (newHeroId != 0)
            {
                HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(newHeroId);
                hero.Status = EnumHeroStatus.ENUMHEROSTATUS_INFACTORY;
                hero.RefreshCardInfo();
            }
        }

        /// <summary>
        /// 获取下一个打开的矿场索引
        /// </summary>
        /// <returns></returns>
        public int GetNextOpenFactoryIndex()
        {
            var index = 0;
            // Among mines still at level 0, takes the one with the smallest FactoryIndex. The
            // elements are key/value pairs, so when none qualifies, FirstOrDefault yields a
            // default pair with a null Value and the method returns 0.
            var next = _mFactoryData.FactoryItems.Where(s => s.Value.FactoryLevel == 0).OrderBy(t => t.Value.FactoryIndex).FirstOrDefault();
            if (next.Value != null) index = next.Value.FactoryIndex;
            return index;
        }

        public void OnOpenKuangChangPenal(GameServer.Proto.Protocol.Factory.SFactorySync obj)
        {
            // The handler unsubscribes itself first, so it runs for a single sync reply. It has to
            // be subscribed to SFactorySyncEvent before GetFactorySyncInfo is sent.
            Singleton<FactoryMgr>.Instance.SFactorySyncEvent -= OnOpenKuangChangPenal;
            GameDebug.Log(Assets.Scripts.Public.Utils.GetColorLog(string.Format("[{0}]-----》矿场返回", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));
            // On success, the mine panel is shown and the main UI hidden; otherwise an alert
            // appears and the main UI stays.
            if (obj.IsSuceess)
            {
                ViewManager.GetInstance().ShowView<KuangChangPanel>();
                ViewManager.GetInstance().HideView<MainUIPanel>();
            }
            else
            {
                AlertBox.Show("获取矿场信息失败");
            }
        }

    }
}
