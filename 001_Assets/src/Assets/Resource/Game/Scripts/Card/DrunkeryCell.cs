/*
 * Drives one recruitment card: its single-pick and ten-pick buttons, costs, free-pick status and
 * star range, in either GaoJi or non-GaoJi mode. Init finds the child objects, wires the two
 * button handlers, caches costs from DrunkeryMgr and fills the labels. In GaoJi mode it also
 * starts a repeating countdown that redraws the free-pick line until it reaches zero. Clicking
 * either button releases the cell, opens RecruitPanel with a PickHeroContext and hides the
 * drunkery panel. Release stops the timer and clears the handlers whenever the cell is left.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.drunkery;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using System;
using UnityEngine;

namespace Assets.Scripts.Card
{
  public class DrunkeryCell : MonoBehaviour
  {
    /// <summary>
    /// The GameObject this component sits on; every child path in FindObjs is resolved relative to
    /// it.
    /// </summary>
    private GameObject _mRoot;
    public GameObject Middle;
    public GameObject MiddleIcon;
    public GameObject SinglePick;
    public GameObject SingleCost;
    public GameObject SingleCostBg;
    public GameObject SingleCostValue;
    public GameObject SingleCostIcon;
    public GameObject SingleBtnPick;
    public GameObject SingleBtnBg;
    public GameObject SingleBtnText;
    public GameObject MustGetHighHero;
    public GameObject FreeTime;
    public GameObject TenTimePick;
    public GameObject TenTimeCost;
    public GameObject TenTimeCostBg;
    public GameObject TenTimeCostValue;
    public GameObject TenTimeCostIcon;
    public GameObject TenTimeBtnPick;
    public GameObject TenTimeBtnBg;
    public GameObject TenTimeBtnText;
    public GameObject GetHighHero;
    public GameObject Top;
    public GameObject Title;
    public GameObject ShowStar;
    public GameObject Bg;
    /// <summary>
    /// Mode flag set by Init; true selects the GaoJi costs, currency, countdown and star ranges
    /// throughout the card.
    /// </summary>
    private bool _mIsGaoJi;
    private int _mSinglePickCost;
    private int _mTenTimePickCost;
    /// <summary>
    /// In non-GaoJi mode this holds the remaining daily free picks; in GaoJi mode it holds the
    /// countdown that Utils.GetTimeString formats. Zero means no free picks left (non-GaoJi) or a
    /// free pick available now (GaoJi).
    /// </summary>
    private int _mSingleFreeTime;
    private int _mChuJiDailyFreeTime;
    private bool _mSingleCostEnough;
    private bool _mTenTimeCostEnough;
    private bool _mSingleMustGetHighHero;
    /// <summary>
    /// Handle from TimeUtil.RepeatCall; -1 means no timer is running, and StartRefreshTimer,
    /// RefreshTimer and ShowRefreshTime all test for it.
    /// </summary>
    private int _mRefreshTimerId;
    /// <summary>
    /// Countdown copied from DrunkeryMgr when the timer starts, then decremented locally on each
    /// tick; the manager's own value is not changed here.
    /// </summary>
    private int _mRefreshStartTime;

    private void Awake()
    {
      this.FindObjs();
    }

    /// <summary>
    /// Each Find result is dereferenced with .gameObject, so a prefab missing any of these paths
    /// fails here with a null reference; the hierarchy names must match exactly.
    /// </summary>
    private void FindObjs()
    {
      this._mRoot = this.gameObject;
        this.Middle = this._mRoot.transform.Find("Middle").gameObject;
        this.MiddleIcon = this._mRoot.transform.Find("Middle/MiddleIcon").gameObject;
        this.SinglePick = this._mRoot.transform.Find("SinglePick").gameObject;
        this.SingleCost = this._mRoot.transform.Find("SinglePick/Cost").gameObject;
        this.SingleCostBg = this._mRoot.transform.Find("SinglePick/Cost/CostBg").gameObject;
        this.SingleCostValue = this._mRoot.transform.Find("SinglePick/Cost/CostValue").gameObject;
        this.SingleCostIcon = this._mRoot.transform.Find("SinglePick/Cost/CostIcon").gameObject;
        this.SingleBtnPick = this._mRoot.transform.Find("SinglePick/BtnPick").gameObject;
        this.SingleBtnBg = this._mRoot.transform.Find("SinglePick/BtnPick/Bg").gameObject;
        this.SingleBtnText = this._mRoot.transform.Find("SinglePick/BtnPick/Bg/Text").gameObject;
        this.MustGetHighHero = this._mRoot.transform.Find("SinglePick/MustGetHighHero").gameObject;
        this.FreeTime = this._mRoot.transform.Find("SinglePick/FreeTime").gameObject;
        this.TenTimePick = this._mRoot.transform.Find("TenTimePick").gameObject;
        this.TenTimeCost = this._mRoot.transform.Find("TenTimePick/Cost").gameObject;
        this.TenTimeCostBg = this._mRoot.transform.Find("TenTimePick/Cost/CostBg").gameObject;
        this.TenTimeCostValue = this._mRoot.transform.Find("TenTimePick/Cost/CostValue").gameObject;
        this.TenTimeCostIcon = this._mRoot.transform.Find("TenTimePick/Cost/CostIcon").gameObject;
        this.TenTimeBtnPick = this._mRoot.transform.Find("TenTimePick/BtnPick").gameObject;
        this.TenTimeBtnBg = this._mRoot.transform.Find("TenTimePick/BtnPick/Bg").gameObject;
        this.TenTimeBtnText = this._mRoot.transform.Find("TenTimePick/BtnPick/Bg/Text").gameObject;
        this.GetHighHero = this._mRoot.transform.Find("TenTimePick/GetHighHero").gameObject;
        this.Top = this._mRoot.transform.Find("Top").gameObject;
        this.Title = this._mRoot.transform.Find("Top/Title").gameObject;
        this.ShowStar = this._mRoot.transform.Find("Top/ShowStar").gameObject;
        this.Bg = this._mRoot.transform.Find("Bg").gameObject;
    }

    /// <summary>
    /// DrunkeryPanel calls this on show, on refresh and on every SDrunkeryData update, so it must
    /// be repeatable. Awake is rerun to find the objects again. Handlers are attached only when
    /// empty, and Release leaves them null. The timer is stopped before being restarted, so
    /// repeated calls never leave two timers running.
    /// </summary>
    public void Init(bool isGaoJi)
    {
      this.Awake();
      this._mIsGaoJi = isGaoJi;
      if (UIEventListener.Get(this.SingleBtnPick).onClick == null)
        UIEventListener.Get(this.SingleBtnPick).onClick = new UIEventListener.VoidDelegate(this.OnSinglePick);
      if (UIEventListener.Get(this.TenTimeBtnPick).onClick == null)
        UIEventListener.Get(this.TenTimeBtnPick).onClick = new UIEventListener.VoidDelegate(this.OnTenTimePick);
      // Each pair calls the manager twice; both calls read the same cached state, so Cost and
      // IsEnough describe the same check.
      this._mSinglePickCost = Singleton<DrunkeryMgr>.Instance.CalcSingleCostAndCheckIsEnough(this._mIsGaoJi).Cost;
      this._mSingleCostEnough = Singleton<DrunkeryMgr>.Instance.CalcSingleCostAndCheckIsEnough(this._mIsGaoJi).IsEnough;
      this._mTenTimePickCost = Singleton<DrunkeryMgr>.Instance.CalcTenTimeCostAndCheckIsEnough(this._mIsGaoJi).Cost;
      this._mTenTimeCostEnough = Singleton<DrunkeryMgr>.Instance.CalcTenTimeCostAndCheckIsEnough(this._mIsGaoJi).IsEnough;
      this.ShowSinglePickInfo();
      this.ShowTenTimePickInfo();
      // Only the GaoJi card has a countdown; the non-GaoJi card never starts the timer.
      if (!this._mIsGaoJi)
        return;
      this.StopRefreshTimer();
      this.CheckToStartRefreshTimer();
    }

    /// <summary>
    /// Labels follow from two numbers. Non-GaoJi with 2 of 5 daily free picks left: the cost label
    /// shows the free text and FreeTime shows "2/5"; with 0 left, it shows the paid cost and hides
    /// FreeTime. GaoJi with a countdown of 0: shows the free text. GaoJi with a positive countdown:
    /// shows the cost plus the formatted time until free.
    /// </summary>
    private void ShowSinglePickInfo()
    {
      this._mSingleFreeTime = Singleton<DrunkeryMgr>.Instance.SingleDailyPickTimes;
      this._mChuJiDailyFreeTime = Singleton<DrunkeryMgr>.Instance.MaxChuJiDailyPickTimes;
      string str3 = "今日免费次数: " + (object) this._mSingleFreeTime + "/" + (object) this._mChuJiDailyFreeTime;
      if (this._mIsGaoJi)
      {
        // Overwrites the daily count with the GaoJi countdown, so from here on _mSingleFreeTime
        // holds a time rather than a count.
        this._mSingleFreeTime = Singleton<DrunkeryMgr>.Instance.GaoJiZheYueFreeTime;
        string timeString = Utils.GetTimeString(this._mSingleFreeTime);
        str3 = timeString + " 后免费";
      }
      if (this._mSingleFreeTime == 0)
      {
        if (this._mIsGaoJi)
        {
          this.FreeTime.SetActive(false);
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, "免费");
        }
        else
        {
          this.FreeTime.SetActive(false);
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, this._mSinglePickCost.ToString());
        }
      }
      else if (this._mIsGaoJi)
      {
        this.SingleCostValue.SetActive(true);
        View.SetLabelText(this.SingleCostValue, this._mSinglePickCost.ToString());
        this.FreeTime.SetActive(true);
        View.SetLabelText(this.FreeTime, str3);
      }
      else
      {
        this.SingleCostValue.SetActive(true);
        View.SetLabelText(this.SingleCostValue, "免费");
        this.FreeTime.SetActive(true);
        View.SetLabelText(this.FreeTime, str3);
      }
      // Shows how many more single picks remain until the guaranteed high hero, computed by the
      // manager as 10 minus the loop counter.
      string pickHeroTimeStr = Singleton<DrunkeryMgr>.Instance.GetPickHeroTimeStr(this._mIsGaoJi, false);
      View.SetLabelText(this.MustGetHighHero, pickHeroTimeStr);
      this._mSingleMustGetHighHero = Singleton<DrunkeryMgr>.Instance.IsSingleMustGetHighHero(this._mIsGaoJi);
      // Star range is 1-4 for non-GaoJi and 3-5 for GaoJi. When the next single pick is the
      // guaranteed one (loop counter 9), the floor rises, giving 3-4 or 4-5.
      string text = "1 - 4 星";
      if (this._mIsGaoJi)
        text = "3 - 5 星";
      if (this._mSingleMustGetHighHero)
      {
        text = "3 - 4 星";
        if (this._mIsGaoJi)
          text = "4 - 5 星";
      }
      View.SetLabelText(this.ShowStar, text);
    }

    /// <summary>
    /// The ten-pick cost never depends on free picks or the countdown, so only the amount cached in
    /// Init is shown.
    /// </summary>
    private void ShowTenTimePickInfo()
    {
      View.SetLabelText(this.TenTimeCostValue, this._mTenTimePickCost.ToString());
    }

    /// <summary>
    /// The shop opens first with this cell recorded as its origin; then the drunkery panel is
    /// destroyed and the main UI shown.
    /// </summary>
    private void OnClickConfirmGoToShop()
    {
      UIShop.InParam inParam = new UIShop.InParam();
      inParam.fromWhich = FromWhichPanel.DrunkeryCell;
      inParam.shopType = GameServer.Proto.Public.EnumShopType.ESHOP_EXCHANGEABLE;
      ViewManager.GetInstance().ShowView<UIShop>(300, (object) inParam);
      ViewManager.GetInstance().Destroy<DrunkeryPanel>();
      ViewManager.Ins.ShowView<MainUIPanel>();
    }

    private void ShowAlertBox()
    {
      AlertBox.Show("玛瑙不足", (byte) 54, (byte) 54, (byte) 54, byte.MaxValue);
    }

    private void ShowMessageBox()
    {
      View.ShowNotEnoughDiamond(100);
    }

    private void OnSinglePick(GameObject go)
    {
      Singleton<AudioMgr>.Instance.PlayClickButton();
      this.GoToRecruitePanel(this._mIsGaoJi, false);
    }

    private void OnTenTimePick(GameObject go)
    {
      Singleton<AudioMgr>.Instance.PlayClickButton();
      this.GoToRecruitePanel(this._mIsGaoJi, true);
    }

    /// <summary>
    /// Release runs before switching, so the countdown and both click handlers are cleared while
    /// the panel is hidden. The panel is only hidden, not destroyed; its next onShow reruns Init,
    /// which reattaches the handlers because they are null.
    /// </summary>
    private void GoToRecruitePanel(bool isGaoJi, bool isTenTimePick)
    {
      PickHeroContext pickHeroContext = new PickHeroContext();
      pickHeroContext.IsGaoJi = isGaoJi;
      pickHeroContext.IsTenTime = isTenTimePick;
      this.Release();
      ViewManager.GetInstance().ShowView<RecruitPanel>(param: ((object) pickHeroContext));
      ViewManager.GetInstance().HideView<DrunkeryPanel>();
    }

    private void Destroy()
    {
      this.StopRefreshTimer();
    }

    /// <summary>
    /// The handle is reset to -1 first so StartRefreshTimer's guard lets a new timer start. A
    /// countdown of zero or below starts no timer and leaves the free state already drawn by
    /// ShowSinglePickInfo.
    /// </summary>
    private void CheckToStartRefreshTimer()
    {
      this._mRefreshTimerId = -1;
      this._mRefreshStartTime = Singleton<DrunkeryMgr>.Instance.GaoJiZheYueFreeTime;
      if (this._mRefreshStartTime <= 0)
        return;
      this.StartRefreshTimer();
    }

    private void StartRefreshTimer()
    {
      if (this._mRefreshTimerId != -1)
        return;
      // Repeating callback with first argument 0 and period 1; each call decrements the countdown
      // by one.
      this._mRefreshTimerId = TimeUtil.RepeatCall(0.0f, 1f, new Utils.ObjectArrayDelegate(this.RefreshTimer));
    }

    /// <summary>
    /// Also zeroes the countdown, so any later RefreshTimer or ShowRefreshTime call sees the -1
    /// handle and returns without drawing.
    /// </summary>
    public void StopRefreshTimer()
    {
      TimeUtil.CancelCall(this._mRefreshTimerId);
      this._mRefreshTimerId = -1;
      this._mRefreshStartTime = 0;
    }

    /// <summary>
    /// Example: starting at 3, the ticks draw 2 and 1; the third tick draws 0, the free state, and
    /// stops the timer.
    /// </summary>
    private void RefreshTimer(params object[] args)
    {
      if (this._mRefreshTimerId == -1)
        return;
      if (this._mRefreshStartTime > 0)
      {
        --this._mRefreshStartTime;
        this.ShowRefreshTime();
        if (this._mRefreshStartTime > 0)
          return;
        this.StopRefreshTimer();
      }
      else
        this.StopRefreshTimer();
    }

    /// <summary>
    /// Uses the same branches as ShowSinglePickInfo but reads the local countdown instead of the
    /// manager's value.
    /// </summary>
    private void ShowRefreshTime()
    {
      if (this._mRefreshTimerId == -1)
        return;
      if (this._mRefreshStartTime == 0)
      {
        if (this._mIsGaoJi)
        {
          this.FreeTime.SetActive(false);
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, "免费");
        }
        else
        {
          this.FreeTime.SetActive(false);
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, this._mSinglePickCost.ToString());
        }
      }
      else
      {
        string timeString = Utils.GetTimeString(this._mRefreshStartTime);
        string str = timeString + " 后免费";
        if (this._mIsGaoJi)
        {
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, this._mSinglePickCost.ToString());
          this.FreeTime.SetActive(true);
          View.SetLabelText(this.FreeTime, str);
        }
        else
        {
          this.SingleCostValue.SetActive(true);
          View.SetLabelText(this.SingleCostValue, "免费");
          this.FreeTime.SetActive(true);
          View.SetLabelText(this.FreeTime, str);
        }
      }
    }

    /// <summary>
    /// Stops the countdown and nulls both button handlers, so a later Init attaches them again. The
    /// panel calls this on close and on destroy; GoToRecruitePanel calls it before opening the
    /// recruit panel.
    /// </summary>
    public void Release()
    {
      this.StopRefreshTimer();
      if (UIEventListener.Get(this.SingleBtnPick).onClick != null)
        UIEventListener.Get(this.SingleBtnPick).onClick = (UIEventListener.VoidDelegate) null;
      if (UIEventListener.Get(this.TenTimeBtnPick).onClick == null)
        return;
      UIEventListener.Get(this.TenTimeBtnPick).onClick = (UIEventListener.VoidDelegate) null;
    }
  }
}
