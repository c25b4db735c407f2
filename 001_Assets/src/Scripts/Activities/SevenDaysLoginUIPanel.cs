/*
 * Shows the seven-day login rewards and lets the player claim them. onShow subscribes to the
 * manager's pick-reward response, turns CameraRotate off and builds one grid cell per reward
 * config row. Each cell reads the manager's picked and can-pick lists to choose between the
 * claimed marker and the claim button. A click sends Pick7DaysReward, and the response handler
 * shows the rewards on success and then rebuilds the whole grid. onHide and onDestroy both
 * unsubscribe and turn CameraRotate back on.
 */
namespace Assets.Scripts.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Audio;
    using GameServer.Proto.Cfg;
    using GameServer.Proto.Protocol.Activities;
    using MsgAlert;
    using cfg;
    using UI;
    using UnityEngine;

    /// <summary>
    /// 七日登录：第 N 天的奖励，可领的点“领取”，已领的显示“已领取”
    /// </summary>
    public class SevenDaysLoginUIPanel : View
    {
        private GameObject _grid;
        private GameObject _closeBtn;

        protected override void onInit()
        {
            _grid = transform.FindChild("Container/Grid").gameObject;
            _grid.transform.FindChild("Cell"); // 模板格子（第一个子节点）
            _closeBtn = transform.FindChild("BtnClose").gameObject;
            UIEventListener.Get(_closeBtn).onClick = OnClickClose;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Removing before adding keeps a single subscription even when onShow runs twice
            // without an onHide between. Without it, one response would trigger two refreshes and
            // two reward popups.
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards -= OnSPick7DaysRewards;
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards += OnSPick7DaysRewards;
            CameraRotate.SetActive(false);
            RefreshData();
        }

        protected override void onHide(Type childView = null)
        {
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards -= OnSPick7DaysRewards;
            CameraRotate.SetActive(true);
        }

        protected override void onDestroy()
        {
            Singleton<ActivitiesMgr>.Instance.OnSPick7DaysRewards -= OnSPick7DaysRewards;
            CameraRotate.SetActive(true);
        }

        public override void RefreshData()
        {
            // Sorting by Index puts the cells in day order, whatever order the config list holds.
            var list = CfgGenericity<SevenDaysLoginRewardsCfg>.GetAllList().OrderBy(s => s.Index).ToList();
            ShowListInGrid(_grid, list, LoadCell);
        }

        private void LoadCell(GameObject cell, SevenDaysLoginRewardsCfg cfg)
        {
            AddComponentIfNotExist<SevenDaysLoginCell>(cell);
            var mgr = Singleton<ActivitiesMgr>.Instance;
            bool picked = mgr.SvDaysLoginRewardPickedList.Contains(cfg.Index);
            // A day that is in both lists counts as picked, so its claim button stays hidden.
            bool canPick = !picked && mgr.SvDaysLoginRewardCanPickList.Contains(cfg.Index);
            SetLabelText(cell.transform.FindChild("txt_Day").gameObject, "第" + SingleNumToChinese(cfg.Index) + "天");
            SetLabelText(cell.transform.FindChild("txt_Rewards").gameObject,
                string.Join("\n", cfg.Rewards.Select(s => mgr.ShowRewards(s)).ToArray()));
            cell.transform.FindChild("YiLingQu").gameObject.SetActive(picked);
            GameObject pickBtn = cell.transform.FindChild("BtnPick").gameObject;
            pickBtn.SetActive(canPick);
            int index = cfg.Index;
            // Assigning rather than adding replaces any handler left on a reused cell, so each
            // click sends exactly one request, for this cell's day.
            UIEventListener.Get(pickBtn).onClick = go =>
            {
                Singleton<AudioMgr>.Instance.PlayClickButton();
                Singleton<ActivitiesMgr>.Instance.Pick7DaysReward(index);
            };
        }

        private void OnSPick7DaysRewards(SPick7DaysRewards msg)
        {
            if (!msg.IsSuccess)
            {
                AlertBox.Show("领取失败");
                return;
            }
            // If no row has the returned Index, the reward popup is skipped but the grid still
            // refreshes.
            var cfg = CfgGenericity<SevenDaysLoginRewardsCfg>.GetAllList().Find(s => s.Index == msg.Index);
            if (cfg != null)
            {
                Common.ShowMany(cfg.Rewards.Select(s => Singleton<ActivitiesMgr>.Instance.ShowRewards(s)));
            }
            RefreshData();
        }

        private void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<SevenDaysLoginUIPanel>();
        }
    }
}
