/*
 * Fills a scroll grid with the weekly task list, building on the MissionView base. Awake finds the
 * scroll view, grid and tips anchor, registers events and calls UpdateMissionPanel for the week
 * type. LoadMissionElement is the hook that fills one grid element from a MsgTTaskLink. Finished
 * tasks are hidden, and others get a title, progress, icon, rewards and a goto or claim button by
 * state. Claiming reads the task id back from the element name and asks TaskMgr for the reward,
 * and task-list and task-link responses rebuild the grid.
 */
using System;
using UnityEngine;
using GameServer.Proto;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Dungeon;


namespace Assets.Scripts.Mission
{
    public class UIMissionWeekPanel : MissionView
    {
        private GameObject Root;
        private GameObject _btnClose;
        private GameObject _scrollView;
        private GameObject _missionGrid;
        private Transform _tipsPos;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = this.gameObject;
            _scrollView = PublicFunExt.FindChildGameObject(Root, "scrollGrid_ScrollView");
            _missionGrid = PublicFunExt.FindChildGameObject(_scrollView, "grid_Grid");
            _tipsPos = PublicFunExt.FindChild(transform, "TipsPos");

            AddButtonEvent();
            EventResgit();
            UpdateMissionPanel(EnumTaskType.EnumTaskTypeWeek, _missionGrid);
        }

        protected override void onInit()
        {
           

        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);

            GameDebug.Log("UIMissionWeekPanel----> Panel Depth:" + transform.GetComponent<UIPanel>().depth);
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide();
        }

        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void EventResgit()
        {
            // Earlier registrations are removed first so that the base registers the handlers
            // afresh.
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
            if (task.eState == (int)EnumTaskState.EnumTaskStateFinish)//如果奖励领取了  不加载该奖励
            {
                element.SetActive(false);
                return;
            }
            UILabel _txtTitle = PublicFunExt.FindChildGameObject(element, "txt_Title").GetComponent<UILabel>();
            UISprite _iconSprite = PublicFunExt.FindChildGameObject(element, "TaskIcon").GetComponent<UISprite>();
            UILabel _txtProgress = PublicFunExt.FindChildGameObject(element, "txt_Progress").GetComponent<UILabel>();
            GameObject _rewardList = PublicFunExt.FindChildGameObject(element, "RewardsList");
            GameObject _btnGoto = PublicFunExt.FindChildGameObject(element, "bnt_Goto");
            GameObject _getBtn = PublicFunExt.FindChildGameObject(element, "bnt_Get");

            TaskLinkCfg tasklinkCfg = CfgGenericity<TaskLinkCfg>.Get(task.IDLink);
            // Task id is the link's first id plus the progress within the link: items[0] 5001 with
            // ProgressTaskLink 2 gives 5003. It is stored as the element name for OnClickGetAward.
            int taskId = tasklinkCfg.items[0] + task.ProgressTaskLink;
            element.name = taskId.ToString();

            TaskCfg taskCfg = CfgGenericity<TaskCfg>.Get(taskId);
            _txtTitle.text = taskCfg.Title;
            _txtProgress.text = string.Format("{0}/{1}", task.ProgressTask, taskCfg.Count);
            // Progress at or above the target Count gets one color and anything below it the
            // other, so 3/3 and 4/3 match while 2/3 differs.
            if(task.ProgressTask >= taskCfg.Count)
            {
                _txtProgress.color = new Color(213f / 255f, 249f / 255f, 1);
            }
            else
            {
                _txtProgress.color = new Color(240f / 255f, 66f / 255f, 60f / 255f);
            }

            View.SetUiSpriteName(_iconSprite, taskCfg.Atlas, taskCfg.Image);
            // Only as many reward slots as configured items stay active; items beyond the slots in
            // the prefab are logged and skipped.
            for (int i = 0; i < _rewardList.transform.childCount; i++)
            {
                _rewardList.transform.GetChild(i).gameObject.SetActive(i < taskCfg.Items.Count);
            }
            for (int i = 0; i < taskCfg.Items.Count; i++)
            {
                if (i >= _rewardList.transform.childCount)
                {
                    Debug.LogError("Not Enough RewardItem In This Mission Prefab!");
                    break;
                }
                var itemObj = _rewardList.transform.GetChild(i).gameObject;
                LoadRewardItem(_rewardList.transform.GetChild(i).gameObject, taskCfg.Items[i], _tipsPos);
            }
            IsTimeToRequestTask(element, task);
            // State decides the controls: Doing shows progress and goto, and ToBeCommit shows only
            // the claim button. Finish has already returned above.
            _txtProgress.gameObject.SetActive(task.eState == (int)EnumTaskState.EnumTaskStateDoing);
            _btnGoto.gameObject.SetActive(task.eState == (int)EnumTaskState.EnumTaskStateDoing);
            _getBtn.gameObject.SetActive(task.eState == (int)EnumTaskState.EnumTaskStateToBeCommit);

            UIEventListener.Get(_btnGoto).onClick = delegate (GameObject btn)
            {
                // Goto opens UIMissionMainPanel on the screen named by the link's LinkUi, cast to
                // EnumUI.
                UI.View.ShowEnmuUIPanel(typeof(UIMissionMainPanel), (UI.EnumUI)tasklinkCfg.LinkUi);
            };
            UIEventListener.Get(_getBtn).onClick = OnClickGetAward;
        }

        private void OnClickGetAward(GameObject btn)
        {
            int itemId = 0;
            // The parent is the element renamed to the task id; a name that does not parse leaves
            // 0 and the click does nothing.
            int.TryParse(btn.transform.parent.name, out itemId);
            if (itemId == 0)
            {
                Debug.Log("获取物品ID为0！");
                return;
            }
            // The task id is used as the key into _msgTaskMgr.Items to find the link whose reward
            // is requested.
            Singleton<TaskMgr>.Instance.QuestGetReward(EnumTaskType.EnumTaskTypeWeek, _msgTaskMgr.Items[itemId].IDLink);
        }

        protected override void OnSTaskGetRewardRespond(object arg)
        {
            STaskGetReward response = (STaskGetReward)arg;
        }

        protected override void OnSTaskGetTaskLinkRespond(object arg)
        {
            // A changed task link rebuilds the whole week grid, as does a new task list below.
            UpdateMissionPanel(EnumTaskType.EnumTaskTypeWeek, _missionGrid);
        }

        protected override void OnOnSTaskGetListRespond(object arg)
        {
            UpdateMissionPanel(EnumTaskType.EnumTaskTypeWeek, _missionGrid);
        }
    }
}
