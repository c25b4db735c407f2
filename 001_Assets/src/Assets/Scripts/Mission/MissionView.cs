/*
 * Base for the task-list panels: it reads one task category from the TaskMgr singleton, sorts its
 * task links and lays them out as rows under an NGUI grid, while each subclass fills the row
 * contents in LoadMissionElement. UpdateMissionPanel runs LoadTaskMgr, SortList and
 * ShowMissionList in that fixed order, and the three steps share state through _msgTaskMgr and
 * _taskList. onShow subscribes the three TaskMgr response handlers and onHide unsubscribes them;
 * subclasses override these handlers to refresh their list. LoadRewardItem fills one reward slot
 * and opens a tips panel on click, and IsTimeToRequestTask handles tasks that only complete within
 * an hour window.
 */
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using Assets.Scripts.Dungeon;
using System.Collections.Generic;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Public;
using System.Linq;
using GameServer.Proto.Commom;
using cfg;
using rule;
using AwardItem = GameServer.Proto.Protocol.AwardItem;
using Assets.Scripts.Tips;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using System;

namespace Assets.Scripts.Mission
{
    /// <summary>
    /// Subclasses supply row filling through LoadMissionElement and may replace the three response
    /// handlers; the base handlers do nothing except show the list-refresh alert.
    /// </summary>
    public abstract class MissionView : View
    {
        /// <summary>
        /// The task-category record last stored by LoadTaskMgr; it is null when the category key
        /// was missing. SortList reads its Items, and UIMissionDayPanel looks up reward clicks in
        /// it.
        /// </summary>
        protected MsgTTaskMgr _msgTaskMgr;
        /// <summary>
        /// Sorted task links that are currently laid out in the grid. SortList replaces this
        /// reference with a new sorted list, so an older reference to it goes stale.
        /// </summary>
        protected List<MsgTTaskLink> _taskList = new List<MsgTTaskLink>();

        protected MissionView() { }
        /// <summary>
        /// Builds the list for the given category straight away, through the same path as
        /// UpdateMissionPanel.
        /// </summary>
        protected MissionView(EnumTaskType type, GameObject mGrid)
        {
            UpdateMissionPanel(type, mGrid);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            // 将本身的位置设置为z轴-1位置是为了让背景图显示在后面
            this.transform.localPosition = new Vector3(0,0,-1);
            // Subscribing on every show and unsubscribing in onHide means the handlers only run
            // while the panel is visible; a subclass that also subscribes in Awake has to guard
            // against stacking handlers, as UIMissionDayPanel.EventResgit does.
            EventResgit();
        }
        protected override void onHide(System.Type childView = null)
        {
            EventRemove();
        }

        protected override void onDestroy()
        {
        }
        protected override void onInit()
        {
        }

        protected virtual void EventResgit()
        {
            // The handlers are virtual, so these += lines bind the subclass overrides; EventRemove
            // mirrors the same three events so that -= finds the same delegates.
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent += OnSTaskGetRewardRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetTaskLinkEvent += OnSTaskGetTaskLinkRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetListEvent += OnOnSTaskGetListRespond;
        }
        protected virtual void EventRemove()
        {
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent -= OnSTaskGetRewardRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetTaskLinkEvent -= OnSTaskGetTaskLinkRespond;
            Singleton<TaskMgr>.Instance.OnSTaskGetListEvent -= OnOnSTaskGetListRespond;
        }
        /// <summary>
        /// 通用更新任务列表
        /// type是任务类型，mGrid是显示的地方
        /// </summary>
        protected void UpdateMissionPanel(EnumTaskType type, GameObject mGrid)
        {
            // A missing grid aborts before any data is read, which leaves _msgTaskMgr and
            // _taskList unchanged.
            if (mGrid == null)
            {
                Debug.LogError("找不到任务列表的GameObject，子类是否没有赋值？");
                return;
            }
            MsgTTaskMgr taskMgr;
            // When the category key is missing, TryGetValue sets taskMgr to null. LoadTaskMgr then
            // stores that null and SortList returns early, so ShowMissionList redraws whatever
            // _taskList held from the previous call.
            Singleton<TaskMgr>.Instance.Items.TryGetValue((int)type, out taskMgr);
            LoadTaskMgr(taskMgr);
            // The order matters: SortList needs the _msgTaskMgr that LoadTaskMgr has just set, and
            // ShowMissionList reads _taskList only after SortList has reassigned it.
            SortList(_msgTaskMgr, _taskList);
            ShowMissionList(mGrid, _taskList);
            GameDebug.Log(type + "ListCount: " + _taskList.Count);
        }
        #region  加载任务数据
        /// <summary>
        /// Only assigns the record. When the manager's Items dictionary is null, it logs and keeps
        /// the previous _msgTaskMgr.
        /// </summary>
        protected void LoadTaskMgr(GameServer.Proto.Protocol.MsgTTaskMgr taskMgr)
        {
            if (Singleton<TaskMgr>.Instance.Items == null)
            {
                Debug.Log("无任务");
                return;
            }
            _msgTaskMgr = taskMgr;
        }
        /// <summary>
        /// 整理Dictionary中的数据，按状态从大到小排序，同状态按任务链ID排序
        /// </summary>
        protected void SortList(MsgTTaskMgr taskMgr, List<MsgTTaskLink> mList)
        {
            if (taskMgr == null) { return; }
            // mList is normally _taskList itself, so clearing it empties the old list before it is
            // refilled.
            mList.Clear();
            foreach (KeyValuePair<int, MsgTTaskLink> kv in taskMgr.Items)
            {
                // A link object that appears under two keys is added only once.
                if (!mList.Contains(kv.Value))
                {
                    mList.Add(kv.Value);
                }
            }
            // Higher eState values come first and ties go by ascending IDLink; for example, links
            // (state 2, id 30), (state 1, id 10) and (state 2, id 20) become ids 20, 30, 10. The
            // result is a new list stored in _taskList and is not written back into mList.
            _taskList = mList.OrderByDescending(t => t.eState).ThenBy(t => t.IDLink).ToList();
        }
        // 把所有元素内容赋值相关都写到这里
        protected void ShowMissionList(GameObject mGrid, List<MsgTTaskLink> mList)
        {

            // 将不够显示的节点禁用
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                // Child i stays active only when a task exists at index i; for example, 5 children
                // and 3 tasks leave children 3 and 4 inactive.
                mGrid.transform.GetChild(i).gameObject.SetActive(i < mList.Count);
            }

            for (int i = 0; i < mList.Count; i++)
            {
                GameObject missionElement;
                // 判断是否只做加载类使用
                if (i < mGrid.transform.childCount)
                {
                    missionElement = mGrid.transform.GetChild(i).gameObject;
                    LoadMissionElement(missionElement, mList[i]);
                }
                else
                {
                    // Rows beyond the existing children are cloned from child 0, so the grid needs
                    // at least one template child; the clone is reparented and its transform reset
                    // so the grid can place it.
                    missionElement = Instantiate(mGrid.transform.GetChild(0).gameObject) as GameObject;
                    missionElement.transform.parent = mGrid.transform;
                    missionElement.transform.localPosition = new Vector3(0, 0 , -1);
                    missionElement.transform.localEulerAngles = Vector3.zero;
                    missionElement.transform.localScale = Vector3.one;
                    LoadMissionElement(missionElement, mList[i]);
                }
                UIEventListener.Get(missionElement).onClick = delegate(GameObject btn)
                {
                    int ltemId = int.Parse(btn.name);  
                };
                // This runs after LoadMissionElement and hides rows whose link is already
                // submitted, whatever the subclass set.
                missionElement.SetActive(!(mList[i].eState == TaskState.Submit));
            }
            // 对Grid中排列的任务UI重新排序
            mGrid.GetComponent<UIGrid>().Reposition();
        }
        /// <summary>
        /// 任务进度、领奖状态会因功能触发变化
        /// 子类继承后修改元素内容
        /// 处理内容和链接对应的本地化工作
        /// </summary>
        protected virtual void LoadMissionElement(GameObject element, MsgTTaskLink task)
        {
        }
        /// <summary>
        /// 载入奖励物品的界面
        /// </summary>
        protected static void LoadRewardItem(GameObject reward, AwardItem item, Transform tipsTrans = null)
        {
            // The slot is hidden when the reward has no type, no config ID or a zero amount;
            // otherwise it needs children named Icon, Kuang, txt_Sign and txt_Value.
            if (item.AwardType == EnumRewardType.ENUMREWARDTYPE_NONE || item.CfgId == 0 || item.AwardNum == 0)
            {
                reward.SetActive(false);
                return;
            }

            UISprite rewardIcon = reward.FindChildGameObject("Icon").GetComponent<UISprite>();
            UISprite rewardKuang = reward.FindChildGameObject("Kuang").GetComponent<UISprite>();
            UILabel labSign = reward.FindChildGameObject("txt_Sign").GetComponent<UILabel>();
            UILabel rewardValue = reward.FindChildGameObject("txt_Value").GetComponent<UILabel>();
            // 显示奖励信息
            UIEventListener.Get(reward).onClick = delegate(GameObject btn)
            {
                if (tipsTrans != null)
                {
                    tipsTrans.position = reward.transform.position;
                }
          
                AwardTipsContext context = new AwardTipsContext()
                {
                    AwardItem = item,
                    ClickedTrans = tipsTrans == null ? reward.transform : tipsTrans,
                };
                // Rewards of type ENUMREWARDTYPE_HUOYUE open no tips panel, although tipsTrans has
                // still been moved.
                if (context.AwardItem.AwardType != EnumRewardType.ENUMREWARDTYPE_HUOYUE)
                {
                    ViewManager.Ins.ShowView<AwardTipsPanel>(View.LAYER_ALERT, context);
                }
            };
            string atals = string.Empty;
            string sprite = string.Empty;
            Common.GetAwardItemAtlasAndSprite(item, ref atals, ref sprite);
            View.SetUiSpriteName(rewardIcon, atals, sprite);

            // Both strings are passed by ref to the Common helpers, so they are reset here and the
            // frame lookup starts from empty values rather than the icon's.
            atals = string.Empty;
            sprite = string.Empty;
            Common.GetAwardItemFrameAtlasAndSprite(item, ref atals, ref sprite);
            View.SetUiSpriteName(rewardKuang, atals, sprite);

            labSign.text = Common.GetAwardItemSignText(item);
            // The count shows as x followed by the amount; for example, AwardNum 5 gives x5.
            rewardValue.text = "x" + item.AwardNum.ToString();

        }
        #endregion
        #region Phase change event

        /// <summary>
        /// Empty in the base; UIMissionMainPanel reacts to reward responses through its own
        /// OnGetRewardRespond handler.
        /// </summary>
        protected virtual void OnSTaskGetRewardRespond(object arg)
        {
        }

        /// <summary>
        /// 请求所有活动列表的回应
        /// </summary>
        protected virtual void OnSTaskGetTaskLinkRespond(object arg)
        {
        }
        /// <summary>
        /// 请求任务列表的回应
        /// </summary>
        protected virtual void OnOnSTaskGetListRespond(object arg)
        {
            // Subclasses that override this handler, such as UIMissionDayPanel, replace the alert
            // with a list reload.
            AlertBox.Show("任务列表刷新！", 54, 54, 54);
        }
        #endregion


        /// <summary>
        /// 设置了查看页面时间段才会显示托片
        /// </summary>
        public void IsTimeToRequestTask(GameObject element, MsgTTaskLink task)
        {
            GameObject btnGetReward = element.FindChildGameObject("bnt_Get");
            // 任务链配置
            TaskLinkCfg tasklinkCfg = CfgGenericity<TaskLinkCfg>.Get(task.IDLink);
            // 任务链首个任务的ID
            int StartID = tasklinkCfg.items[0];
            //用首个任务ID加上进度值得到当前任务ID
            int currentID = StartID + task.ProgressTaskLink;
            // 任务界面具体任务配置
            TaskCfg taskCfg = CfgGenericity<TaskCfg>.Get(currentID);
            // lstPar[0] is used as the hour the window opens and lstPar[1] as the hour it ends,
            // and only the current hour is compared. With 12 and 14: at hour 9 an alarm is set for
            // 12:00:00 and the label shows 时间未到; at hour 13 the task is marked complete at once;
            // at hour 14 or later the label shows 时间已过. Complete tasks and function types outside
            // TaskTimeTypeList return before this.
            UILabel missionProgress = element.FindChildGameObject("txt_Progress").GetComponent<UILabel>();
            // 已完成的就不继续判定了
            if (task.eState == TaskState.Complete) { return; }
            // 任务Type是否属于时间类型
            if (!Singleton<TaskMgr>.Instance.TaskTimeTypeList.Contains(taskCfg.FuncitonType)) { return; }
            // 判定时间是否到时
            if (RoleMgr.SystemTimeNow.Hour < (int)taskCfg.lstPar[1])
            {
                // 在当前时间小于时间段最小值时注册一个到时显示领取按钮的闹钟
                if (RoleMgr.SystemTimeNow.Hour < (int)taskCfg.lstPar[0])
                {
                    // The callback ignores its argument array. It shows the button captured from
                    // this row and marks the shared TaskMgr entry keyed by the chain's first task
                    // ID as complete with ProgressTask 1.
                    TimeUtil.DayAlarmCall((int)taskCfg.lstPar[0], 0, 0, delegate(object[] obj)
                    {
                        btnGetReward.SetActive(true);
                        Singleton<TaskMgr>.Instance.Items[tasklinkCfg.LinkType].Items[StartID].eState = TaskState.Complete;
                        Singleton<TaskMgr>.Instance.Items[tasklinkCfg.LinkType].Items[StartID].ProgressTask = 1;
                    }, new object[] { taskCfg.LinkType, StartID });
                    missionProgress.text = "时间未到";
                    missionProgress.color = new Color(0.9411765f, 0.25882354f, 0.23529412f);
                }
                // 在当前时间大于等于时间段最小值时直接设为完成并显示领取按钮
                else
                {
                    // Writes into the TaskMgr category chosen by the chain's LinkType, under the
                    // key StartID rather than currentID.
                    Singleton<TaskMgr>.Instance.Items[tasklinkCfg.LinkType].Items[StartID].eState = TaskState.Complete;
                    Singleton<TaskMgr>.Instance.Items[tasklinkCfg.LinkType].Items[StartID].ProgressTask = 1;
                    btnGetReward.SetActive(true);
                }
            }
            else
            {
                missionProgress.text = "时间已过";
            }

        }
        // 每日任务整点提交请求回调
        void TaskAlarmCallBack(object[] args)
        {
            // args[0] must hold a boxed EnumTaskType and args[1] a boxed int, in this order, or
            // the unboxing casts throw InvalidCastException.
            EnumTaskType taskType = (EnumTaskType)args[0];
            int itemId = (int)args[1];
            TaskMgr.Instance.QuestGetReward(taskType, itemId);
            GameDebug.Log("## Task Alarm CallBack Done!".GetColorLog(Color.yellow));
        }


    }
}
