/*
 * Keeps the client-side drunkery state: free-pick counts, the GaoJi countdown, and the loop
 * counters toward a guaranteed high hero. It also holds the cost rules derived from that state.
 * Init resets the counters and subscribes to the SDrunkeryData and SLotteryItems messages. Server
 * replies overwrite the counters and raise SDrunkeryDataEvent, which DrunkeryPanel uses to redraw.
 * PickHero and RequestDrunkeryData send requests; the Calc methods and string helpers read the
 * cached counters plus backpack or role currency for UI display.
 */
using Assets.Scripts.Equipment;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.Statistics;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Drunkery;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Card
{
  public class DrunkeryMgr : Singleton<DrunkeryMgr>
  {
        public event Action<SLotteryItems> SPickHeroEvent;
        public event Action<SDrunkeryData> SDrunkeryDataEvent;

    public const int TenTimePickCount = 10;
    public const int DrunkeryLevel = 1;
    public const int ChuJiTenTimesPickId = 104;
    public const int GaoJiTenTimesPickId = 105;
    public const int GetSuperHeroPerTimes = 10;
    private int _mMaxChuJiDailyPickTimes;
    private int _mSingleDailyPickTimes;
    private int _mGaoJiZheYueFreeTime;
    private int _mChuJiSinglePickLoopTimesPerTen;
    private int _mGaoJiSinglePickLoopTimesPerTen;
    /// <summary>
    /// Static list, replaced wholesale by the item list of each successful pick reply.
    /// </summary>
    private static List<LotteryItem> _mItemList = new List<LotteryItem>();

    public DrunkeryMgr()
    {
    }

    /// <summary>
    /// Handlers are added with +=, so each Init should be paired with a Release; otherwise each
    /// reply is handled once per subscription.
    /// </summary>
    public void Init()
    {
      _mMaxChuJiDailyPickTimes = 0;
      _mSingleDailyPickTimes = 0;
      _mGaoJiZheYueFreeTime = 0;
      _mChuJiSinglePickLoopTimesPerTen = 0;
      _mGaoJiSinglePickLoopTimesPerTen = 0;
      MsgEx<SDrunkeryData>.handler += OnSDrunkeryData;
      MsgEx<SLotteryItems>.handler += OnSPickHero;
    }

    public void Release()
    {
      MsgEx<SLotteryItems>.handler -= OnSPickHero;
      MsgEx<SDrunkeryData>.handler -= OnSDrunkeryData;
    }

    public int GaoJiZheYueFreeTime
    {
      get
      {
        return _mGaoJiZheYueFreeTime;
      }
    }

    public string GaoJiZheYueFreeTimeStrig
    {
      get
      {
        string timeString = Utils.GetTimeString(_mGaoJiZheYueFreeTime);
        return timeString;
      }
    }

    public int SingleDailyPickTimes
    {
      get
      {
        return _mSingleDailyPickTimes;
      }
    }

    public int MaxChuJiDailyPickTimes
    {
      get
      {
        return _mMaxChuJiDailyPickTimes;
      }
    }

    public int ChuJiSinglePickLoopTimesPerTen
    {
      get
      {
        return _mChuJiSinglePickLoopTimesPerTen;
      }
    }

    public int GaoJiSinglePickLoopTimesPerTen
    {
      get
      {
        return _mGaoJiSinglePickLoopTimesPerTen;
      }
    }

    /// <summary>
    /// Sends the pick request tagged with the role id, then records the pick id for recruitment
    /// statistics. Results arrive later through OnSPickHero.
    /// </summary>
    public void PickHero(int pickId, bool isGaoJi, bool isTenTimePick)
    {
      NetMsg.drunkery.CLotteryItems clotteryItems = new NetMsg.drunkery.CLotteryItems();
      GameServer.Proto.Protocol.Drunkery.CLotteryItems data = (GameServer.Proto.Protocol.Drunkery.CLotteryItems) clotteryItems.GetData();
      data.DropId = pickId;
      data.IsGaoJi = isGaoJi;
      data.IsTenTimePick = isTenTimePick;
      data.RoleId = Singleton<RoleMgr>.Instance.RoleId;
      OnlineMgr.Ins.Send((Message) clotteryItems, true, new System.Type[0]);
      Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().RecruitCostStatistics(pickId);
    }

    /// <summary>
    /// On success, SPickHeroEvent fires before the item list and counters are updated, so its
    /// listeners still see the previous counters. The embedded DrunkeryData then goes through
    /// OnSDrunkeryData, which raises SDrunkeryDataEvent. A failed reply is only logged.
    /// </summary>
    public void OnSPickHero(SLotteryItems msg)
    {
      if (!msg.IsSuccess)
      {
        GameDebug.LogError((object) "--->DrunkeryMgr.OnSPickHero Fail!");
      }
      else
      {
                if (SPickHeroEvent != null)
                    SPickHeroEvent(msg);
        _mItemList = msg.Items;
        OnSDrunkeryData(msg.DrunkeryData);
      }
    }

    public void RequestDrunkeryData(GameServer.Proto.Protocol.Drunkery.CDrunkeryData request)
    {
      if (request == null)
        throw new ArgumentNullException("request");
      NetMsg.drunkery.CDrunkeryData drunkeryData = new NetMsg.drunkery.CDrunkeryData();
      drunkeryData.SetData(request);
      OnlineMgr.Ins.Send((Message) drunkeryData, true, new System.Type[0]);
    }

    /// <summary>
    /// An unsuccessful reply is ignored and the previous counters stay in place.
    /// </summary>
    public void OnSDrunkeryData(SDrunkeryData msg)
    {
      if (!msg.IsSuccess)
        return;
      _mMaxChuJiDailyPickTimes = msg.MaxSingleChuJiDailyFreeTimes;
      _mSingleDailyPickTimes = msg.SingleChuJiDailyFreeTimes;
      _mGaoJiZheYueFreeTime = msg.GaoJiZheYueFreeTime;
      _mChuJiSinglePickLoopTimesPerTen = msg.ChuJiSinglePickLoopTimesPerTen;
      _mGaoJiSinglePickLoopTimesPerTen = msg.GaoJiSinglePickLoopTimesPerTen;
      if (SDrunkeryDataEvent != null)
            SDrunkeryDataEvent(msg);
    }

    /// <summary>
    /// GaoJi costs GaoJiZheYueSingleCost while the countdown is positive and 0 once it has run out.
    /// Non-GaoJi costs 0 while daily free picks remain and ChuJiZheYueSingleCost after that.
    /// IsEnough compares the amount from CalcHaveAmount against that cost.
    /// </summary>
    public CostAndIsEnough CalcSingleCostAndCheckIsEnough(bool isGaoJi)
    {
      int num1 = 0;
      bool flag = false;
      if (isGaoJi)
      {
        int gaoJiZheYueFreeTime = Singleton<DrunkeryMgr>.Instance.GaoJiZheYueFreeTime;
        if (gaoJiZheYueFreeTime > 0)
          num1 = Consts.GaoJiZheYueSingleCost;
        else
          num1 = 0;
      }
      else
      {
        int dailyPickTimes = Singleton<DrunkeryMgr>.Instance.SingleDailyPickTimes;
        if (dailyPickTimes > 0)
          num1 = 0;
        else
          num1 = Consts.ChuJiZheYueSingleCost;
      }
      int num3 = CalcHaveAmount(isGaoJi);
      flag = num3 >= num1;
      return new CostAndIsEnough()
      {
        Cost = num1,
        IsEnough = flag
      };
    }

    /// <summary>
    /// Ten picks cost ten times the mode's single cost, ignoring any free pick or countdown; a
    /// single cost of 30 would give 300.
    /// </summary>
    public CostAndIsEnough CalcTenTimeCostAndCheckIsEnough(bool isGaoji)
    {
      bool flag = false;
      int num2 = Consts.ChuJiZheYueSingleCost * 10;
      if (isGaoji)
        num2 = Consts.GaoJiZheYueSingleCost * 10;
      int num3 = CalcHaveAmount(isGaoji);
      flag = num3 >= num2;
      return new CostAndIsEnough()
      {
        Cost = num2,
        IsEnough = flag
      };
    }

    /// <summary>
    /// TryGetValue sets itemBase to null when the key is absent, so a missing item counts as 0.
    /// GaoJi mode then discards that count and uses the role's Yuanbao instead.
    /// </summary>
    public int CalcHaveAmount(bool isGaoJi)
    {
      int key = Consts.MaNaoShiCfgId;
      int num = 0;
      ItemBase itemBase = new ItemBase(key, 0);
      Singleton<BackpackMgr>.Instance.Items.TryGetValue(key, out itemBase);
      num = itemBase == null ? 0 : itemBase.Count;
      if (isGaoJi)
        num = Singleton<RoleMgr>.Instance.Yuanbao;
      return num;
    }

    /// <summary>
    /// Returns 10 minus the mode's loop counter as text; a counter of 7 gives "3".
    /// </summary>
    public string GetPickHeroTimeStr(bool isGaoJi, bool isTenTimePick)
    {
      string str = string.Empty;
      int perTenLeftTimes = Singleton<DrunkeryMgr>.Instance.ChuJiSinglePickLoopTimesPerTen;
      if (isGaoJi)
        perTenLeftTimes = Singleton<DrunkeryMgr>.Instance.GaoJiSinglePickLoopTimesPerTen;
      str = string.Empty + (10 - perTenLeftTimes);
      return str;
    }

    /// <summary>
    /// True only when the mode's loop counter equals 9.
    /// </summary>
    public bool IsSingleMustGetHighHero(bool isGaoJi)
    {
      int perTenLeftTimes = Singleton<DrunkeryMgr>.Instance.ChuJiSinglePickLoopTimesPerTen;
      if (isGaoJi)
        perTenLeftTimes = Singleton<DrunkeryMgr>.Instance.GaoJiSinglePickLoopTimesPerTen;
      return perTenLeftTimes == 9;
    }

    /// <summary>
    /// Result of both cost checks: the price of the pick and whether the held amount covers it.
    /// </summary>
    public class CostAndIsEnough
    {
      public int Cost;
      public bool IsEnough;
    }
  }
}
