namespace Assets.Scripts.Activities
{
    using System;
    using System.Collections.Generic;
    using cfg;
    using GameServer.Proto.Commom;
    using GameServer.Proto.Protocol;
    using GameServer.Proto.Protocol.Activities;
    using NetMsg.Online;
    using Public;

    /// <summary>
    /// 活动：每日登录奖励、七日登录奖励、礼包兑换码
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
            MsgEx<SPickDaliyLogin>.handler -= OnSPickDaliyLoginRecv;
            MsgEx<SPickDaliyLogin>.handler += OnSPickDaliyLoginRecv;
            MsgEx<SPick7DaysRewards>.handler -= OnSPick7DaysRewardsRecv;
            MsgEx<SPick7DaysRewards>.handler += OnSPick7DaysRewardsRecv;
            MsgEx<SPickLiBaoDuiHuan>.handler -= OnSPickLiBaoDuiHuanRecv;
            MsgEx<SPickLiBaoDuiHuan>.handler += OnSPickLiBaoDuiHuanRecv;
        }

        public void SetCanPickDailyLoginReward(bool picked)
        {
            IsDailyLoginRewardPicked = picked;
        }

        public void SetPicked7DaysReward(SvDaysRewardsInfo info)
        {
            SvDaysLoginRewardPickedList = info != null && info.PickedList != null ? info.PickedList : new List<int>();
            SvDaysLoginRewardCanPickList = info != null && info.CanPickList != null ? info.CanPickList : new List<int>();
        }

        public void SetCanPickLiBaoDuiHuanReward(bool picked)
        {
            IsLiBaoDuiHuanPicked = picked;
        }

        public void PickLiBaoDuiHuan(string code)
        {
            OnlineMgr.Ins.Send(new NetMsg.Activities.CPickLiBaoDuiHuan { Data = { Code = code } }, typeof(NetMsg.Activities.SPickLiBaoDuiHuan));
        }

        /// <summary> 奖励的提示文字：名称 ×数量 </summary>
        public string ShowRewards(AwardItem item)
        {
            string name = item.CfgId.ToString();
            switch (item.AwardType)
            {
                case EnumRewardType.CARD:
                    CardCfg card = CardsCfg.Get(item.CfgId);
                    name = card != null ? card.Name : name;
                    break;
                case EnumRewardType.EQUIP:
                    EquipmentCfg equip = CfgGenericity<EquipmentCfg>.Get(item.CfgId);
                    name = equip != null ? equip.Name : name;
                    break;
                default:
                    GoodsCfg good = CfgGenericity<GoodsCfg>.Get(item.CfgId);
                    name = good != null ? good.Name : item.AwardType.ToString();
                    break;
            }
            return name + " ×" + item.AwardNum;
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
            if (msg.IsSuccess && msg.Info != null)
            {
                SetPicked7DaysReward(msg.Info);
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
