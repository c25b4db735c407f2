/*
 * Fills a scrollable grid with task-link missions inside a MissionView. Awake finds the grid and
 * the tips anchor, registers events, and asks the base UpdateMissionPanel to build the task-link
 * list. LoadMissionElement is the override that binds one element to a MsgTTaskLink. Each element
 * is named after its chain's first task id, and the claim-button handler later parses that name
 * back to request the reward. Reward, task-link and task-list responses all rebuild the same grid.
 */
using Assets.Scripts.Dungeon;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Mission
{
    public class UIMissionAchievePanel : MissionView
    {
        /// <summary>
        /// Holds this panel's own gameObject and is the search root for the scroll view lookup.
        /// </summary>
        private GameObject Root;
        private GameObject _btnClose;
        private GameObject _scrollView;
        private GameObject _missionGrid;
        /// <summary>
        /// Passed unchanged to every LoadRewardItem call made while filling elements.
        /// </summary>
        private Transform _tipsPos;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = gameObject;
            _scrollView = Root.FindChildGameObject("scrollGrid_ScrollView");
            _missionGrid = _scrollView.FindChildGameObject("grid_Grid");
            _tipsPos = PublicFunExt.FindChild(transform, "TipsPos");
            AddButtonEvent();
            EventResgit();
            // Must run after the lookups above, because it needs _missionGrid to be set.
            UpdateMissionPanel(GameServer.Proto.Public.EnumTaskType.spdsTaskLink, _missionGrid);
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
            GameDebug.Log("UIMissionAchievePanel----> Panel Depth:" + transform.GetComponent<UIPanel>().depth);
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
            // Runs the same removal that onDestroy uses before the base registration.
            EventRemove();
            base.EventResgit();
        }

        protected override void EventRemove()
        {
            base.EventRemove();
        }

        private void AddButtonEvent()
        {
        }

        protected override void LoadMissionElement(GameObject element, MsgTTaskLink task)
        {
            UILabel _titleLabel = element.FindChildGameObject("txt_Title").GetComponent<UILabel>();
            UISprite _icon = element.FindChildGameObject("TaskIcon").GetComponent<UISprite>();
            UILabel _detailText = element.FindChildGameObject("txt_MissionContent").GetComponent<UILabel>();
            UILabel _processText = element.FindChildGameObject("txt_Progress").GetComponent<UILabel>();
            GameObject _rewardsList = element.FindChildGameObject("RewardsList");
            GameObject _btnGetAward = element.FindChildGameObject("bnt_Get");

            TaskLinkCfg taskLinkCfg = CfgGenericity<TaskLinkCfg>.Get(task.IDLink);
            // The current task is the chain's first task id plus the progress along the chain. For
            // example, items[0] = 1001 and ProgressTaskLink = 2 give task 1003, so items must hold
            // at least one entry.
            int taskId = taskLinkCfg.items[0] + task.ProgressTaskLink;

            // OnClickGetAward reads this name back from the claim button's parent, so bnt_Get must
            // sit directly under element.
            element.name = taskLinkCfg.items[0].ToString();

            TaskCfg taskCfg = CfgGenericity<TaskCfg>.Get(taskId);

            _titleLabel.text = taskCfg.Title;
            _detailText.text = taskCfg.Des;
            _processText.text = string.Format("{0}/{1}", task.ProgressTask, taskCfg.Count);
            // A finished count, such as 5/5 where ProgressTask >= Count, gets one colour, and an
            // unfinished one, such as 3/5, gets the other.
            _processText.color = task.ProgressTask >= taskCfg.Count ? new Color(213f / 255, 249f / 255, 1f) : new Color(240f / 255, 66f / 255, 60f / 255);

            SetUiSpriteName(_icon, taskCfg.Atlas, taskCfg.Image);
            for (int i = 0; i < _rewardsList.transform.childCount; i++)
            {
                // Only the first Items.Count reward slots stay visible, and any extra slots are
                // hidden.
                _rewardsList.transform.GetChild(i).gameObject.SetActive(i < taskCfg.Items.Count);
            }
            //setup reward items
            for (int i = 0; i < taskCfg.Items.Count; i++)
            {
                // With 3 slots and 5 rewards, slots 0-2 are filled, and the loop logs the error
                // and stops at i = 3.
                if (i >= _rewardsList.transform.childCount)
                {
                    Debug.LogError("Not Enough RewardItem In This Mission Prefab!");
                    break;
                }

                LoadRewardItem(_rewardsList.transform.GetChild(i).gameObject, taskCfg.Items[i], _tipsPos);
            }

            //check the task can get award or not
            IsTimeToRequestTask(element, task);

            // eState 0 shows the progress text and 1 shows the claim button. Any other value hides
            // both.
            _processText.gameObject.SetActive(task.eState == 0);
            _btnGetAward.gameObject.SetActive(task.eState == 1);

            // Uses assignment rather than +=, so binding the same element again on a refresh still
            // leaves one handler.
            UIEventListener.Get(_btnGetAward).onClick = OnClickGetAward;
        }

        private void OnClickGetAward(GameObject btn)
        {
            int id = 0;
            // A name that is not an integer leaves id at 0, which takes the early return below.
            int.TryParse(btn.transform.parent.name, out id);
            if (id == 0)
            {
                Debug.Log("获取物品ID为0！");
                return;
            }

            // The parsed chain id indexes _msgTaskMgr.Items to get the IDLink sent with the reward
            // request.
            Singleton<TaskMgr>.Instance.QuestGetReward(GameServer.Proto.Public.EnumTaskType.spdsTaskLink, _msgTaskMgr.Items[id].IDLink);
        }

        protected override void OnSTaskGetRewardRespond(object arg)
        {
            STaskGetReward RewardRespond = (GameServer.Proto.Protocol.STaskGetReward)arg;

            // Rebuilds the task-link grid once the reward response arrives.
            UpdateMissionPanel(GameServer.Proto.Public.EnumTaskType.spdsTaskLink, _missionGrid);
        }

        protected override void OnSTaskGetTaskLinkRespond(object arg)
        {
            // Rebuilds the grid when a task-link response arrives.
            UpdateMissionPanel(GameServer.Proto.Public.EnumTaskType.spdsTaskLink, _missionGrid);
        }

        protected override void OnOnSTaskGetListRespond(object arg)
        {
            // Rebuilds the grid when the task list response arrives.
            UpdateMissionPanel(GameServer.Proto.Public.EnumTaskType.spdsTaskLink, _missionGrid);
        }
    }
}
