/*
 * Runs one guide step. When its begin event fires and both the group's and its own conditions
 * pass, it starts a chain of configured behaviors by dispatching event codes. It waits for each
 * behavior's finish code, and after the last one it reports back to its group. Progress is kept in
 * the static GuideGroup.GuideItemFinishedDic and GuideItemTriggerDic keyed by item id, while group
 * completion is read from GuideMgr.GuideGroupDic. Init must run before any event arrives, since it
 * stores the configs and registers every listener, and only the group's first item also listens
 * for the group's force-trigger code.
 */
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.ClientCfg;
using Assets.Scripts.Guide;
using Assets.Scripts.Role;
using Assets.Scripts.Public;
using UnityEngine;
using cfg;

namespace Assets.Scripts.Guide
{
    public class GuideItem
    {
        private EventCenter.OnEvent _guideItemTriger;
        /// <summary>
        /// Set in Init; true for items at or past the group's checkpoint, which are held back while
        /// GuideMgr.IsNeverGuide is still true.
        /// </summary>
        public bool CanSkipAfterLogin;
        private EventCenter.OnStrEvent _groupFinishEvent; //引导Item完成后，转发给Group
        /// <summary>
        /// Index of the running behavior; starts at 0 and is advanced by OnHandleBehaviorFinsh
        /// until it equals the behavior count.
        /// </summary>
        private int curBehaviorIndex;

        public GuideItem()
        {
        }

        public int ItemCfgId { get; set; }

        /// <summary>
        /// Item 配置
        /// </summary>
        public GuideItemCfg ItemCfg { get; set; }

        /// <summary>
        /// Group 配置
        /// </summary>
        public GuideGroupCfg GroupCfg { get; set; }

        /// <summary>
        /// 所在的组
        /// </summary>
        public GuideGroup myGroup { get; set; }

        public int CurBehaviorIndex
        {
            get { return curBehaviorIndex; }

            private set { curBehaviorIndex = value; }
        }

        public virtual void Init(GuideItemCfg itemCfg, EventCenter.OnStrEvent finishCall, GuideGroup group)
        {
            ItemCfgId = itemCfg.CfgId;
            ItemCfg = itemCfg;
            myGroup = group;
            GroupCfg = group.GroupCfg;

            // A checkpoint of 0 or below disables skipping. Example: CheckPoint 1005 with item
            // 1007 gives true, item 1003 gives false.
            CanSkipAfterLogin = GroupCfg.CheckPoint > 0 && ItemCfgId >= GroupCfg.CheckPoint;

            // Creates one behavior per configured entry, in config order.
            for (int i = 0; i < itemCfg.Behavior.Count; i++)
            {
                GuideBehaviorFactory.CreateGuideBehavior(itemCfg.Behavior[i]);
            }

            _groupFinishEvent = finishCall;
            // AddListener reads ItemCfg, myGroup and GroupCfg, so it must come after they are
            // assigned.
            AddListener();
        }

        /// <summary>
        /// Registers the begin listener, the finish listener for behavior index 0 (CurBehaviorIndex
        /// right after Init) and the all-behaviors-ended listener; finish listeners for later
        /// indexes are swapped in by OnHandleBehaviorFinsh.
        /// </summary>
        private void AddListener()
        {
            //监听引导开始
            Singleton<GuideEvent>.Instance.EventTrigerAdd((eGuideEvent) ItemCfg.Event1Index, ItemCfg,
                OnBeginTriggerEvent);
            //监听行为完成
            Singleton<EventCenter>.Instance.AddListener(GuideMgr.GetTrigerCode(ItemCfgId, CurBehaviorIndex, false),
                OnHandleBehaviorFinsh);
            //监听全部行为完成
            Singleton<EventCenter>.Instance.AddListener(GetAllBehaviorEndCode(ItemCfgId), OnEndGuideItemEvent);

            // Only the group's first item answers a force trigger, so a forced start runs the
            // group from its beginning; FirstItemID 0 means no item qualifies.
            if (myGroup.FirstItemID != 0 && myGroup.FirstItemID == ItemCfgId)
            {
                //监听强制触发
                string code = EventCenter.GetEventCode(eCodeType.GuideGroupForceTrigger, GroupCfg.CfgId);
                Singleton<EventCenter>.Instance.AddListener(code, OnForceTriggerEvent);
            }
        }

        /// <summary>
        /// 检测条件
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckCondition()
        {
            //整组的条件检测
            foreach (GuideItemCondition temp in GroupCfg.ConditionList)
            {
                // Group conditions are checked first and the first failure stops the loop, so
                // later conditions are neither evaluated nor logged.
                if (!Checked(temp))
                    return false;
            }

            //Item条件检测
            foreach (GuideItemCondition temp in ItemCfg.ConditionList)
            {
                if (!Checked(temp))
                {
                    return false;
                }
            }
            // Passes only when all conditions hold and the item is not finished; the indexer needs
            // an entry for this id in GuideItemFinishedDic, otherwise it throws
            // KeyNotFoundException.
            if (!GuideGroup.GuideItemFinishedDic[ItemCfgId])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike CheckCondition, looks only at the item's own conditions and ignores group
        /// conditions and the finished flag; an empty list returns true.
        /// </summary>
        public virtual bool CheckFinishCondition()
        {
            //Item条件检测
            foreach (GuideItemCondition temp in ItemCfg.ConditionList)
            {
                if (!Checked(temp))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluates one condition by Type, with Arg as an id or threshold; each failing case logs
        /// the type and this item's id, and an unknown type logs an error and fails.
        /// </summary>
        private bool Checked(GuideItemCondition tempCon)
        {
            switch (tempCon.Type)
            {
                case 1: //类型1.完成某一个引导
                    // Arg is a guide item id; its group is looked up so the condition also passes
                    // when that group has any entry in GuideGroupDic, whether its value is true or
                    // false.
                    int groupId = CfgGenericity<GuideItemCfg>.Get(tempCon.Arg).GroupId;
                    if ((GuideGroup.GuideItemFinishedDic.ContainsKey(tempCon.Arg) &&
                         GuideGroup.GuideItemFinishedDic[tempCon.Arg]) ||
                        Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(groupId))
                    {
                        return true;
                    }
                    else
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 1 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                        return false;
                    }

                case 2: //类型2.完成某一个引导组
                    // Passes on key presence alone, so a group stored with false still counts.
                    bool isFinished2 = Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(tempCon.Arg);
                    if (!isFinished2)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 2 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }
                    return isFinished2;

                case 3: //类型3.战力X开启
                    // Compares RoleMgr.GetZhanli() with Arg; with Arg 5000 a value of 5000 passes
                    // and 4999 fails.
                    bool isFinished3 = RoleMgr.Instance.GetZhanli() >= tempCon.Arg;

                    if (!isFinished3)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 3 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }

                    return isFinished3;

                case 4: //类型4.完成引导项X开启
                    if (GuideGroup.GuideItemFinishedDic.ContainsKey(tempCon.Arg) &&
                        GuideGroup.GuideItemFinishedDic[tempCon.Arg])
                    {
                        return true;
                    }

                    GameDebug.Log(Utils.GetColorLog("Condition 4 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    return false;

                case 5: //类型5.编队单个武将等级X
                    // Passes if any troop in the current formation has Level of at least Arg; an
                    // empty troop list fails.
                    bool isFinished5 =
                        FormationMgr.Instance.GetFormation().Troops.Exists(t => t.Level >= tempCon.Arg);

                    if (!isFinished5)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 5 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }

                    return isFinished5;

                case 6: //类型6.玩家等级X
                    var playerLv = RoleMgr.Instance.Level;
                    int condLv = tempCon.Arg;
                    var isFinished6 = (playerLv >= condLv);

                    if (!isFinished6)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 6 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }

                    return isFinished6;

                case 7: //类型7.不能为引导组X
                    // Fails only when the group is in GuideGroupDic with true; an absent group, or
                    // one stored as false, passes.
                    bool isFinished7 = true;
                    if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(tempCon.Arg))
                    {
                        isFinished7 = !Singleton<GuideMgr>.Instance.GuideGroupDic[tempCon.Arg];
                    }

                    if (!isFinished7)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 7 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }

                    return isFinished7;

                case 8: //类型8.引导组未完成X(针对引导项的开启，不是引导组)
                    // The inverse of type 4: passes unless item Arg is recorded as finished, so an
                    // item with no entry passes.
                    if (GuideGroup.GuideItemFinishedDic.ContainsKey(tempCon.Arg) &&
                        GuideGroup.GuideItemFinishedDic[tempCon.Arg])
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 8 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                        return false;
                    }

                    return true;

                case 9: //当前关卡通关
                    // Asks ChapterMgr whether stage Arg is cleared, passing false as the second
                    // argument.
                    bool isFinished9 = Singleton<ChapterMgr>.Instance.IsStageClear(tempCon.Arg, false);

                    if (!isFinished9)
                    {
                        GameDebug.Log(Utils.GetColorLog("Condition 9 Field!! itemID:" + ItemCfg.CfgId, Color.red));
                    }

                    return isFinished9;

                default:
                {
                    Debug.LogError("错误:无对应条件类型Type:" + tempCon.Type);
                    return false;
                }
            }
        }

        /// <summary>
        /// 引导开始触发
        /// </summary>
        /// <param name="name"></param>
        /// <param name="argObj"></param>
        private void OnBeginTriggerEvent(string name, object argObj)
        {
            // The trigger flag is checked and then set before anything else, so a repeated begin
            // event for this item does nothing; like CheckCondition, the indexers need entries for
            // this id.
            if (CheckCondition() && !GuideGroup.GuideItemTriggerDic[ItemCfgId])
            {
                GuideGroup.GuideItemTriggerDic[ItemCfgId] = true; //正在触发
                if (!GuideGroup.GuideItemFinishedDic[ItemCfgId])
                {
                    // Checkpoint items are not started while IsNeverGuide is true, and the trigger
                    // flag stays set with the listeners still registered. Otherwise the first
                    // started item clears IsNeverGuide, so later checkpoint items may start.
                    if (Singleton<GuideMgr>.Instance.IsNeverGuide&&CanSkipAfterLogin) return;
                    Singleton<GuideMgr>.Instance.IsNeverGuide = false;
                    // The begin and force listeners are removed after starting, so neither event
                    // can start this item a second time.
                    OnBeginBehavior();
                    //解除该组其他Item的事件注册
                    Singleton<GuideEvent>.Instance.EventTrigerRemove((eGuideEvent) ItemCfg.Event1Index, ItemCfg,
                        OnBeginTriggerEvent);
                    string code = EventCenter.GetEventCode(eCodeType.GuideGroupForceTrigger, GroupCfg.CfgId);
                    Singleton<EventCenter>.Instance.RemoveListener(code, OnForceTriggerEvent);
                }
            }
        }

        /// <summary>
        /// 强制触发
        /// </summary>
        private void OnForceTriggerEvent(string name, object argObj)
        {
            // Both checks only log; the item is started whatever its trigger and finished flags
            // are, subject to the same IsNeverGuide skip as the normal begin path.
            if (GuideGroup.GuideItemTriggerDic[ItemCfgId])
            {
                GameDebug.LogError("Group " + GroupCfg.CfgId + " has already been finished!!!");
            }

            GuideGroup.GuideItemTriggerDic[ItemCfgId] = true; //正在触发
            if (!GuideGroup.GuideItemFinishedDic[ItemCfgId])
            {
                GameDebug.LogError("Item " + ItemCfgId + " has not been finished!!!");
            }

            if (Singleton<GuideMgr>.Instance.IsNeverGuide && CanSkipAfterLogin) return;
            Singleton<GuideMgr>.Instance.IsNeverGuide = false;
            OnBeginBehavior();
            //解除该组其他Item的事件注册
            Singleton<GuideEvent>.Instance.EventTrigerRemove((eGuideEvent) ItemCfg.Event1Index, ItemCfg,
                OnBeginTriggerEvent);
            string code = EventCenter.GetEventCode(eCodeType.GuideGroupForceTrigger, GroupCfg.CfgId);
            Singleton<EventCenter>.Instance.RemoveListener(code, OnForceTriggerEvent);
        }

        /// <summary>
        /// 开始行为
        /// </summary>
        public void OnBeginBehavior()
        {
            // The main camera is switched off for the whole guide item and switched back on in
            // OnEndGuideItemEvent.
            if (MainRotateCamera.Ins != null)
                MainRotateCamera.Ins.Actived(false);
            GameDebug.Log(Utils.GetColorLog("Guide Begin!! Item:" + ItemCfgId, Color.green));

            // With no behaviors the item finishes at once by dispatching its end code, which
            // OnEndGuideItemEvent handles.
            if (ItemCfg.Behavior.Count == 0)
            {
                Singleton<EventCenter>.Instance.DispatchEvent(GetAllBehaviorEndCode(ItemCfgId), ItemCfg.FinishEventArg);
                return;
            }
            
            // Starts behavior 0 with the item's Event1Arg; the behavior reports back through the
            // matching off code that AddListener registered.
            string code = GuideMgr.GetTrigerCode(ItemCfgId, 0);
            Singleton<EventCenter>.Instance.DispatchEvent(code, ItemCfg.Event1Arg);
        }

        /// <summary>
        /// 行为全部完成
        /// </summary>
        public void OnEndGuideItemEvent(string eventCode, object args)
        {
            if (MainRotateCamera.Ins != null)
                MainRotateCamera.Ins.Actived(true);

            // Removing the end listener first means a second end dispatch for this item is not
            // handled again.
            Singleton<EventCenter>.Instance.RemoveListener(GetAllBehaviorEndCode(ItemCfgId), OnEndGuideItemEvent);
            if (_groupFinishEvent != null)
            {
                // The group callback receives a null name and the item id as its argument.
                _groupFinishEvent(null, ItemCfgId);
            }

            string eventCode2 = EventCenter.GetEventCode(eCodeType.GuideItemTrigerOff, ItemCfgId);
            // Broadcasts that this item has finished, passing its id.
            Singleton<EventCenter>.Instance.DispatchEvent(eventCode2, ItemCfgId);

            #region 做检测点时同步服务器
            // When this item is the group's checkpoint, OnSaveFinishGroupToSever is dispatched
            // with the group id.
            if (ItemCfgId == GroupCfg.CheckPoint)//检测点到达,通知服务器
            {
                Singleton<EventCenter>.Instance.DispatchEvent(eEvent.OnSaveFinishGroupToSever,ItemCfg.GroupId);
            }
            #endregion
        }

        public void OnHandleBehaviorFinsh(string eventCode, object args)
        {
            // Removes the listener for the behavior that just finished, so its off code no longer
            // advances this item.
            string erasorCode = GuideMgr.GetTrigerCode(ItemCfgId, CurBehaviorIndex, false);
            Singleton<EventCenter>.Instance.RemoveListener(erasorCode, OnHandleBehaviorFinsh);

            CurBehaviorIndex++;

            // Example with 3 behaviors: finishing 0 starts 1, finishing 1 starts 2, and finishing
            // 2 makes the index 3, which equals Count and dispatches the end code.
            if (CurBehaviorIndex < ItemCfg.Behavior.Count)
            {
                string code = GuideMgr.GetTrigerCode(ItemCfgId, CurBehaviorIndex);
                // Each later behavior gets its own Args, whereas behavior 0 got the item's
                // Event1Arg.
                Singleton<EventCenter>.Instance.DispatchEvent(code, ItemCfg.Behavior[CurBehaviorIndex].Args);
                Singleton<EventCenter>.Instance.AddListener(GuideMgr.GetTrigerCode(ItemCfgId, CurBehaviorIndex, false),
                    OnHandleBehaviorFinsh);
            }
            else
            {
                Singleton<EventCenter>.Instance.DispatchEvent(GetAllBehaviorEndCode(ItemCfgId), ItemCfg.FinishEventArg);
                return;
            }
        }

        /// <summary>
        /// Example: item 1201 gives "GD_1201_End"; the same string is used both to listen and to
        /// dispatch, so both sides must build it here.
        /// </summary>
        private string GetAllBehaviorEndCode(int guideItemID)
        {
            return "GD_" + guideItemID + "_End";
        }
    }
}
