/*
 * Lets the player choose how many times to run a stage's SaoDang, shows what that count costs, and
 * sends the request through ChapterMgr.StarSaoDang. Awake binds the prefab children through a
 * SaoDang lookup, onInit attaches the click handlers and the SSaoDangResult subscription, and
 * onShow takes the stage id and loads the starting count from RoleMgr. The add button caps
 * _mSaoDangTimes at ChapterMgr.SingleMaxSaoDangTimes and at what RoleMgr reports the player can
 * pay for, and the minus button keeps it at 1 or more. When the server reply arrives, the rewards
 * and experience of every run are merged into one SaoDangResultContext, SaoDangResultPanel is
 * opened with it, and this panel destroys itself.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class SaoDangPanel : View
    {
        /// <summary>
        /// Holds the child objects found under this panel. Awake copies the button and label fields
        /// below out of it.
        /// </summary>
        private SaoDang mSaoDang;

        GameObject _mClose = null;

        GameObject _mStageName = null;

        GameObject _mAddBtn = null;
        GameObject _mSubBtn = null;

        GameObject _mSaoDangTimesLabel = null;

        GameObject _mSaoDangFuNum;

        GameObject _mJunLingNum;

        GameObject _mConfirmBtn;

        /// <summary>
        /// Count of runs currently chosen. onShow sets it from RoleMgr.GetSaoDangTimes, and after
        /// that only the add and minus buttons change it; they undo any step that breaks a limit.
        /// </summary>
        int _mSaoDangTimes;

        /// <summary>
        /// Stage id passed to onShow. It is used for the config lookups, the affordability checks
        /// and the request.
        /// </summary>
        int _mStageId;

        /// <summary>
        /// Rebuilt from scratch by ProcessSaoDangResult for each server reply and handed to
        /// SaoDangResultPanel.
        /// </summary>
        SaoDangResultContext _mSaoDangResultContext;

        protected override void Awake()
        {
            base.Awake();
            mSaoDang = new SaoDang();
            // Init must run before the fields below are copied, because they are read from
            // mSaoDang.
            mSaoDang.Init(this.gameObject);
            gameObject.AddComponent<UIMask>();
            _mClose = mSaoDang.btn_Close;
            _mAddBtn = mSaoDang.btn_Add;
            _mSubBtn = mSaoDang.btn_minus;
            _mConfirmBtn = mSaoDang.btn_QueDing;
            _mStageName = mSaoDang.txt_Title;
            _mSaoDangTimesLabel = mSaoDang.txt_CiShu;
            _mSaoDangFuNum = mSaoDang.txt_SaoDanFuSL;
            _mJunLingNum = mSaoDang.txt_NeLiangXH;


            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }
        protected override void onDestroy()
        {
            // Detaches the ChapterMgr subscription, so the manager's event no longer holds a
            // delegate to this destroyed panel.
            RemoveEvent();
        }

        protected override void onHide(System.Type childView = null)
        {
            // Coroutines started by this component stop whenever it is hidden.
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            // AddEvent subscribes to SSaoDangResult with +=, so calling it more than once would
            // deliver each reply more than once. RemoveEvent in onDestroy is its counterpart.
            this.AddEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if(param != null)
            {
                // The parameter must be a boxed int stage id, which is how SaoDangResultPanel
                // passes it. Any other type throws on the cast.
                _mStageId = (int)param;
                cfg.StageCfg mStageCfg = cfg.CfgGenericity <cfg.StageCfg>.Get(_mStageId);

                string tmpStageName = mStageCfg.name;
                SetLabelText(_mStageName, tmpStageName);
                // The starting count is shown as RoleMgr returns it. Limits are applied only when
                // the buttons are pressed.
                _mSaoDangTimes = RoleMgr.Instance.GetSaoDangTimes(_mStageId);
                ShowSaoDangTimes();
            }
        }

        void ShowSaoDangTimes()
        {
            // The stage config is looked up again on each refresh to read its per-run energy cost.
            cfg.StageCfg mTongGuanStage = cfg.CfgGenericity<cfg.StageCfg>.Get(_mStageId);
            SetLabelText(_mSaoDangTimesLabel, _mSaoDangTimes.ToString());
            // Both totals scale linearly with the count. With 3 runs and a stage cost of 6, the
            // energy label shows 18 and the SaoDangFu label shows 3 times SaoDangFuCostPerSaoDang.
            SetLabelText(_mSaoDangFuNum, (_mSaoDangTimes * ChapterMgr.SaoDangFuCostPerSaoDang).ToString());
            SetLabelText(_mJunLingNum, "消耗能量： " + (_mSaoDangTimes * mTongGuanStage.cost).ToString());
        }

        void AddEvent()
        {
            // Plain assignment replaces any handler already on these listeners, which lets
            // RemoveEvent clear them by assigning null. The ChapterMgr event, by contrast, uses +=
            // and -=.
            UIEventListener.Get(_mClose).onClick = OnClickClose;
            UIEventListener.Get(_mConfirmBtn).onClick = OnClickConfirmSaoDang;
            UIEventListener.Get(_mAddBtn).onClick = OnClickAddBtn;
            UIEventListener.Get(_mSubBtn).onClick = OnClickSubBtn;
            ChapterMgr.Instance.SSaoDangResult += OnSaoDangResult;
        }

        void RemoveEvent()
        {
            UIEventListener.Get(_mClose).onClick = null;
            UIEventListener.Get(_mConfirmBtn).onClick = null;
            UIEventListener.Get(_mAddBtn).onClick = null;
            UIEventListener.Get(_mSubBtn).onClick = null;
            ChapterMgr.Instance.SSaoDangResult -= OnSaoDangResult;
        }

        /// <summary>
        /// An empty override, so the base Start is not called from here.
        /// </summary>
        protected override void Start()
        {
            
        }

        void OnClickClose(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<SaoDangPanel>();
            // Closing without running a sweep returns to GuanQiaJieMianPanel by making it visible
            // again.
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().SetVisible(true);
        }

        void OnClickConfirmSaoDang(GameObject go)
        {
            EnumBattleType tmpBattleType = EnumBattleType.NORMAL;
            // The battle type follows the difficulty mode held in ChapterMgr. The panel stays open
            // after the request and waits for SSaoDangResult.
            if (ChapterMgr.Instance.IsDiff)
            {
                tmpBattleType = EnumBattleType.DIFFCULT;
            }
            ChapterMgr.Instance.StarSaoDang(_mStageId, tmpBattleType, _mSaoDangTimes);
        }

        void OnClickAddBtn(GameObject go)
        {
            // Steps up by one, then checks three limits in order: the single-request maximum,
            // energy, then SaoDangFu. A failed check reverts the step, shows an alert and
            // refreshes the labels, so this button never pushes the count past a limit.
            _mSaoDangTimes++;
            if(_mSaoDangTimes > ChapterMgr.SingleMaxSaoDangTimes)
            {
                // Clamping to the maximum has the same effect as undoing the step. With a maximum
                // of 10, pressing at 10 gives 11, which is set back to 10.
                _mSaoDangTimes = ChapterMgr.SingleMaxSaoDangTimes;
                AlertBox.Show(Utils.GetString(StringsConst.SINGLE_MAX_SAO_DANG_TIMES),54,54,54);
                ShowSaoDangTimes();
                return;
            }

            if(!RoleMgr.Instance.CheckJunLingEnoughForSaoDang(_mStageId,_mSaoDangTimes))
            {
                _mSaoDangTimes--;
                // The alert receives the count after the revert, which is the highest count that
                // passed the check; failing at 5 reports 4.
                AlertBox.Show(Utils.GetString(StringsConst.JUN_LING_CAN_SAO_DANG_TIMES,_mSaoDangTimes), 54, 54, 54);
                ShowSaoDangTimes();
                return;
            }

            if(!RoleMgr.Instance.CheckSaoDangFuEnoughForSaoDang(_mSaoDangTimes))
            {
                _mSaoDangTimes--;
                // This is the same rollback as the energy check, and it is reached only when
                // energy is enough for the new count.
                AlertBox.Show(Utils.GetString(StringsConst.SAO_DANG_FU_CAN_SAO_DANG_TIMES,_mSaoDangTimes), 54, 54, 54);
                ShowSaoDangTimes();
                return;
            }
            ShowSaoDangTimes();
        }

        void OnClickSubBtn(GameObject go)
        {
            // The count may not drop below 1. Pressing at 1 gives 0, which is stepped back to 1
            // with an alert, and the labels are refreshed either way.
            _mSaoDangTimes--;
            if(_mSaoDangTimes <= 0)
            {
                _mSaoDangTimes++;
                AlertBox.Show(Utils.GetString(StringsConst.CAN_NOT_SAO_DANG_ZERO_TIMES), 54, 54, 54);
            }
            ShowSaoDangTimes();
        }

        void OnSaoDangResult(SStageSweep data)
        {
            // A null or empty result list is only logged. No result panel opens, but this panel is
            // still destroyed below.
            if(data.BtResults == null || data.BtResults.Count == 0)
            {
                GameDebug.LogError("--->SaoDangPanel.OnSaoDangResult.data.BtResults == null || data.BtResults.Count == 0");
            }
            else
            {
                // Must run before the result panel is shown, because it builds the
                // _mSaoDangResultContext passed to it.
                ProcessSaoDangResult(data);
                ViewManager.GetInstance().ShowModalView<SaoDangResultPanel>(LAYER_WAITTING, _mSaoDangResultContext);
            }
            // Runs on both branches, so every reply closes this panel.
            ViewManager.GetInstance().Destroy<SaoDangPanel>();
        }

        /// <summary>
        /// Adds one run's role experience to the running total and tracks the level change across
        /// runs. OldLevel uses 0 to mean not yet set, so it keeps the first levelling run's old
        /// level, while every run that levels up overwrites NewLevel. Example: run 1 goes from 5 to
        /// 6 and run 3 goes from 6 to 7, giving OldLevel 5, NewLevel 7 and IsLevelUp true.
        /// </summary>
        void ProcessRoleExpAndLevel(SBtResult result)
        {
            _mSaoDangResultContext.PlayerExp += result.RoleExp;
            if (result.RoleLevelUpContext.IsLevelUp)
            {
                if (_mSaoDangResultContext.OldLevel == 0)
                {
                    _mSaoDangResultContext.OldLevel = result.RoleLevelUpContext.OldLevel;
                }
                _mSaoDangResultContext.IsLevelUp = true;
                _mSaoDangResultContext.NewLevel = result.RoleLevelUpContext.NewLevel;
            }
        }

        // 处理扫荡结果， 将结果合并成一份 AwardItem 列表
        void ProcessSaoDangResult(SStageSweep data)
        {
            // One dictionary per reward type, each mapping CfgId to the summed AwardNum, so the
            // same item from several runs becomes a single entry. Exp rewards go into EquipDict,
            // whole cards into WholeCardDict and card debris into CardDict.
            Dictionary<int, int> SiliverDict = new Dictionary<int, int>();
            Dictionary<int, int> GoldDict = new Dictionary<int, int>();
            Dictionary<int, int> PrestigeDict = new Dictionary<int, int>();
            Dictionary<int, int> Phy_robotDict = new Dictionary<int, int>();
            Dictionary<int, int> EquipDict = new Dictionary<int, int>();
            Dictionary<int, int> CardDict = new Dictionary<int, int>();
            Dictionary<int, int> WholeCardDict = new Dictionary<int, int>();
            Dictionary<int, int> ItemDict = new Dictionary<int, int>();

            // A fresh context is built per reply. OldLevel is reset to 0 because
            // ProcessRoleExpAndLevel treats 0 as unset.
            _mSaoDangResultContext = new SaoDangResultContext();
            _mSaoDangResultContext.SaoDangType = data.BattleType;
            _mSaoDangResultContext.SatgeId = _mStageId;
            _mSaoDangResultContext.AwardItems = new List<AwardItem>();
            _mSaoDangResultContext.OldLevel = 0;
            _mSaoDangResultContext.IsLevelUp = false;

            for (int i = 0; i < data.BtResults.Count; i++)
            {
                // 每次玩法获得的经验
                ProcessRoleExpAndLevel(data.BtResults[i]);

                for (int j = 0; j < data.BtResults[i].AwardItems.Count; j++)
                {
                    // Each entry pairs a reward type with a list of items. The bucket is chosen
                    // from each item's own AwardType, not from the entry key.
                    KeyValuePair<EnumRewardType, List<AwardItem>> keyVal = data.BtResults[i].AwardItems.ElementAt(j);

                    List<AwardItem> tmpItems = keyVal.Value;

                    foreach(var item in tmpItems)
                    {
                        switch(item.AwardType)
                        {
                            case EnumRewardType.ENUM_Silver:
                            {
                                // The first occurrence stores the amount and later ones add to it.
                                // Two runs that each give 100 silver of the same CfgId produce one
                                // entry of 200.
                                if (SiliverDict.ContainsKey(item.CfgId))
                                {
                                    SiliverDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    SiliverDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Gold:
                            {
                                if (GoldDict.ContainsKey(item.CfgId))
                                {
                                    GoldDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    GoldDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Prestige:
                            {
                                if (PrestigeDict.ContainsKey(item.CfgId))
                                {
                                    PrestigeDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    PrestigeDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Phy_robot:
                            {
                                if (Phy_robotDict.ContainsKey(item.CfgId))
                                {
                                    Phy_robotDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    Phy_robotDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Exp:
                            {
                                if (EquipDict.ContainsKey(item.CfgId))
                                {
                                    EquipDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    EquipDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Card:
                            {
                                if (WholeCardDict.ContainsKey(item.CfgId))
                                {
                                    WholeCardDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    WholeCardDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_CardDebris:
                            {
                                if (CardDict.ContainsKey(item.CfgId))
                                {
                                    CardDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    CardDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            case EnumRewardType.ENUM_Package:
                            {
                                if (ItemDict.ContainsKey(item.CfgId))
                                {
                                    ItemDict[item.CfgId] += item.AwardNum;
                                }
                                else
                                {
                                    ItemDict[item.CfgId] = item.AwardNum;
                                }
                            }
                            break;
                            default:
                            {
                                // Items of any other type are logged and left out of the merged
                                // list.
                                GameDebug.LogError("--->SaoDangPanel.ProcessSaoDangResult.ERROR! AwardItem Type Error! Type: " + item.AwardType);
                            }
                            break;
                        }
                    }
                }
            }

            // Buckets are emitted in a fixed type order: silver, gold, prestige, Phy_robot, Exp,
            // card debris, whole card, package. Within a bucket the order is the dictionary's
            // enumeration order. SaoDangResultPanel shows only the first three items, so this
            // order decides which ones are visible.
            foreach(var item in SiliverDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Silver;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in GoldDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Gold;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in PrestigeDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Prestige;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in Phy_robotDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Phy_robot;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in EquipDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Exp;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in CardDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_CardDebris;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in WholeCardDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Card;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }

            foreach (var item in ItemDict)
            {
                AwardItem tmpItem = new AwardItem();
                tmpItem.AwardType = EnumRewardType.ENUM_Package;
                tmpItem.CfgId = item.Key;
                tmpItem.AwardNum = item.Value;
                _mSaoDangResultContext.AwardItems.Add(tmpItem);
            }
        }
    }
}
