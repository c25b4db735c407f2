/*
 * Runs one configured guide group. Init first checks GuideMgr's finished-group dictionary. If the
 * group is not finished, Init builds the group's guide items, records their flags in static
 * dictionaries that every group shares, and subscribes to the events that can complete the group.
 * A group can report completion to GuideMgr.SendGroupFinishToServer with true in three ways. The
 * first is the configured finishing item reporting done through OnGuideItemFinished. The second is
 * a matching stage battle result. The third, for classify_03 groups, is the three-hero mail
 * reaching its end status. Each battle, mail or checkpoint handler unsubscribes after it sends. A
 * separate checkpoint event sends the same call with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.ClientCfg;
using Assets.Scripts.Mail;
using static Assets.Scripts.Public.Utils;
using Utils = Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.Statistics;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Mail;
using UnityEngine;

namespace Assets.Scripts.Guide
{
    /// <summary>
    ///     游戏全局引导组
    /// </summary>
    public class GuideGroup
    {

        #region Property
        /// <summary>
        /// 当前组的配置Id
        /// </summary>
        public int GroupCfgId { get; set; }
        /// <summary>
        /// 整个项过的完成情况
        /// </summary>
        public bool IsFinished { get; set; }
        /// <summary>
        /// 组里的第一个引导项起始CfgId
        /// </summary>
        public int FirstItemID { get; private set; }

        /// <summary>
        /// Assigned in Init; the handlers below read BattleStageCfgId, GroupFinishedItemId, Type
        /// and FinishThenDoGroupID from it.
        /// </summary>
        public GuideGroupCfg GroupCfg { get; set; }
        /// <summary>
        /// Keyed by item config id and shared by all groups, because it is static. CreateGuideItems
        /// adds false entries and OnGuideItemFinished sets them to true. GuideEvent reads this
        /// dictionary for its unlock checks.
        /// </summary>
        private static Dictionary<int, bool> _mGuideItemFinishedDic = new Dictionary<int, bool>();        //所有引导项完成信息;
        public static Dictionary<int, bool> GuideItemFinishedDic
        {
            get { return _mGuideItemFinishedDic; }
        }

        /// <summary>
        /// Filled and set in step with the finished dictionary, but kept separately from it.
        /// </summary>
        private static Dictionary<int, bool> _mGuideItemUmengFinishedDic = new Dictionary<int, bool>();        //所有引导项完成信息;

        public static Dictionary<int, bool> ItemUmengFinishedDic
        {
            get { return _mGuideItemUmengFinishedDic; }
        }

        /// <summary>
        /// Added as false for each created item in CreateGuideItems. Nothing in this class sets it
        /// to true.
        /// </summary>
        private static Dictionary<int, bool> _mGuideItemTriggerDic = new Dictionary<int, bool>();        //所有引导项是否触发器已执行信息;


        public static Dictionary<int, bool> GuideItemTriggerDic
        {
            get { return _mGuideItemTriggerDic; }
        }
        #endregion

        #region public function
        /// <summary>
        /// 引导组初始化
        /// </summary>
        /// <param name="groupCfg"></param>
        public void Init(GuideGroupCfg groupCfg)
        {
            // Both values must be set before GetIsFinished and the branches below, because those
            // read GroupCfgId and GroupCfg.
            GroupCfgId = groupCfg.CfgId;
            GroupCfg = groupCfg;
            // If the group is already finished, nothing is subscribed and no items are created, so
            // FirstItemID stays 0.
            GetIsFinished(GroupCfgId);
            if (IsFinished == false)
            {
                // A group with no finishing item can only complete through a battle result whose
                // stage id matches BattleStageCfgId.
                if (GroupCfg.GroupFinishedItemId == 0)
                {
                    Singleton<BattleMgr>.Instance.OnStageBattleResult += BattleResult;
                }

                // classify_03 groups also listen for mail reads. OnGuideItemFinished skips these
                // groups, so the finishing item cannot complete them.
                if (groupCfg.Type == (int)E_GroupType.classify_03)
                {
                    Singleton<MailMgr>.Instance.OnSReadMail += SReadMailResult;
                }

                CreateGuideItems();
                // Listens for checkpoint saves; SaveFinishToServer removes this listener after its
                // first matching id.
                Singleton<EventCenter>.Instance.AddListener(eEvent.OnSaveFinishGroupToSever, SaveFinishToServer);
            }
           
            
        }

        private void SReadMailResult(GameServer.Proto.Protocol.Mail.SReadMail obj)
        {
            Debug.Log("已接收邮件领取物品事件");
            if (obj.Result)
            {
                // Only the first mail of type KXSG_Sys_3Hero is checked. Exists guards the Find,
                // so Status is never read from a missing mail.
                if (Singleton<MailMgr>.Instance.AllMails.Exists(t=>t.Type == MailType.KXSG_Sys_3Hero))
                {
                    if (Singleton<MailMgr>.Instance.AllMails.Find(t=>t.Type == MailType.KXSG_Sys_3Hero).Status ==EnumMailStatus.EEnd)
                    {
                        Debug.Log("进阶用的3个武将已全部领取完");
                        Singleton<GuideMgr>.Instance.SendGroupFinishToServer(GroupCfgId, true);
                        // Unsubscribing means later mail reads cannot report the group again.
                        Singleton<MailMgr>.Instance.OnSReadMail -= SReadMailResult;
                    }
                }
            }
        }

        /// <summary>
        /// 战斗结果返回
        /// </summary>
        private void BattleResult(SBtResult msg)
        {
            if (Main.Ins.IsOpenGuide)
            {
                Debug.Log("已接收战斗结束返回结果");
                // Only the stage set in the group config completes it; results from any other
                // stage are ignored and the subscription stays.
                if (msg.StageInfo.StageId == GroupCfg.BattleStageCfgId)
                {
                    Debug.LogError("战斗节" + msg.StageInfo.StageId + "已完成");
                    Singleton<GuideMgr>.Instance.SendGroupFinishToServer(GroupCfgId, true);
                    // Removing the handler stops a replay of the same stage from sending
                    // completion a second time.
                    Singleton<BattleMgr>.Instance.OnStageBattleResult -= BattleResult;
                }
            }
        }

        /// <summary>
        /// 引导项完成事件触发();
        /// </summary>
        /// <param name="argObj"></param>
        private void OnGuideItemFinished(string name, object argObj)
        {
            // argObj must be a boxed int, or the cast throws InvalidCastException.
            int itemCfgId = (int)argObj;
            int groupId = CfgGenericity<GuideItemCfg>.Get(itemCfgId).GroupId;
            // Items from other groups are filtered out here, so a finish event affects only this
            // group.
            if (groupId == GroupCfgId)
            {
                //记录引导完成情况分析
                Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().FinishNewerGuide(itemCfgId);

                // The indexer assignment adds the key if it is missing, so this succeeds even for
                // items that CreateGuideItems never registered.
                ItemUmengFinishedDic[itemCfgId] = true;
                GuideItemFinishedDic[itemCfgId] = true;
                GameDebug.Log(Utils.GetColorLog("GuideGroup.OnGuideItemFinished引导项" + itemCfgId + "已完成", Color.yellow));

                //检测组完成ID，是否要记录
                if (GroupCfg.GroupFinishedItemId != 0)
                {
                    //与组完成Id相同时记录组完成
                    if (GroupCfg.Type != (int)E_GroupType.classify_03 && itemCfgId == GroupCfg.GroupFinishedItemId)
                    {
                        // For example, if GroupFinishedItemId is 2100 and item 2100 finishes in a
                        // non-classify_03 group, the group is reported with true. If
                        // FinishThenDoGroupID is nonzero, that next group is then forced through
                        // an EventCenter code.
                        Singleton<GuideMgr>.Instance.SendGroupFinishToServer(GroupCfgId, true);
                        if (GroupCfg.FinishThenDoGroupID != 0)
                        {
                            Singleton<EventCenter>.Instance.DispatchEvent(
                                EventCenter.GetEventCode(eCodeType.GuideGroupForceTrigger, GroupCfg.FinishThenDoGroupID),
                                null);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 数据存储至服务器（Point）
        /// </summary>
        public void SaveFinishToServer(eEvent type, object argObj)
        {
            // argObj must be a boxed int group id.
            int id = (int)argObj;
            if (id == GroupCfgId)
            {
                // Passes false, unlike the completion paths in this class, which pass true; the
                // listener is then removed so this group saves only once.
                Singleton<GuideMgr>.Instance.SendGroupFinishToServer(GroupCfgId, false);
                Singleton<EventCenter>.Instance.RemoveListener(eEvent.OnSaveFinishGroupToSever, SaveFinishToServer);
                GameDebug.Log(Utils.GetColorLog("CheckPoint Reached! Gourp:" + GroupCfgId, Color.yellow));
            }

        }
        /// <summary>
        /// 依据完成状态
        /// </summary>
        /// <param name="groupCfgId"></param>
        private void GetIsFinished(int groupCfgId)
        {
            bool isFinshed = false;
            // Any entry for the group counts as finished, whatever its value. A stored false is
            // only logged as an error and does not change the result.
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.TryGetValue(groupCfgId, out isFinshed))
            {
                IsFinished = true;
                if (isFinshed != true)
                {
                    GameDebug.LogError("错误:已完成引导组完成情况没有设置成true!");
                }
            }
            else
            {
                IsFinished = false;
            }
        }

        /// <summary>
        /// 获取所有的属于引导组的引导项
        /// </summary>
        public List<GuideItemCfg> GetGroupItemsCfgList(int groupCfgId)
        {
            List<GuideItemCfg> itemCfgList = null;
           
            // Keeps the config list order, and the result is empty when no item matches. FindAll
            // already returns a new list, and ToList copies it once more.
            itemCfgList = CfgGenericity<GuideItemCfg>.GetAllList().FindAll(t => t.GroupId == groupCfgId).ToList();
           
            return itemCfgList;
        }

        /// <summary>
        /// 创建引导项view
        /// </summary>
        private void CreateGuideItems()
        {
            // Items are created in config order, so the first config in that order sets
            // FirstItemID.
            List<GuideItemCfg> itemCfg = GetGroupItemsCfgList(GroupCfgId);
            foreach (var cfg in itemCfg)
            {
                if (FirstItemID == 0)
                {
                    // Set from the first config even when the factory then returns null for it.
                    FirstItemID = cfg.CfgId;
                }

                // Each item gets OnGuideItemFinished as its finish callback and this group as its
                // owner.
                GuideItem item = GuideItemFactory.CreateGuideItem(cfg, OnGuideItemFinished, this);

                if (item != null)
                {
                    try
                    {
                        // The dictionaries are static, so an id that is already present throws;
                        // this can happen if a group is initialised twice or two groups share an
                        // item id. The error is logged and rethrown, which stops creation of the
                        // remaining items. Any flags added before the failing Add stay in place.
                        GuideItemFinishedDic.Add(cfg.CfgId, false);
                        GuideItemTriggerDic.Add(cfg.CfgId, false);
                        ItemUmengFinishedDic.Add(cfg.CfgId, false);
                    }
                    catch (System.Exception e)
                    {
                        GameDebug.LogError(e + ", 错误Item:" + cfg.CfgId);
                        throw;
                    }
                    
                }
            }
        }
        #endregion


    }

}
