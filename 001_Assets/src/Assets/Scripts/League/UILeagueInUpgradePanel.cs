/*
 * Shows the clan's level, the cost of the next level and a live cooldown before the next upgrade,
 * and sends the upgrade request. UpdatePanel fills the labels from ClanMgr's ClanData and the next
 * level's ClanConfigCfg. It then restarts UpgradeCountDown, which repeats every half second and
 * works out the remaining time from LastUpLevelTime plus the next level's UpLevelCD. The countdown
 * writes UpdateRemainTime, which drives the timer label and gates IsCanUpgrade, and it keeps the
 * upgrade button disabled until the time reaches zero. When ClanMgr reports an upgrade,
 * UpdatePanel runs again so the new level and cooldown take effect.
 */
using System;
using System.Text;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;


namespace Assets.Scripts.League
{
    /// <summary>
    ///  联盟详情 升级
    /// </summary>
    public class UILeagueInUpgradePanel : LeagueManageView
    {

        private GameObject Root;

        private GameObject _btn_Upgrade;
        private UILabel _txt_UpgradeTime;
        private UILabel _txt_techLabel;

        /// <summary>
        /// Remaining cooldown in DateTime ticks (100 ns units); the setter never stores a value
        /// below zero.
        /// </summary>
        private long _updateRemainTime;
        private long UpdateRemainTime
        {
            get
            {
                return _updateRemainTime;
            }
            set
            {
                if (value > 0)
                {
                    _updateRemainTime = value;
                    // Builds a DateTime from the tick count and prints its time of day, so it
                    // reads as a countdown for spans under one day: 54,000,000,000 ticks (90
                    // minutes) gives 01:30:00.
                    var tspan = new DateTime(_updateRemainTime);
                    _txt_UpgradeTime.text = tspan.ToString("HH:mm:ss");
                }
                else
                {
                    // Zero or negative remaining time is clamped to 0, the value that
                    // UpgradeCountDown and IsCanUpgrade test against.
                    _updateRemainTime = 0;
                    _txt_UpgradeTime.text = "00:00:00";
                }

            }

        }

        public int StringConst { get; private set; }

        public UILeagueInUpgradePanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = gameObject;
            _btn_Upgrade = PublicFunExt.FindChildGameObject(Root, "btn_Upgrade");
            _txt_UpgradeTime = PublicFunExt.FindChildGameObject(Root, "txt_UpgradeTime").GetComponent<UILabel>();
            _txt_techLabel = PublicFunExt.FindChildGameObject(Root, "txt_techLabel").GetComponent<UILabel>();
            AddButtonEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            UpdatePanel();
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide(null);
        }


        protected override void onDestroy()
        {
            base.onDestroy();
        }

        protected override void onInit()
        {
            base.onInit();
        }


        /// <summary>
        /// 事件注册与移除
        /// </summary>
        protected override void EventResgit()
        {
            base.EventResgit();
            Singleton<ClanMgr>.Instance.OnClanUpgradeEven += this.OnLeagueUpgradeEven;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanUpgradeEven -= this.OnLeagueUpgradeEven;
        }

        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddButtonEvent()
        {
            UIEventListener.Get(_btn_Upgrade).onClick = OnRequsetUpgrade;
        }

        /// <summary>
        /// 打开界面刷新面板
        /// </summary>
        void UpdatePanel()
        {
            UILabel mLevel = PublicFunExt.FindChildGameObject(Root, "txt_Level").GetComponent<UILabel>();
            UILabel mTxtUpgradeCost = PublicFunExt.FindChildGameObject(Root, "txt_UpgradeCost").GetComponent<UILabel>();
            UILabel mTxtTechNext = PublicFunExt.FindChildGameObject(Root, "NextTech/Techs").GetComponent<UILabel>();

            var levelCfg = Singleton<ClanMgr>.Instance.ClanData.Level;       //当前等级
            var currentCfg = CfgGenericity<ClanConfigCfg>.Get(levelCfg); //当前等级配置信息
            // Cost and next-level text are shown only while a next level within
            // Consts.ClanMaxLevel exists; at max level the cost label is hidden and _txt_techLabel
            // keeps its previous text.
            if (levelCfg + 1 <= Consts.ClanMaxLevel)
            {
                //联盟数据
                var nextLvlCfg = CfgGenericity<ClanConfigCfg>.Get(levelCfg + 1); //下一级配置信息
                mTxtUpgradeCost.gameObject.SetActive(true);
                // Shown as current clan money over the next level's BuyPrice, for example
                // 800/1000.
                mTxtUpgradeCost.text = Singleton<ClanMgr>.Instance.ClanData.Money + "/" + nextLvlCfg.BuyPrice;

                // Both lines come from Utils.GetString with a string id and one argument: the next
                // level number and the next level's LimitItemsCount.
                var StrConstCurrent = Utils.GetString(20000, levelCfg + 1);
                var StrConstNext = Utils.GetString(20001, nextLvlCfg.LimitItemsCount);

                _txt_techLabel.text = StrConstCurrent + "\n" + StrConstNext;

            }
            else
            {
                mTxtUpgradeCost.gameObject.SetActive(false);
            }

            mLevel.text = levelCfg.ToString();
            //升级倒计时
            CancelInvoke("UpgradeCountDown");
            // The first tick runs at once, then one tick every 0.5 s.
            InvokeRepeating("UpgradeCountDown", 0, 0.5f);

        }

        /// <summary>
        /// 升级倒计时
        /// </summary>
        void UpgradeCountDown()
        {
            var level = Singleton<ClanMgr>.Instance.ClanData.Level;
            long upgradeCountDown = 0;
            if (level + 1 <= Consts.ClanMaxLevel)
            {
                var nextCfg = CfgGenericity<ClanConfigCfg>.Get(level + 1); //下一级配置信息
                // UpLevelCD is read as minutes, because TimeSpan(0, m, 0) takes hours, minutes and
                // seconds.
                TimeSpan timeSpan = new TimeSpan(0, nextCfg.UpLevelCD, 0);
                upgradeCountDown = timeSpan.Ticks;
            }
            else
            {
                // At max level the countdown stops for good and the upgrade button stays disabled.
                CancelInvoke("UpgradeCountDown");
                _btn_Upgrade.GetComponent<UIButton>().isEnabled = false;
                UnityEngine.Debug.Log("Clan And MaxLevel");
                return;
            }


            // Target time is LastUpLevelTime plus the cooldown, both in ticks. For example,
            // UpLevelCD 30 gives 18,000,000,000 ticks; if the last upgrade was 10 minutes before
            // SystemTimeNow, the remaining 20 minutes show as 00:20:00.
            var upgradeTime = Singleton<ClanMgr>.Instance.ClanData.LastUpLevelTime + upgradeCountDown;

            var tspan = new DateTime(upgradeTime);

            var iii = upgradeTime - RoleMgr.SystemTimeNow.Ticks;

            UpdateRemainTime = iii;

            // The button is disabled on every tick and enabled again only in the branch below,
            // once the cooldown has run out; that branch also stops further ticks.
            _btn_Upgrade.GetComponent<UIButton>().isEnabled = false;

            if (UpdateRemainTime <= 0)
            {
                CancelInvoke("UpgradeCountDown");
                _btn_Upgrade.GetComponent<UIButton>().isEnabled = true;
                UnityEngine.Debug.Log("升级倒计时结束");
            }
        }

        #region 发送协议与网络前置

        /// <summary>
        /// 请求联盟升级
        /// </summary>
        private void OnRequsetUpgrade(GameObject go)
        {
            if (IsCanUpgrade())
            {
                // This only sends the request; the panel refreshes when ClanMgr raises
                // OnClanUpgradeEven.
                Singleton<ClanMgr>.Instance.QuestCClanUpLevel();
            }

            return;
        }

        /// <summary>
        /// 联盟升级条件
        /// </summary>
        /// <returns></returns>
        private bool IsCanUpgrade()
        {
            // Checks run in order (max level, then cooldown, then money), and the first failure
            // shows its alert and returns false. As in UpdatePanel, the next level's config is
            // read only after the max-level check.
            if (Singleton<ClanMgr>.Instance.ClanData.Level >= Consts.ClanMaxLevel)
            {
                AlertBox.Show("已顶级", true);
                UnityEngine.Debug.Log("已顶级");
                return false;
            }


            // Uses the value UpgradeCountDown last wrote, which is refreshed every half second.
            if (UpdateRemainTime > 0)
            {
                AlertBox.Show("还在升级中", true);
                UnityEngine.Debug.Log("还在升级中");
                return false;
            }

            var cur_ClanCfg = CfgGenericity<ClanConfigCfg>.Get(Singleton<ClanMgr>.Instance.ClanData.Level + 1);

            // Money equal to BuyPrice is enough; only a strictly smaller amount is refused.
            if (Singleton<ClanMgr>.Instance.ClanData.Money < cur_ClanCfg.BuyPrice)
            {
                AlertBox.Show("资金不足", true);
                UnityEngine.Debug.Log("资金不足");
                return false;
            }


            return true;
        }

        #endregion

        #region 功能代码



        #endregion

        #region 事件响应

        void OnLeagueUpgradeEven(object arg)
        {
            SClanUpLevel msg = (SClanUpLevel)arg;
            // Re-reads level and cost and restarts the countdown from whatever LastUpLevelTime
            // ClanData now holds.
            UpdatePanel();

        }

        #endregion





    }
}
