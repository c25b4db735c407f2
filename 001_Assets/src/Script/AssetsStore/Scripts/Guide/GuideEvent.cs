using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using cfg;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Common.Currency.CPU;
using GameServer.Proto.Protocol.Sgame;

namespace Assets.Scripts.Guide
{
    /// <summary>
    /// 引导全局事件
    /// </summary>
    public class GuideEvent : Singleton<GuideEvent>
    {
        #region Define
        #endregion

        #region Delegate
        public IntDelegate GuideItemFinished;

        public VoidDelegate YuanJunSystemOpen;
        /// <summary>
        /// 升级界面武将是否移动到第5个位置
        /// </summary>
        public VoidDelegate IsShengJiMoveTo5;
        /// <summary>
        /// 移动到布阵第7个武将位置
        /// </summary>
        public VoidDelegate IsMoveToBuZhen7;
        /// <summary>
        /// 布阵引导开始触发
        /// </summary>
        public VoidDelegate GuideBuZhenBegin;
        public VoidDelegate GuideBuZhenFinish;
        /// <summary>
        /// 上阵显示副将按钮
        /// </summary>
        public VoidDelegate ShangZhenShowFuJiangBtn;

        /// <summary>
        /// 引导项委托
        /// </summary>
        private IntDelegate MainUIPanelShow;
        private IntDelegate GuanQiaJieMianPanelShow;
        private IntDelegate ShangZhenPanelShow;
        private IntDelegate ShengJiPanelShow;
        private IntDelegate JinJiePanelShow;
        private IntDelegate GuideGroupFinished;
        private IntDelegate GuideItemClickBk;
        private IntDelegate GuideItemAniOver;
        private IntDelegate GuideDlgFinished;
        private IntDelegate BuZhenPanelShow;
        private IntDelegate ZhangChangStartPause;
        private IntDelegate ShiQiFullTeXiaoShow;
        private IntDelegate BattleResultPanelShow;
        private IntDelegate SelectYuanJunPanelShow;
        private IntDelegate YuanJun80PercentPause;
        private IntDelegate AddPlayerTobeFriend;
        private IntDelegate HuanRenPanelShow;
        private IntDelegate CanGotoLevel5;
        private IntDelegate CanShangZhen3Heros;
        private IntDelegate DrunkeryPanelShow;
        private IntDelegate RecruitPanelShow;
        private IntDelegate CanGotoLevel10;
        private IntDelegate JiYiSuoPanelShow;
        private IntDelegate TelvarelYingGuanQiaPanelShow;
        private IntDelegate JinJiChangPanelShow;
        private IntDelegate MailPanelShow;
        private IntDelegate MailContentPanelShow;
        private IntDelegate PlaceYuanJunPause;
        private IntDelegate CanGotoJinJie;
        private IntDelegate ShengJiTeXiaoOver;
        private IntDelegate GuanQiaJiangLiShow;
        private IntDelegate ShangZhenTestFuJiangShow;
        private IntDelegate FinishGuideItemEvent;

        private IntDelegate OnShowViewEvent;

        //触发器委托
        public EventCenter.OnStrEvent ShowUIViewEvent;

        public EventCenter.OnStrEvent GuideItemEndEvent;

        #endregion

        #region 所有界面事件
        private readonly List<IntDelegate> _mIntDelegateList = new List<IntDelegate>();
        #endregion

        #region Property
        public List<IntDelegate> IntDelegateList
        {
            get
            {
                return _mIntDelegateList;
            }
            
        }
        #endregion

        #region Public function
        /// <summary>
        /// 初始化委托列表
        /// </summary>
        public void InitIntDelegateList()
        {
            _mIntDelegateList.Add(MainUIPanelShow);
            _mIntDelegateList.Add(GuanQiaJieMianPanelShow);
            _mIntDelegateList.Add(ShangZhenPanelShow);
            _mIntDelegateList.Add(ShengJiPanelShow);
            _mIntDelegateList.Add(JinJiePanelShow);

            _mIntDelegateList.Add(GuideGroupFinished);
            _mIntDelegateList.Add(GuideItemClickBk);
            _mIntDelegateList.Add(GuideItemAniOver);
            _mIntDelegateList.Add(GuideDlgFinished);
            _mIntDelegateList.Add(BuZhenPanelShow);

            _mIntDelegateList.Add(ZhangChangStartPause);
            _mIntDelegateList.Add(ShiQiFullTeXiaoShow);
            _mIntDelegateList.Add(BattleResultPanelShow);
            _mIntDelegateList.Add(SelectYuanJunPanelShow);
            _mIntDelegateList.Add(YuanJun80PercentPause);

            _mIntDelegateList.Add(AddPlayerTobeFriend);
            _mIntDelegateList.Add(HuanRenPanelShow);
            _mIntDelegateList.Add(CanGotoLevel5);
            _mIntDelegateList.Add(CanShangZhen3Heros);
            _mIntDelegateList.Add(DrunkeryPanelShow);

            _mIntDelegateList.Add(RecruitPanelShow);
            _mIntDelegateList.Add(CanGotoLevel10);
            _mIntDelegateList.Add(JiYiSuoPanelShow);
            _mIntDelegateList.Add(TelvarelYingGuanQiaPanelShow);
            _mIntDelegateList.Add(JinJiChangPanelShow);

            _mIntDelegateList.Add(MailPanelShow);
            _mIntDelegateList.Add(MailContentPanelShow);
            _mIntDelegateList.Add(PlaceYuanJunPause);
            _mIntDelegateList.Add(CanGotoJinJie);
            _mIntDelegateList.Add(ShengJiTeXiaoOver);

            _mIntDelegateList.Add(GuanQiaJiangLiShow);
            _mIntDelegateList.Add(ShangZhenTestFuJiangShow);
            _mIntDelegateList.Add(FinishGuideItemEvent);
            _mIntDelegateList.Add(OnShowViewEvent);
        }

        /// <summary>
        /// 初始化触发器的相关事件
        /// </summary>
        public void InitTrigerEvent()
        {
        }

        #region

        public void ShengJiMoveTo5()
        {
            if (IsShengJiMoveTo5 != null)
            {
                IsShengJiMoveTo5.Invoke();
            }
        }

        public void BuZhenMoveToTargetPos()
        {
            if (IsMoveToBuZhen7 != null)
            {
                IsMoveToBuZhen7.Invoke(); ;
            }
        }

        public bool IsYuanJunNotOpen()
        {
            return Singleton<RoleMgr>.Instance.Level < 6;
        }


        public bool IsAutoSelectYuanJunOpened()
        {
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(25) ||
                (GuideGroup.GuideItemFinishedDic.ContainsKey(3400) && GuideGroup.GuideItemFinishedDic[3400] == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsAutoSendFriendRequestOpened()
        {
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(25) ||
                (GuideGroup.GuideItemFinishedDic.ContainsKey(3400) && GuideGroup.GuideItemFinishedDic[3400] == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsCanJinJie()
        {
            return true;
        }

        public bool IsCanFuJiang()
        {
            return true;
        }

        public bool IsOpenTelvarelYingGuanQia()
        {
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(80) ||
                (GuideGroup.GuideItemFinishedDic.ContainsKey(6400) && GuideGroup.GuideItemFinishedDic[6400] == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool IsKuangChangOpen()
        {
            if (Main.Ins.IsOpenGuide)
            {
                return true;
            }

            return true;
        }

        ///<summary>
        ///显示关卡奖励的区域
        ///</summary>
        public bool IsCanGuanQiaJiangLiShow()
        {
            if (!Main.Ins.IsOpenGuide)
            {
                return false;
            }
            if (GuideGroup.GuideItemFinishedDic.ContainsKey(2100) && GuideGroup.GuideItemFinishedDic[2100] == true)
            {
                return false;
            }

            return true;
        }

	    public void GuanQiaJiangLiOnShow()
	    {
            if (Main.Ins.IsOpenGuide && IsEventNotNull(30))
            {
                _mIntDelegateList[30](-1);
            }
	    }

        /// <summary>
        /// 战斗开始触发
        /// </summary>
        public void BattleStart()
        {
            GameDebug.Log("BattleStart");
            if (IsEventNotNull(10))
            {
                _mIntDelegateList[10](-1);
            }
        }

        ///<summary>
        ///放置援军
        ///</summary>
        public void PlaceYuanJun()
        {
            Debug.Log("PlaceYuanJun");
            if (IsEventNotNull(27))
            {
                _mIntDelegateList[27](-1);
            }
        }
        /// <summary>
        /// 战斗士气值已满触发
        /// </summary>
        public void BattleShiQiFullTeXiao()
        {
            if (IsEventNotNull(11))
            {
                _mIntDelegateList[11](-1);
            }
        }

        /// <summary>
        /// 援军士气满80%
        /// </summary>
        public void YuanJunShiQi80Percent()
        {
            if (Main.IsOpenDebug)
            {
                GameDebug.Log("援军士气值超过80%");
            }
            if (IsEventNotNull(14))
            {
                _mIntDelegateList[14](-1);
            }
        }

        public void AddTobeFriend()
        {
            if (IsEventNotNull(15))
            {
                _mIntDelegateList[15](-1);
            }
        }

        public void Level5PopUp()
        {
            if (IsEventNotNull(17))
            {
                _mIntDelegateList[17](-1);
            }
        }

        /// <summary>
        /// 结束升级特效后触发
        /// </summary>
        public void ShengJiTeXiaoFinish()
        {
            if (Main.Ins.IsOpenGuide)
            {
                Debug.Log("升级特效已播放完");
                if (IsEventNotNull(29))
                {
                    _mIntDelegateList[29](-1);
                }
            }
        }
        public void Can3HerosPopUp()
        {
            if (IsEventNotNull(18))
            {
                _mIntDelegateList[18](-1);
            }
        }

        public void Level10PopUp()
        {
            if (IsEventNotNull(21))
            {
                _mIntDelegateList[21](-1);
            }
        }

        #region IntDelegate


        private bool IsEventNotNull(int index)
        {
            if (_mIntDelegateList != null &&
                _mIntDelegateList.Count > 0 &&
                _mIntDelegateList[index] != null)
            {
                return true;
            }
            return false;
        }

        public void MainUIOnShow()
        {
            if (IsEventNotNull(0))
            {
                _mIntDelegateList[0](-1);
            }
        }

        public void ShangZhenOnShow()
        {
            if (IsEventNotNull(2))
            {
                _mIntDelegateList[2](-1);
            }
        }

        public void ShangZhenFuJiangShow()
        {
            if (IsEventNotNull(31))
            {
                _mIntDelegateList[31](-1);
            }
        }

        public void HeroExchangeOnShow()
        {
            if (IsEventNotNull(16))
            {
                _mIntDelegateList[16](-1);
            }
        }

        public void ShengJiOnShow()
        {
            if (IsEventNotNull(3))
            {
                _mIntDelegateList[3](-1);
            }
        }

        public void JinJieOnShow()
        {
            if (IsEventNotNull(4))
            {
                _mIntDelegateList[4](-1);
            }
        }

        public void GuanQiaOnShow()
        {
            if (IsEventNotNull(1))
            {
                _mIntDelegateList[1](-1);
            }
        }

        public void TelvarelYingGuanQiaOnShow()
        {
            if (IsEventNotNull(23))
            {
                _mIntDelegateList[23](-1);
            }
        }

        public void BuZhenOnShow()
        {
            if (IsEventNotNull(9))
            {
                _mIntDelegateList[9](-1);
            }
        }

        public void SelectYuanJunOnShow()
        {
            Debug.Log("援军界面显示");
            if (IsEventNotNull(13))
            {
                _mIntDelegateList[13](-1);
            }
        }

        public void DrunkeryOnShow()
        {
            if (IsEventNotNull(19))
            {
                _mIntDelegateList[19](-1);
            }
        }

        public void RecruitOnShow()
        {
            if (IsEventNotNull(20))
            {
                _mIntDelegateList[20](-1);
            }
        }

        public void JiYiSuoOnShow()
        {
            if (IsEventNotNull(22))
            {
                _mIntDelegateList[22](-1);
            }
        }

        public void MailOnShow()
        {
            if (IsEventNotNull(25))
            {
                _mIntDelegateList[25](-1);
            }
        }

        public void MailContentOnShow()
        {
            if (IsEventNotNull(26))
            {
                _mIntDelegateList[26](-1);
            }
        }

        public void JinJiChangOnShow()
        {
            if (IsEventNotNull(24))
            {
                _mIntDelegateList[24](-1);
            }
        }

        public void BattleResultOnShow()
        {
            if (IsEventNotNull(12))
            {
                _mIntDelegateList[12](-1);
            }
        }

        /// <summary>
        /// 前往
        /// </summary>
        public void GoToJinJie()
        {
            if (IsEventNotNull(28))
            {
                _mIntDelegateList[28](-1);
            }
        }
        #endregion
        #endregion

        #region 前置条件
        public bool IsChuZhengOpen()
        {
            return true;
        }

        /// <summary>
        /// 上阵功能
        /// </summary>
        /// <returns></returns>
        public bool IsShangZhenOpen()
        {
            return true;
        }

        public bool IsDrunkeryOpen()
        {
            return true;
        }

        public bool IsWuJiangOpen()
        {
            return true;
        }

        public bool IsJiYiSuoOpen()
        {
            return true;
        }

        public bool IsTelvarelYingOpen()
        {
            return true;
        }

        public bool IsEquipmentOpen()
        {
            return true;
        }

        public bool IsMailOpen()
        {
            return true;
        }

        public bool IsMail3CardsTaked()
        {
            return true;
        }

        public bool IsJinJiChangOpen()
        {
            return true;
        }

        /// <summary>
        /// 战役
        /// </summary>
        /// <returns></returns>
        public bool IsZhanYiOpen()
        {
            return true;
        }

        public bool IsGuideJinJieFinished()
        {
            return true;
        }
        #endregion

        //判断引导项是否已完成
        public bool IsItemFinished(int  itemCfgId)
        {
            if (!Main.Ins.IsOpenGuide)
            {
                //没有开启引导 ，全部返回引导完成
                return true;
            }
            
            int groupId = CfgGenericity<GuideItemCfg>.Get(itemCfgId).GroupId;
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(groupId) ||
                (GuideGroup.GuideItemFinishedDic.ContainsKey(itemCfgId) && GuideGroup.GuideItemFinishedDic[itemCfgId] == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 界面显示
        
        /// <summary>
        /// 根据建筑显示
        /// 出征
        /// </summary>
        public bool IsBuildChuZhengOpen()
        {
            return IsItemFinished(100);
        }

        public bool IsBuildShangZhenOpen()
        {
            return IsItemFinished(2200);
        }

        public bool IsBuildDrunkeryOpen()
        {
            return IsItemFinished(4400);
        }

        public bool IsBuildGuanFuOpen()
        {
            return IsItemFinished(5100);
        }

        public bool IsBuildJiYiSuoOpen()
        {
            return IsItemFinished(5800);
        }

        public bool IsBuildCangKuOpen()
        {
            return IsItemFinished(6500);
        }

        public bool IsBuildJinJiChangOpen()
        {
            return IsItemFinished(7300);
        }

        public bool IsBuildZhanYiOpen()
        {
            if (!Main.Ins.IsOpenGuide)
            {
                return true;
            }

            return Singleton<RoleMgr>.Instance.GetZhanli() >= 10000 || IsItemFinished(7900);
        }
        #endregion

        
        /// <summary>
        /// 月卡/至尊补偿等显示切换
        /// </summary>
        public bool IsShowPortionCanShow()
        {
            return IsItemFinished(7600) && IsItemFinished(7900);
        }

        #region 事件触发器
        /// <summary>
        /// 触发事件添加
        /// </summary>
        /// <param name="eventIndex"></param>
        /// <param name="itemCfg"></param>
        /// <param name="callback"></param>
        public void EventTrigerAdd(eGuideEvent eventIndex, GuideItemCfg itemCfg, EventCenter.OnStrEvent callback)
        {
            switch (eventIndex)
            {
                case eGuideEvent.e00_OnShowUIView:
                    string viewShowEventCode = EventCenter.GetEventCode(eCodeType.OnViewShow, itemCfg.Event1Arg);
                    Singleton<EventCenter>.Instance.AddListener(viewShowEventCode, callback);
                    break;
                case eGuideEvent.e01_GuideItemEndEvent:
                    string endEventCode = EventCenter.GetEventCode(eCodeType.GuideItemTrigerOff, itemCfg.Event1Arg);
                    Singleton<EventCenter>.Instance.AddListener(endEventCode, callback);
                    break;
                case eGuideEvent.e02_HeroSkillFull:
                    Singleton<EventCenter>.Instance.AddListener(EventStr.HeroSkillFull, callback);
                    break;
                case eGuideEvent.e03_BattleEnd:
                    Singleton<EventCenter>.Instance.AddListener(EventCenter.GetEventCode(eCodeType.BattleEnd, itemCfg.Event1Arg), callback);
                    break;
                case eGuideEvent.e04_BattleStart:
                    Singleton<EventCenter>.Instance.AddListener(EventCenter.GetEventCode(eCodeType.BattleStart, itemCfg.Event1Arg), callback);
                    break;
                case eGuideEvent.e05_HelpArmyOn:
                    Singleton<EventCenter>.Instance.AddListener(EventStr.DeployHelpArmyOn, callback);
                    break;
                default:
                    GameDebug.LogError("EventTrigerAdd---->UnFinish EventTriger Type: " + eventIndex.ToString());
                    break;
            }
        }

        /// <summary>
        /// 触发事件移除
        /// </summary>
        /// <param name="eventIndex"></param>
        /// <param name="itemCfg"></param>
        /// <param name="callback"></param>
        public void EventTrigerRemove(eGuideEvent eventIndex, GuideItemCfg itemCfg, EventCenter.OnStrEvent callback)
        {
            switch (eventIndex)
            {
                case eGuideEvent.e00_OnShowUIView:
                    string viewShowEventCode = EventCenter.GetEventCode(eCodeType.OnViewShow, itemCfg.Event1Arg);
                    Singleton<EventCenter>.Instance.RemoveListener(viewShowEventCode, callback);
                    break;
                case eGuideEvent.e01_GuideItemEndEvent:
                    string endEventCode = EventCenter.GetEventCode(eCodeType.GuideItemTrigerOff, itemCfg.Event1Arg);
                    Singleton<EventCenter>.Instance.RemoveListener(endEventCode, callback);
                    break;
                case eGuideEvent.e02_HeroSkillFull:
                    Singleton<EventCenter>.Instance.RemoveListener(EventStr.HeroSkillFull, callback);
                    break;
                case eGuideEvent.e03_BattleEnd:
                    Singleton<EventCenter>.Instance.RemoveListener(EventCenter.GetEventCode(eCodeType.BattleEnd, itemCfg.Event1Arg), callback);
                    break;
                case eGuideEvent.e04_BattleStart:
                    Singleton<EventCenter>.Instance.RemoveListener(EventCenter.GetEventCode(eCodeType.BattleStart, itemCfg.Event1Arg), callback);
                    break;
                case eGuideEvent.e05_HelpArmyOn:
                    Singleton<EventCenter>.Instance.RemoveListener(EventStr.DeployHelpArmyOn, callback);
                    break;
                default:
                    GameDebug.LogError("EventTrigerAdd---->UnFinish EventTriger Type: " + eventIndex.ToString());
                    break;
            }
        }
        #endregion
        #endregion
    }
}
