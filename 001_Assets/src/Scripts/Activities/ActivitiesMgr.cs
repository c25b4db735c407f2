/*
 * Tracks whether the daily-login, seven-day and gift-code rewards have been claimed, and forwards
 * their replies. Init must run once to hook the three reply handlers. The Set methods seed state
 * and the Pick methods only send requests. Each reply handler updates state on success before
 * raising its event, so listeners see the new state, and failed replies still raise the event
 * without changing state.
 */
namespace Assets.Scripts.Activities
{
    using System;
    using System.Collections.Generic;
    using GameServer.Proto.Protocol;
    using GameServer.Proto.Protocol.Activities;
    using NetMsg;
    using NetMsg.Online;

    /// <summary>
    /// 活动: 每日登录, 七日登录, 礼包兑换
    /// </summary>
    public class ActivitiesMgr : Singleton<ActivitiesMgr>
    {
        public event Action<SPickDaliyLogin> OnSPickDailyLogin;
        public event Action<SPick7DaysRewards> OnSPick7DaysRewards;
        public event Action<SPickLiBaoDuiHuan> OnSPickGift;

        public bool IsDailyLoginRewardPicked { get; private set; }
        public bool IsLiBaoDuiHuanPicked { get; private set; }
        public List<int> SvDaysLoginRewardPickedList = new List<int>();
        public List<int> SvDaysLoginRewardCanPickList = new List<int>();

        public void Init()
        {
            // Each call adds another subscription, so calling Init twice handles every reply
            // twice.
            MsgEx<SPickDaliyLogin>.handler += OnSPickDaliyLoginRecv;
            MsgEx<SPick7DaysRewards>.handler += OnSPick7DaysRewardsRecv;
            MsgEx<SPickLiBaoDuiHuan>.handler += OnSPickLiBaoDuiHuanRecv;
        }

        public void SetCanPickDailyLoginReward(bool isPicked)
        {
            // Stores the argument directly in IsDailyLoginRewardPicked.
            IsDailyLoginRewardPicked = isPicked;
        }

        public void SetPicked7DaysReward(SvDaysRewardsInfo info)
        {
            // Keeps the lists from info by reference, so later updates in OnSPick7DaysRewardsRecv
            // change info's lists too. A null info or a null list becomes a new empty list.
            SvDaysLoginRewardPickedList = info != null && info.PickedList != null ? info.PickedList : new List<int>();
            SvDaysLoginRewardCanPickList = info != null && info.CanPickList != null ? info.CanPickList : new List<int>();
        }

        public void SetCanPickLiBaoDuiHuanReward(bool isPicked)
        {
            IsLiBaoDuiHuanPicked = isPicked;
        }

        public void Pick7DaysReward(int index)
        {
            // State is not changed here; the lists change only when the success reply arrives.
            var net = new NetMsg.Activities.CPick7DaysRewards { Data = new CPick7DaysRewards { Index = index } };
            OnlineMgr.Ins.Send(net);
        }

        public void PickLiBaoDuiHuan(string code)
        {
            var net = new NetMsg.Activities.CPickLiBaoDuiHuan { Data = new CPickLiBaoDuiHuan { code = code } };
            OnlineMgr.Ins.Send(net);
        }

        public string ShowRewards(AwardItem item)
        {
            // Formats the name, a space, an x and the count; for example, AwardNum 3 gives "<name>
            // x3".
            return Common.GetAwardItemName(item) + " x" + item.AwardNum;
        }

        private void OnSPickDaliyLoginRecv(SPickDaliyLogin msg)
        {
            if (msg.IsSuccess)
            {
                IsDailyLoginRewardPicked = true;
            }
            if (OnSPickDailyLogin != null)
            {
                OnSPickDailyLogin(msg);
            }
        }

        private void OnSPick7DaysRewardsRecv(SPick7DaysRewards msg)
        {
            if (msg.IsSuccess)
            {
                // Removing an absent index does nothing, while Add always appends, so a repeated
                // success for the same index lists it twice as picked.
                SvDaysLoginRewardCanPickList.Remove(msg.Index);
                SvDaysLoginRewardPickedList.Add(msg.Index);
            }
            if (OnSPick7DaysRewards != null)
            {
                OnSPick7DaysRewards(msg);
            }
        }

        private void OnSPickLiBaoDuiHuanRecv(SPickLiBaoDuiHuan msg)
        {
            if (msg.IsSuccess)
            {
                IsLiBaoDuiHuanPicked = true;
            }
            if (OnSPickGift != null)
            {
                OnSPickGift(msg);
            }
        }
    }
}
