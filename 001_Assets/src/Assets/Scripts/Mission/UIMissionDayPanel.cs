/*
 * Daily task panel. On Awake it finds its scroll grid, subscribes to TaskMgr responses and builds
 * the list for Enum_TASKTYPE_DAY, then rebuilds it whenever a task-link or task-list response
 * arrives. LoadMissionElement fills each row from the chain and task configs and names the row
 * after the current task ID, so OnClickGetAward can read that ID back from the reward button's
 * parent. Reward clicks send QuestGetReward for the day category.
 */
using UnityEngine;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using Assets.Scripts.Dungeon;
using static Assets.Scripts.Public.Utils;
using rule;
using GameServer.Proto.Protocol;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.Role;

using AwardItem = GameServer.Proto.Protocol.AwardItem;
using Assets.Scripts.Tips;
using Assets.Scripts.Audio;
using cfg;

namespace Assets.Scripts.Mission
{
    public class UIMissionDayPanel : MissionView
    {
        GameObject Root;
        GameObject _btnClose;
        GameObject _mainTable;
        GameObject _scrollView;
        GameObject _missionGrid;
        /// <summary>
        /// Shared anchor for reward tips; LoadRewardItem moves it onto the clicked slot before it
        /// opens the tips panel.
        /// </summary>
        Transform _tipsPos;// 奖励预制体的信息弹出框的位置

        public UIMissionDayPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = gameObject;
            _scrollView = Root.FindChildGameObject("scrollGrid_ScrollView");
            // The same grid is filled in Awake and rebuilt on each response; the lookup assumes
            // the scroll view child exists.
            _missionGrid = _scrollView.FindChildGameObject("grid_Grid");
            _tipsPos = PublicFunExt.FindChild(transform, "TipsPos");
            AddButtonEvent();
            // Subscribes already in Awake, and the base onShow calls EventResgit again, which is
            // why the override removes handlers before adding them.
            EventResgit();
            // 载入每日列表
            UpdateMissionPanel(EnumTaskType.Enum_TASKTYPE_DAY, _missionGrid);
        }
        protected override void onInit()
        {
        }
        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
            GameDebug.Log("UIMissionDayPanel----> Panel Depth:" + transform.GetComponent<UIPanel>().depth);
        }

        protected override void onHide(System.Type childView = null)
        {
            base.onHide();
        }

        protected override void onDestroy()
        {
            EventRemove();
        }
        protected override void EventResgit()
        {
            // Removing first keeps repeated calls from stacking handlers. base.EventResgit adds
            // one delegate per event, bound to these overrides, and each -= then += pair below
            // leaves exactly one.
            EventRemove();
            base.EventResgit();
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent -= OnSTaskGetRewardRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent += OnSTaskGetRewardRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetTaskLinkEvent -= OnSTaskGetTaskLinkRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetTaskLinkEvent += OnSTaskGetTaskLinkRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetListEvent -= OnOnSTaskGetListRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetListEvent += OnOnSTaskGetListRespond;
        }
        protected override void EventRemove()
        {
            // base.EventRemove already removes these same delegates; the second -= removes any
            // further copy and does nothing otherwise.
            base.EventRemove();
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent -= OnSTaskGetRewardRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetTaskLinkEvent -= OnSTaskGetTaskLinkRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetListEvent -= OnOnSTaskGetListRespond;
        }

        void AddButtonEvent()
        {
        }
        protected override void LoadMissionElement(GameObject element, MsgTTaskLink task)
        {
            // 判断是否领过奖，过掉
            if (task.eState == TaskState.Submit)
            {
                // Submitted links keep an inactive row, and ShowMissionList hides them again after
                // this returns.
                element.SetActive(false);
                return;
            }
            UILabel titleName = element.FindChildGameObject("txt_Title").GetComponent<UILabel>();
            UISprite titleIcon = element.FindChildGameObject("TaskIcon").GetComponent<UISprite>();
            UILabel missionDes = element.FindChildGameObject("txt_MissionContent").GetComponent<UILabel>();
            UILabel missionProgress = element.FindChildGameObject("txt_Progress").GetComponent<UILabel>();
            GameObject rewardsList = element.FindChildGameObject("RewardsList");
            GameObject btnGotoFinish = element.FindChildGameObject("bnt_Goto");
            GameObject btnGetReward = element.FindChildGameObject("bnt_Get");
            // 任务链配置
            TaskLinkCfg tasklinkCfg = CfgGenericity<TaskLinkCfg>.Get(task.IDLink);
            // 任务链首个任务的ID
            int StartID = tasklinkCfg.items[0];
            //用首个任务ID加上进度值得到当前任务ID
            int currentID = StartID + task.ProgressTaskLink;
            // 用作领取物品的ID
            element.name = currentID.ToString();
            // 任务界面具体任务配置
            TaskCfg taskCfg = CfgGenericity<TaskCfg>.Get(currentID);
            titleName.text = taskCfg.Title;
            missionDes.text = taskCfg.Des;
            missionProgress.text = string.Format("{0}/{1}", task.ProgressTask, taskCfg.Count);
            // The label is red while progress is below the required count and pale blue once it is
            // reached; for example, ProgressTask 3 with Count 5 shows 3/5 in red.
            missionProgress.color = task.ProgressTask < taskCfg.Count ? new Color(0.9411765f, 0.25882354f, 0.23529412f) : new Color(0.8352941f, 0.9764706f, 1f);
            View.SetUiSpriteName(titleIcon, taskCfg.Atlas, taskCfg.Image);

            for (int i = 0; i < rewardsList.transform.childCount; i++)
            {
                // Slots without a configured item are hidden. When there are more items than
                // slots, the next loop logs an error and stops, so the extra rewards are not
                // shown.
                rewardsList.transform.GetChild(i).gameObject.SetActive(i < taskCfg.Items.Count);
            }
            for (int i = 0; i < taskCfg.Items.Count; i++)
            {
                if (i >= rewardsList.transform.childCount)
                {
                    Debug.LogError("Not Enough RewardItem In This Mission Prefab!");
                    break;
                }
                GameObject reward = rewardsList.transform.GetChild(i).gameObject;
                LoadRewardItem(rewardsList.transform.GetChild(i).gameObject, taskCfg.Items[i], _tipsPos);
            }
            // 任务展示时间段判定
            IsTimeToRequestTask(element, task);

            missionProgress.gameObject.SetActive(task.eState == TaskState.Doing);
            // The go-to button needs a Doing task and a nonzero LinkUi; clicking it opens that UI
            // through UIMissionMainPanel.
            btnGotoFinish.gameObject.SetActive(task.eState == TaskState.Doing && tasklinkCfg.LinkUi != 0);
            btnGetReward.gameObject.SetActive(task.eState == TaskState.Complete);

            UIEventListener.Get(btnGotoFinish).onClick = delegate(GameObject btn)
            {
                View.ShowEnmuUIPanel(typeof(UIMissionMainPanel), (EnumUI)tasklinkCfg.LinkUi);
            };

            UIEventListener.Get(btnGetReward).onClick = OnClickGetAward;
        }
        // 获取任务ID
        TaskCfg GetCurrentTaskCfg(MsgTTaskLink task)
        {
            // 任务链配置
            TaskLinkCfg tasklinkCfg = CfgGenericity<TaskLinkCfg>.Get(task.IDLink);
            // 任务链首个任务的ID
            int StartID = tasklinkCfg.items[0];
            //用首个任务ID加上进度值得到当前任务ID
            int currentID = StartID + task.ProgressTaskLink;
            TaskCfg currentTaskCfg = CfgGenericity<TaskCfg>.Get(currentID);

            return currentTaskCfg;
        }
        void OnClickGetAward(GameObject btn)
        {
            int ltemId = 0;
            // A parent name that is not a number leaves ltemId at 0, and the check below refuses
            // it. Otherwise the ID is looked up in _msgTaskMgr.Items and that link's IDLink is
            // sent with the day category.
            int.TryParse(btn.transform.parent.name, out ltemId);
            if (ltemId == 0)
            {
                Debug.Log("获取物品ID为0！");
                return;
            }
            // 用EnumTaskType_Day类型加上当前任务链的ID获取相关任务数据
            Singleton<TaskMgr>.Instance.QuestGetReward(EnumTaskType.Enum_TASKTYPE_DAY, _msgTaskMgr.Items[ltemId].IDLink);
        }

        protected override void OnSTaskGetRewardRespond(object arg)
        {
            STaskGetReward sTaskGetReward = (STaskGetReward)arg;
        }

        protected override void OnSTaskGetTaskLinkRespond(object arg)
        {
            // UpdateMissionPanel reloads the day category from TaskMgr, so the rows reflect the
            // latest data.
            UpdateMissionPanel(EnumTaskType.Enum_TASKTYPE_DAY, _missionGrid);
        }

        protected override void OnOnSTaskGetListRespond(object arg)
        {
            UpdateMissionPanel(EnumTaskType.Enum_TASKTYPE_DAY, _missionGrid);
        }

    }


}
