using Assets.Scripts.Dungeon;
using Assets.Scripts.Public.UI;
using static Assets.Scripts.Public.Utils;
#region
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using cfg;
using GameServer.Proto.Protocol;
using Assets.Scripts.Item;
using Assets.Scripts.NetMsg.Handlers;
using Assets.Scripts.Module;
using GameServer.Proto.Public;
using Assets.Scripts.UI;
using Assets.Scripts.Offline;
using CTaskGetReward = Assets.Scripts.NetMsg.Task.CTaskGetReward;
#endregion

namespace Assets.Scripts.Dungeon
{
    public class TaskMgr : Singleton<TaskMgr>
    {
        public enum TaskConcerningTime
        {
            Energy = 20,
        }

        public readonly List<int> TaskTimeTypeList;
        public ObjectDelegate OnSTaskGetListEvent;
        public ObjectDelegate OnSTaskGetRewardEvent;
        public ObjectDelegate OnSTaskGetTaskLinkEvent;
        public TaskMgr()
        {
            TaskTimeTypeList = new List<int>{(int)TaskConcerningTime.Energy};
        }

        /// <summary>
        /// 每日：0
        /// 每周：1
        /// 成就：2
        /// </summary>
        public Dictionary<int, MsgTTaskMgr> Items { get; set; }

        public bool IsTipsOn
        {
            get { return IsTipOn_Day || IsTipOn_Week || IsTipOn_Achi; }
        }

        public bool IsTipOn_Day
        {
            get { return Items[0].Items.Any(s => s.Value.eState == (int) eTaskState.COMPLETEREWARD); }
        }

        public bool IsTipOn_Week
        {
            get { return Items[1].Items.Any(s => s.Value.eState == (int)eTaskState.COMPLETEREWARD); }
        }

        public bool IsTipOn_Achi
        {
            get { return Items[2].Items.Any(s => s.Value.eState == (int)eTaskState.COMPLETEREWARD); }
        }

        public void Init()
        {
            Items = new Dictionary<int, MsgTTaskMgr>();
            MsgEx<STaskGetList>.handler += OnSTaskGetList;
            MsgEx<STaskGetReward>.handler += OnSTaskGetReward;
            MsgEx<STaskGetTaskLink>.handler += OnSTaskGetTaskLink;
        }

        /// <summary>
        /// 请求领取任务奖励
        /// </summary>
        /// <param name="eType">任务类型：日常任务、成就任务、其他任务</param>
        /// <param name="idTaskLink">当前任务组奖励中的任务ID，1 or 2 or 3 or 4 or 5</param>
        public void QuestGetReward(EnumTaskType eType, int idTaskLink)
        {
            var req = new CTaskGetReward();
            req.SetData(new GameServer.Proto.Protocol.CTaskGetReward(){IDTaskType = (int)eType, IDTaskLink = idTaskLink});
            OnlineMgr.Ins.Send(req);
        }

        public void OnSTaskGetList(STaskGetList msg)
        {
            foreach (var kvpair in msg.Items)
            {
                //taskType 每日任务0；每周任务1；成就任务2；其他任务3
                var taskType = kvpair.Key;
                MsgTTaskMgr task;
                if (!Items.TryGetValue(taskType, out task))
                {
                    task = new MsgTTaskMgr();
                    Items.Add(taskType, task);
                }
                task.CostRefreeshTime = kvpair.Value.CostRefreeshTime;
                task.Items.Clear();
                task.Items = kvpair.Value.Items;
            }
            if (OnSTaskGetListEvent != null)
            {
                OnSTaskGetListEvent.Invoke(msg);
            }
        }

        public void OnSTaskGetReward(STaskGetReward msg)
        {
            if (msg.bSuccess)
            {
                if (OnSTaskGetRewardEvent != null)
                {
                    OnSTaskGetRewardEvent.Invoke(msg);
                }
                var idTaskLink = msg.IDTaskLink + Items[msg.IDTaskType].Items[msg.IDTaskLink].ProgressTaskLink;
                var task = CfgGenericity<TaskCfg>.Get(idTaskLink - 1);
                UIGoodsTips.ShowAward(task.Items);
            }
        }

        public void OnSTaskGetTaskLink(STaskGetTaskLink msg)
        {
            MsgTTaskMgr currentTask;
            var dictKey = msg.eLinkType;
            if (!Items.TryGetValue(dictKey, out currentTask))
            {
                currentTask = new MsgTTaskMgr();
                Items.Add(dictKey , currentTask);
            }
            MsgTTaskLink currentTaskLink;
            if (!currentTask.Items.TryGetValue(msg.taskLink.IDLink, out currentTaskLink))
            {
                currentTaskLink = new MsgTTaskLink();
                currentTaskLink.IDLink = msg.taskLink.IDLink;
                currentTask.Items.Add(currentTaskLink.IDLink, currentTaskLink);
            }
            currentTaskLink.eState = msg.taskLink.eState;
            currentTaskLink.ProgressTaskLink = msg.taskLink.ProgressTaskLink;
            currentTaskLink.ProgressTask = msg.taskLink.ProgressTask;
            if (OnSTaskGetTaskLinkEvent != null)
            {
                OnSTaskGetTaskLinkEvent.Invoke(msg);
            }
        }
    }
}
