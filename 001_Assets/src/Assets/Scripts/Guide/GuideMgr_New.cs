/*
 * Tracks which guide groups are finished and builds all guide groups once the server's list
 * arrives. Init subscribes to RoleMgr's all-guides and guide-complete events and, when guides are
 * enabled, clears the group dictionary and GuideGroup's static item dictionaries. The first
 * all-guides message loads the finished groups, then creates a GuideGroup for every config.
 * Completion is recorded in GuideGroupDic either from a server reply or locally when a group is
 * sent as finished. GetTrigerCode builds the begin and finish codes that guide items and their
 * behaviors share.
 */
using System.Collections.Generic;
using GameServer.Proto.Protocol;
using Assets.Scripts.ClientCfg;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using UnityEngine;
using cfg;

namespace Assets.Scripts.Guide
{
    public class GuideMgr : Singleton<GuideMgr>
    {
        /// <summary>
        /// Guards SLoginReceiveGuide so groups are built at most once, even if the all-guides
        /// message arrives again.
        /// </summary>
        private bool _mIsCreatedItems = false;

        /// <summary>
        /// Starts true and is set false when the first guide item starts; GuideItem uses it to hold
        /// back checkpoint items until then.
        /// </summary>
        public bool IsNeverGuide = true;

        /// <summary>
        /// 引导组字典   key=引导组ID,value[引导组是否完成]
        /// </summary>
        private Dictionary<int, bool> _mGuideGroupDic = new Dictionary<int, bool>();

        public static string GuideFolderPath = "UI/Guide/";

        /// <summary>
        /// 引导组是否完成字典
        /// </summary>
        public Dictionary<int, bool> GuideGroupDic
        {
            // Keys are group ids; GuideItem conditions treat either key presence or a true value
            // as finished, depending on the condition type.
            get { return _mGuideGroupDic; }
        }

        public void Init()
        {
            GameDebug.Log("GuideMgr.Init");
            Singleton<RoleMgr>.Instance.OnSAllGuides += SLoginReceiveGuide;
            Singleton<RoleMgr>.Instance.OnSGuideComplete += SGuideComplete;
            GuideViewManger.Ins.Init();

            // Clearing happens only when guides are enabled; otherwise existing contents are kept.
            if (Main.Ins.IsOpenGuide)
            {
                Singleton<GuideEvent>.Instance.InitIntDelegateList();

                Singleton<GuideMgr>.Instance.GuideGroupDic.Clear();
                GuideGroup.GuideItemFinishedDic.Clear();
                GuideGroup.GuideItemTriggerDic.Clear();
            }

        }

        private void SLoginReceiveGuide(GameServer.Proto.Protocol.Guide.SAllGuides msg)
        {
            GameDebug.Log("GuideMgr.SLoginReceiveGuide");
            // A null message only logs; GetFinishedGroups accepts null, so groups are still
            // created using whatever GuideGroupDic already holds.
            if (msg == null && Main.Ins.IsOpenGuide)
            {
                GameDebug.LogError("GuideMgr.SLoginReceiveGuide Is Null");
            }

            if (Main.Ins.IsOpenGuide && !_mIsCreatedItems)
            {
                GetFinishedGroups(msg);
                CreateGuideGroups();
                _mIsCreatedItems = true;
            }
        }

        /// <summary>
        /// 获得已经完成的Group
        /// </summary>
        private void GetFinishedGroups(GameServer.Proto.Protocol.Guide.SAllGuides msg)
        {
            GameDebug.Log("已接收服务端下发的引导组完成情况");
            if (msg != null)
            {
                if (msg.Infos.Count > 0)
                {
                    // The dictionary is replaced by msg.Infos only when it has entries; an empty
                    // list keeps the current one.
                    _mGuideGroupDic = msg.Infos;

                    if (Main.IsOpenDebug)
                    {
                        string finishedStr = string.Empty;
                        foreach (KeyValuePair<int, bool> temp in _mGuideGroupDic)
                        {
                            if (Main.IsOpenDebug)
                            {
                                // Builds a string such as ", 3, 7" with a leading separator, for
                                // debug output only.
                                finishedStr = finishedStr + ", " + temp.Key;
                            }
                        }
                        GameDebug.Log("已完成的引导组有:  " + finishedStr);
                    }
                }
            }
        }

        /// <summary>
        /// create Guide
        /// </summary>
        private void CreateGuideGroups()
        {
            // Each group config is passed to GuideGroupFactory, which builds and initialises the
            // group.
            List<GuideGroupCfg> allGuideData = CfgGenericity<GuideGroupCfg>.GetAllList();
            for (int i = 0; i < allGuideData.Count; i++)
            {
                GuideGroupFactory.CreateGuideGroup(allGuideData[i]);
            }
        }

        /// <summary>
        /// 设置组完成
        /// </summary>
        /// <param name="msg"></param>
        private void SGuideComplete(GameServer.Proto.Protocol.Guide.SGuideComplete msg)
        {
            // UserData false marks a checkpoint save: it is only logged and no group is recorded.
            if (msg.UserData==false)
            {
                GameDebug.Log(Utils.GetColorLog("CheckPoint Reach! "+msg.Id,Color.yellow));
                GameDebug.Log(string.Empty);
                return;
            }
            GameDebug.Log("已接收服务端下发的组完成情况返回结果");
            GameDebug.Log(Utils.GetColorLog(msg.Id.ToString(), Color.yellow));
            GameDebug.Log(Utils.GetColorLog(msg.IsCompleted.ToString(), Color.yellow));
            // IsCompleted is only logged; any message with UserData true records the group as
            // finished, and an existing entry is left unchanged even if it is false.
            if (!_mGuideGroupDic.ContainsKey(msg.Id))
            {
                _mGuideGroupDic.Add(msg.Id, true);
            }
        }

        /// <summary>
        /// 当引导组完成，发送通知到服务器
        /// </summary>
        /// <param name="groupId"></param>
        public void SendGroupFinishToServer(int groupId,bool isSaveLocal=true)
        {
            GameDebug.Log("已发送组完成情况到服务端 Gourp:" + groupId);
            // isSaveLocal is passed to RoleMgr and also decides whether the group is recorded here
            // at once; when false, nothing is added.
            Singleton<RoleMgr>.Instance.GuideComplete(groupId,isSaveLocal);
            if (isSaveLocal)
            {
                if (!_mGuideGroupDic.ContainsKey(groupId))
                {
                    _mGuideGroupDic.Add(groupId, true);
                    GameDebug.Log("引导组:" + groupId + " 完成");
                }
            }
        }

        /// <summary>
        /// 动态生成事件CODE
        /// </summary>
        /// <param name="guideItemID"></param>
        public static string GetTrigerCode(int guideItemID, int behaviorIndex, bool isBegin = true)
        {
            // The same item id and index give an on code for starting a behavior and an off code
            // for its finish; GuideItem dispatches the first and listens for the second.
            if (isBegin)
            {
                return EventCenter.GetEventCode(eCodeType.GuideBehaTrigerOn, guideItemID, behaviorIndex);
            }
            else
            {
                return EventCenter.GetEventCode(eCodeType.GuideBehaTrigerOff, guideItemID, behaviorIndex);
            }
        }
    }
}
