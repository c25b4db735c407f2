/*
 * Drives the mine screen: six mine slots, two manager-hero slots, the daily raid counter, a
 * raid-protection countdown, a harvest log and a reward for a set number of raid wins. Awake finds
 * the widgets once, wires the clicks and subscribes to FactoryMgr events; each onShow runs
 * UpdatePanel, which copies FactoryMgr's current factory data into factoryData for every later
 * read. Clicks send requests through FactoryMgr or open other views, and the replies come back
 * through the subscribed handlers, which redraw only their part of the panel. Harvest readiness is
 * tracked by coroutines and the protection timer by a repeating Invoke; both end when EventRemove
 * runs on close or destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Factory;
using Assets.Scripts.Guide;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.Tips;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Factory;
using GameServer.Proto.Public;
using UnityEngine;


namespace Assets.Scripts.KuangChang
{

    public class KuangChangPanel : View
    {
        /// <summary>
        /// Number of real mines; mine numbers run from 1 to this value in both _mines and
        /// factoryData.FactoryItems.
        /// </summary>
        private const int MaxMineCount = 6;

        private GameObject Root;

        private GameObject _btnClose;
        private GameObject _btnDetial;
        private GameObject _btnRevenage;
        private GameObject _btnGoHeist;
        private Transform _leftMenu;
        private GameObject _btnHeroSlot0;
        private GameObject _btnHeroSlot1;
        private GameObject _L_heroManageBonus;
        private GameObject _havestRecord;

        /// <summary>
        /// Seven entries for six mines: entry 0 holds only the shared "Mines" container, and
        /// entries 1 to 6 hold each mine's widgets, so a mine's number indexes this array directly.
        /// </summary>
        private readonly MineStruct[] _mines = new MineStruct[7];
        private GameObject _L_ProduceRate;
        private GameObject _L_HeistNumLeft;
        private GameObject _btnAddHeistNum;
        private GameObject _ProtectTimeWin;
        private UILabel _ProtectTimeValue;

        private UILabel _L_HeistWinNum;
        private GameObject _RewardItem;
        private UILabel _HeistReward;
        private UISprite _HeistRewardIcon;

        private SFactoryData factoryData;
        private long _protectTime;
        private UITitlePanel mTitlePanel;

        /// <summary>
        /// Remaining protection in seconds, the unit that ProTimeCountDown steps down once per
        /// second.
        /// </summary>
        public long ProtectTime
        {
            get { return _protectTime; }
            // The setter also drives the display, so any write at or below zero hides the window
            // and ends the countdown on its own.
            set
            {
                _protectTime = value;
                if (_protectTime <= 0)
                {
                    _ProtectTimeWin.SetActive(false);
                    this.CancelInvoke("ProTimeCountDown");
                }
                else
                {
                    _ProtectTimeWin.SetActive(true);
                    _ProtectTimeValue.text = Utils.GetTimeStringHHMM(_protectTime);
                }
            }
        }

        /// <summary>
        /// Runs once: it caches the widgets, hooks the buttons and subscribes to the manager events
        /// before onShow fills in the data.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Root = this.gameObject;

            ViewManager.GetInstance().addView(this);
            GameDebug.Log(Utils.GetColorLog(string.Format("[{0}]*-----矿场Awake", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));

            _btnDetial = PublicFunExt.FindChildGameObject(Root, "Details");
            _btnRevenage = PublicFunExt.FindChildGameObject(Root, "BtnRevenge");
            _btnGoHeist = PublicFunExt.FindChildGameObject(Root, "BtnHeist");
            _L_ProduceRate = PublicFunExt.FindChildGameObject(Root, "Right/ProduceRate");
            _L_HeistNumLeft = PublicFunExt.FindChildGameObject(Root, "Left/HeistNumLeft/Value");
            _btnAddHeistNum = PublicFunExt.FindChildGameObject(Root, "Left/HeistNumLeft/BtnAdd");
            _ProtectTimeWin = PublicFunExt.FindChildGameObject(Root, "Left/ProtectTimeWin");
            _ProtectTimeValue = PublicFunExt.FindChildGameObject(_ProtectTimeWin, "L_Time").GetComponent<UILabel>();

            _L_HeistWinNum = PublicFunExt.FindChildGameObject(Root, "Left/HeistGainWin/L_HeistWinNum").GetComponent<UILabel>();
            _RewardItem = PublicFunExt.FindChildGameObject(Root, "Left/HeistGainWin/Reward");
            _HeistReward = PublicFunExt.FindChildGameObject(_RewardItem, "L_Num").GetComponent<UILabel>();
            _HeistRewardIcon = PublicFunExt.FindChildGameObject(_RewardItem, "Icon").GetComponent<UISprite>();

            _mines[0].MineParent = PublicFunExt.FindChildGameObject(Root, "Mines");
            // Child i of the container becomes mine i + 1, so the order of children in the scene
            // fixes each mine's number.
            for (int i = 0; i < MaxMineCount; i++)
            {
                _mines[i + 1].MineParent = _mines[0].MineParent.transform.GetChild(i).gameObject;
                _mines[i + 1].BtnAdd = PublicFunExt.FindChildGameObject(_mines[i + 1].MineParent, "BtnAdd");
                _mines[i + 1].HarvestLight = PublicFunExt.FindChildGameObject(_mines[i + 1].MineParent, "HarvestLight");
                _mines[i + 1].InforBar = PublicFunExt.FindChildGameObject(_mines[i + 1].MineParent, "InfoBar/L_Name");
                // Every mine's add and harvest buttons share one handler each, and the handlers
                // read the mine number back from the parent object's name.
                UIEventListener.Get(_mines[i + 1].BtnAdd).onClick = OpenMineManagerPanel;
                UIEventListener.Get(_mines[i + 1].HarvestLight).onClick = OnBtnHarvestRespond;

            }

            _leftMenu = PublicFunExt.FindChild(Root.transform, "Left/LeftMenu");
            _btnHeroSlot0 = PublicFunExt.FindChildGameObject(_leftMenu, "0BtnHeroSlot");
            _btnHeroSlot1 = PublicFunExt.FindChildGameObject(_leftMenu, "1BtnHeroSlot");
            _L_heroManageBonus = PublicFunExt.FindChildGameObject(_leftMenu, "HeroManageBonus/L_Value");
            _havestRecord = PublicFunExt.FindChildGameObject(_leftMenu, "HavestRecord/ScrollContent");

            // The title bar's back button calls OnClickClose, which unsubscribes and destroys the
            // panel.
            mTitlePanel = UITitlePanel.AttachTo(gameObject, OnClickClose);
            mTitlePanel.EnableUpBackground(true);
            mTitlePanel.SetMenuVisible(true);
            // Starts the harvest log empty; OnHarvestSBack then puts each new entry in front of
            // this text.
            _havestRecord.transform.GetChild(0).GetComponent<UILabel>().text = string.Empty;
            this.AddButtonEvent();
            this.EventResgit();
            GameDebug.Log(Utils.GetColorLog(string.Format("[{0}]*-----矿场End Awake", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            GameDebug.Log(Utils.GetColorLog(string.Format("[{0}]*-----矿场onShow", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));
            this.UpdatePanel();
            GameDebug.Log(Utils.GetColorLog(string.Format("[{0}]*-----矿场End onShow", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff")), Color.cyan));
        }

        protected override void onDestroy()
        {
            this.EventRemove();
        }

        protected override void onInit()
        {
        }

        private void AddButtonEvent()
        {
            // The details button shows KuangChangTIPS, and the other buttons get click handlers
            // that each replace any handler already set.
            PublicFunExt.ShowDetialTips<KuangChangTIPS>(_btnDetial);
            UIEventListener.Get(_btnRevenage.gameObject).onClick = this.OnClickRevenge;
            UIEventListener.Get(_btnGoHeist.gameObject).onClick = this.OnClickHeist;
            UIEventListener.Get(_btnAddHeistNum.gameObject).onClick = this.OnClicAddkHeist;
            UIEventListener.Get(_btnHeroSlot0).onClick = OnClick_HeroExchange;
            UIEventListener.Get(_btnHeroSlot1).onClick = OnClick_HeroExchange;
            UIEventListener.Get(_HeistRewardIcon.gameObject).onClick = OnRobWinReward;
        }

        /// <summary>
        /// FactoryLevelDelegate is static, so until it is removed the static delegate keeps this
        /// panel referenced; every subscription here must have a matching removal in EventRemove.
        /// </summary>
        private void EventResgit()
        {
            FactoryMgr.FactoryLevelDelegate += this.OnMineInforUpdate;
            FactoryMgr.Instance.SFactoryHavestEvent += this.OnHarvestSBack;
            FactoryMgr.Instance.SFactoryPlaceHeroEvent += this.OnHeroReplaceSBack;
            FactoryMgr.Instance.SGetFactoryRobeeEvent += this.OnFindHeistTargetSBack;
            FactoryMgr.Instance.SBuyRobTimesEvent += this.OnBuyHeistTimesSBack;
            // A second handler on the same robee event, so a reply to the raid request reaches
            // both OnFindHeistTargetSBack and this method.
            FactoryMgr.Instance.SGetFactoryRobeeEvent += OnGetFactoryRobee;
            FactoryMgr.Instance.SGetSuccessRobTenTimesRewardEvent += OnGetTenTimeReward;
        }

        /// <summary>
        /// Called from both OnClickClose and onDestroy; removing a handler that is no longer
        /// attached has no effect in C#, so the second call is harmless.
        /// </summary>
        private void EventRemove()
        {
            FactoryMgr.FactoryLevelDelegate -= this.OnMineInforUpdate;
            FactoryMgr.Instance.SFactoryHavestEvent -= this.OnHarvestSBack;
            FactoryMgr.Instance.SFactoryPlaceHeroEvent -= this.OnHeroReplaceSBack;
            FactoryMgr.Instance.SGetFactoryRobeeEvent -= this.OnFindHeistTargetSBack;
            FactoryMgr.Instance.SBuyRobTimesEvent -= this.OnBuyHeistTimesSBack;
            FactoryMgr.Instance.SGetFactoryRobeeEvent -= OnGetFactoryRobee;
            FactoryMgr.Instance.SGetSuccessRobTenTimesRewardEvent -= OnGetTenTimeReward;
            // Also ends every pending mine countdown started by ShowMineHarvest or OnHarvestSBack.
            this.StopAllCoroutines();
        }

        /// <summary>
        /// The order matters: factoryData has to be set before the other steps, since each of them
        /// reads it.
        /// </summary>
        private void UpdatePanel()
        {
            factoryData = FactoryMgr.Instance.FactorySyncInfo.FactoryData;

            this.GetProtectTime();
            this.ShowMinesInScene(true, true);
            this.ShowMineHarvest();
            this.UpdateHeistGainTime();
        }

        /// <summary>
        /// Cancels before it restarts, so showing the panel again never leaves two repeating
        /// countdowns running; the first tick comes at once, with no delay.
        /// </summary>
        private void GetProtectTime()
        {
            ProtectTime = factoryData.RobProtectTime;
            this.CancelInvoke("ProTimeCountDown");
            if (ProtectTime > 0)
            {
                this.InvokeRepeating("ProTimeCountDown", 0, 1);
            }
        }

        /// <summary>
        /// 获取当前已开启的最高矿坑序号
        /// </summary>
        /// <returns>矿坑序号</returns>
        private int GetHighestMineIndex()
        {
            int count = MaxMineCount;
            while (count > 0)
            {
                if (factoryData.FactoryItems[count].FactoryLevel > 0)
                    return count;
                count--;
            }
            return count;
        }

        /// <summary>
        /// A mine counts as opened once its level is above zero.
        /// </summary>
        private bool IsMineOpened(int mineIndex)
        {
            return factoryData.FactoryItems[mineIndex].FactoryLevel > 0;
        }

        /// <summary>
        /// 刷新矿坑，英雄状态
        /// </summary>
        /// <param name="isMines">是否重置分矿</param>
        /// <param name="isHeroMana">是否重置管理英雄信息</param>
        private void ShowMinesInScene(bool isMines = true, bool isHeroMana = true)
        {
            int overAllProduceRate = 0;
            if (isMines)
            {
                int mineIndex = GetHighestMineIndex();
                for (int i = 1; i <= mineIndex; i++)
                {
                    _mines[i].MineParent.SetActive(true);
                    FactoryCfg factoryCfg = CfgGenericity<FactoryCfg>.Get(this.GetMineId(i));
                    overAllProduceRate += factoryCfg.OutEfficiency;
                    _mines[mineIndex].MineParent.GetComponent<UIButton>().isEnabled = true;
                    _mines[i].InforBar.SetActive(true);
                    _mines[i].InforBar.GetComponent<UILabel>().text = string.Format("Lv.{0}", factoryCfg.WorkerNum);
                    _mines[i].InforBar.GetComponent<UILabel>().color = Color.green;
                }
                // When a mine slot is still locked, the one just after the highest open mine is
                // shown greyed out, with its button off and its info bar hidden, as a preview.
                if (mineIndex < MaxMineCount)
                {
                    var neighCfg = CfgGenericity<FactoryCfg>.Get(this.GetMineId(mineIndex + 1));
                    _mines[mineIndex + 1].MineParent.SetActive(true);
                    _mines[mineIndex + 1].MineParent.GetComponent<UIButton>().isEnabled = false;
                    _mines[mineIndex + 1].InforBar.SetActive(false);
                    _mines[mineIndex + 1].InforBar.GetComponent<UILabel>().text = string.Format("矿场");
                }
                _L_ProduceRate.GetComponent<UILabel>().text = overAllProduceRate.ToString();
            }

            // Index 0 is the main manager hero and index 1 the assistant, matching the "0" and "1"
            // prefixes of the slot buttons; the bonus is shown as a percentage with two decimals.
            if (isHeroMana)
            {
                long mainHeroId = factoryData.FactoryHeroManager[0];
                long assistHeroId = factoryData.FactoryHeroManager[1];
                this.LoadHeroIcon(PublicFunExt.FindChildGameObject(_btnHeroSlot0, "Icon"), mainHeroId);
                this.LoadHeroIcon(PublicFunExt.FindChildGameObject(_btnHeroSlot1, "Icon"), assistHeroId);
                _L_heroManageBonus.GetComponent<UILabel>().text =
                    FactoryMgr.Instance.FactoryHeroManagerAddition.ToString("P2");
            }

            // The raid counter is redrawn on every call, including hero-only refreshes.
            _L_HeistNumLeft.GetComponent<UILabel>().text = factoryData.DailyFreeRobTimes.ToString();
        }

        /// <summary>
        /// Lights the harvest button of each mine that is ready now; for any other mine it starts a
        /// coroutine that lights the button once the remaining seconds have passed. A mine that
        /// reports not ready with zero seconds left, such as an unopened one, is lit after that
        /// zero-second wait.
        /// </summary>
        private void ShowMineHarvest()
        {
            int count = GetHighestMineIndex();
            int timeSecLeft = 0;
            for (int i = 1; i <= count; i++)
            {
                if (!this.CanHaverst(i, out timeSecLeft))
                {
                    this.StartCoroutine(IEMineCountDown(i, timeSecLeft));
                    continue;
                }
                _mines[i].HarvestLight.SetActive(true);
                _mines[i].BtnAdd.SetActive(false);
            }
        }

        /// <summary>
        /// Clamps the win count to the goal so the label never reads past it; for example, with a
        /// goal of 10 and 13 wins it shows 10/10.
        /// </summary>
        private void UpdateHeistGainTime()
        {
            int successTimes = FactoryMgr.Instance.FactoryInfo.SuccessRobTimes > Consts.FactoryWinRewardTimes
                ? Consts.FactoryWinRewardTimes
                : FactoryMgr.Instance.FactoryInfo.SuccessRobTimes;
            string st = string.Format("掠夺胜利[d8ce1a]{0}[-]/{1}次可获得", successTimes, Consts.FactoryWinRewardTimes);
            _L_HeistWinNum.text = st;

            // Shows the first reward of reward config 1, the same config that OnGetTenTimeReward
            // uses for its popup.
            GameServer.Proto.Protocol.AwardItem award = CfgGenericity<SuccessRobTenTimesRewardsCfg>.Get(1).Rewards[0];
            this.ShowAwardItem(_RewardItem, award);
            // The dimmed overlay shows while the goal is not met, and the claim button works only
            // once it is met.
            _RewardItem.FindChildGameObject("BGAn").SetActive((successTimes < Consts.FactoryWinRewardTimes));
            _HeistRewardIcon.GetComponent<UIButton>().isEnabled = successTimes >= Consts.FactoryWinRewardTimes;
        }

        /// <summary>
        /// 判断目前分矿是否可以开始收菜
        /// </summary>
        /// <param name="mineIndex">分矿Index</param>
        /// <param name="timeSecLeft">分矿距离可收菜的剩余秒数</param>
        /// <returns>是否可开始收菜</returns>
        private bool CanHaverst(int mineIndex, out int timeSecLeft)
        {
            timeSecLeft = 0;

            SFactoryItem mineInfo = factoryData.FactoryItems[mineIndex];
            if (mineInfo.FactoryLevel == 0)
                return false;

            if (mineInfo.IsProducing == false && mineInfo.FactoryLevel != 0)
                return true;

            int mineId = FactoryMgr.GetFactoryCfgId(mineInfo.FactoryType, mineInfo.FactoryIndex,
                mineInfo.FactoryLevel);
            FactoryCfg cfgFactory = CfgGenericity<FactoryCfg>.Get(mineId);

            // OutEfficiency is per hour, so this is the output of one interval; it multiplies
            // before it divides so that integer division does not drop to zero. For example, an
            // interval of 600 and a rate of 3600 give a threshold of 600.
            if (mineInfo.CurrentOutAmount > Consts.FactoryOutTimeInterval * cfgFactory.OutEfficiency / 3600)
                return true;

            if (mineInfo.ProduceTime < Consts.FactoryOutTimeInterval)
            {
                // Example: with an interval of 600 and a ProduceTime of 450, the button lights
                // after 150 seconds.
                timeSecLeft = Consts.FactoryOutTimeInterval - mineInfo.ProduceTime;
                Debug.Log("MineLock:" + timeSecLeft + " produceTime:" + mineInfo.ProduceTime);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on this MonoBehaviour, so StopAllCoroutines in EventRemove cancels it; several
        /// countdowns for the same mine can be running at once, and each one only turns the light
        /// on.
        /// </summary>
        private IEnumerator IEMineCountDown(int mineIndex, int secLeft)
        {
            Debug.Log("StartLockMine" + mineIndex + " TimeLeft:" + secLeft);
            yield return new WaitForSeconds(secLeft);
            _mines[mineIndex].HarvestLight.SetActive(true);
            _mines[mineIndex].BtnAdd.SetActive(false);
            Debug.Log("EndLockMine" + mineIndex);
        }

        private void HideAllTeXiao()
        {
            int n = Singleton<FormationMgr>.Instance.MaxHeroNum;
            for (int i = 1; i <= n; i++)
            {
            }
        }

        /// <summary>
        /// 打开矿坑管理界面
        /// </summary>
        /// <param name="gameobj"></param>
        private void OpenMineManagerPanel(GameObject gameobj)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            int mineIndex = int.Parse(gameobj.transform.parent.name.Substring(4, 1));
            ViewManager.GetInstance().ShowView<KC_MineManagerPanel>(LAYER_WAITTING, new object[] { mineIndex, IsMineOpened(mineIndex) }, false);
        }

        /// <summary>
        /// Sends only the request; the harvest amount and the widget changes come from the server
        /// reply in OnHarvestSBack.
        /// </summary>
        private void OnBtnHarvestRespond(GameObject gameobj)
        {
            int mineIndex = int.Parse(gameobj.transform.parent.name.Substring(4, 1));
            int harvest = factoryData.FactoryItems[mineIndex].CurrentOutAmount;
            int addition = 0;
            CFactoryHarvest msg = new CFactoryHarvest();
            msg.FactoryIndex = mineIndex;
            msg.FactoryType = factoryData.FactoryItems[mineIndex].FactoryType;
            FactoryMgr.Instance.GetFactoryHavest(msg);
        }

        /// <summary>
        /// Unsubscribes before Destroy so that no manager event can reach the panel while it is
        /// being torn down, then goes back to the main UI.
        /// </summary>
        private void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            EventRemove();
            ViewManager.GetInstance().Destroy<KuangChangPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
        }

        private void OnClickRevenge(GameObject btn)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<KC_RevengePanel>(15, null, false);
        }

        /// <summary>
        /// Checks the free raid count first; if there are raids left, the reply to the robee
        /// request opens the raid view through the robee handlers.
        /// </summary>
        private void OnClickHeist(GameObject btn)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (!FactoryMgr.Instance.CheckRobTimesEnough())
            {
                //没有免费的掠夺机会了
                string errorStr = "矿场每日免费掠夺次数不足！";
                List<string> tips = new List<string>();
                tips.Add(errorStr);
                Common.ShowMany(tips);
                GameDebug.LogError("--->KuangChangPanel.OnClickHeist.ERROR!");
                return;

            }
            FactoryMgr.Instance.GetFactoryRobee(new CGetFactoryRobee()
            {
                ChangeRobee = false,
                RoleId = RoleMgr.Instance.RoleId
            });
           
        }

        /// <summary>
        /// Purchases are capped at 10; the price row is the config entry whose PurchaseTimes equals
        /// the number of purchases made so far.
        /// </summary>
        private void OnClicAddkHeist(GameObject btn)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (RoleMgr.Instance.RobTimeBuyTime >= 10)
            {
                AlertBox.Show("您的购买次数已用完");
                return;
            }
            RobTimesPurchaseCfg purCfg =
                CfgGenericity<RobTimesPurchaseCfg>.AllList.Find(
                    s => s.PurchaseTimes == RoleMgr.Instance.RobTimeBuyTime);
            string moneyType = CfgGenericity<MoneyDescCfg>.Get((int)purCfg.MoneyType).ChineseName;
            string msg = string.Format("使用[d8ce1a]{0}[-]{1}购买掠夺{2}次", purCfg.CostAmout,
                moneyType, purCfg.Amount);
            MessageBoxShort.Show(msg, OnBuyHeistTimesConfirm, true);
        }

        /// <summary>
        /// Looks the price row up again when the player confirms, so it uses the purchase count at
        /// that moment. It checks the currency balance indexed by money type, then asks for
        /// purchase number count + 1.
        /// </summary>
        private void OnBuyHeistTimesConfirm()
        {
            RobTimesPurchaseCfg purCfg =
                CfgGenericity<RobTimesPurchaseCfg>.AllList.Find(
                    s => s.PurchaseTimes == RoleMgr.Instance.RobTimeBuyTime);
            if (RoleMgr.Instance.Properties[(int)purCfg.MoneyType] < purCfg.CostAmout)
            {
                View.ShowNotEnoughDiamond(purCfg.CostAmout);
                return;
            }
            Singleton<FactoryMgr>.Instance.BuyRobTimes(new CBuyRobTimes()
            {
                RobTimes = RoleMgr.Instance.RobTimeBuyTime + 1
            });
        }

        /// <summary>
        /// The slot index is the first character of the button name, so "0BtnHeroSlot" gives 0 and
        /// "1BtnHeroSlot" gives 1.
        /// </summary>
        private void OnClick_HeroExchange(GameObject gobj)
        {
            int heroPosId = int.Parse(gobj.name.Substring(0, 1));
            Singleton<AudioMgr>.Instance.PlayClickButton();

            if (!Singleton<GuideEvent>.Instance.IsGuideJinJieFinished())
            {
            }

            // A manager cannot be changed while any mine's harvest button is lit, so stored output
            // has to be collected first.
            if (!CanChangeHero())
            {
                AlertBox.Show("请先收取分矿水晶，再配置管理英雄");
                return;
            }

            var info = new HeroExchangeInfo2();
            info.FromPanel = FromWhichPanel.KuangChangPanel;
            info.CurHeroPosId = heroPosId;
            info.HeroId = factoryData.FactoryHeroManager[heroPosId];
            HideAllTeXiao();
            ViewManager.Ins.ShowView<HeroExchangePanel2>(30, info, false);
        }

        /// <summary>
        /// Turns the button off at once so repeated clicks do not send more requests; it is turned
        /// back on only when UpdateHeistGainTime runs after a successful claim.
        /// </summary>
        private void OnRobWinReward(GameObject go)
        {
            go.GetComponent<UIButton>().isEnabled = false;
            var msg = new CGetSuccessRobTenTimesReward();
            msg.RoleId = RoleMgr.Instance.RoleId;
            FactoryMgr.Instance.GetSuccessRobTenTimesReward(msg);
        }

        /// <summary>
        /// 分矿数据变化回调
        /// </summary>
        /// <param name="level">变化后的等级</param>
        private void OnMineInforUpdate(int level)
        {
            this.ShowMinesInScene(true, true);
        }

        /// <summary>
        /// Handles the harvest reply: a failure shows an alert, and a zero amount only logs and
        /// returns, leaving the mine's light on.
        /// </summary>
        private void OnHarvestSBack(SFactoryHavest data)
        {
            if (!data.IsSuceess)
            {
                AlertBox.Show("收获失败", true);
                return;
            }
            int harvest = data.HarvestAmount;
            if (harvest == 0)
            {
                GameDebug.LogError("Mine" + data.FactoryItem.FactoryIndex + ": Harvest Amount is 0!");
                return;
            }
            int addition = data.HarvestAddition;
            EnumFactoryType type = data.FactoryItem.FactoryType;
            // The mine to reset comes from the reply's FactoryIndex, not from the button that was
            // clicked.
            int index = data.FactoryItem.FactoryIndex;
            _mines[index].HarvestLight.SetActive(false);
            _mines[index].BtnAdd.SetActive(true);

            string tipString = string.Format("采集{0}分矿,共获得收益 [d8ce1a]{1}[-]水晶\n[48c3fc]管理额外加成:[-] [d8ce1a]{2}[-]水晶\n", SingleNumToChinese(index), harvest, addition);
            string oldRecordText = _havestRecord.transform.GetChild(0).GetComponent<UILabel>().text;
            // New entries go in front of the old text, so the log reads newest first.
            _havestRecord.transform.GetChild(0).GetComponent<UILabel>().text = string.Format("{0}{1}", tipString, oldRecordText);
            // After a harvest the button lights again after a fixed 60 seconds, whatever the
            // mine's config says.
            int timeLeft = 60;
            this.StartCoroutine(IEMineCountDown(index, timeLeft));
            // The alert shows the total including the manager bonus, while the log lists the base
            // amount and the bonus apart.
            AlertBox.Show(string.Format("收获水晶[00ff00]{0}[-]", harvest + addition));
        }

        /// <summary>
        /// A manager change alters only the hero slots, so the mines are left alone and only the
        /// hero part (and the raid counter) is redrawn.
        /// </summary>
        private void OnHeroReplaceSBack(SFactoryPlaceHero obj)
        {
            this.ShowMinesInScene(false, true);
        }

        /// <summary>
        /// Opens the raid view with the server's target data.
        /// </summary>
        private void OnGetFactoryRobee(SGetFactoryRobee data)
        {
            ViewManager.GetInstance().ShowView<KuangChangHeist>(LAYER_WAITTING, data);
        }

        private void OnFindHeistTargetSBack(SGetFactoryRobee obj)
        {
            ViewManager.GetInstance().ShowView<KuangChangHeist>(LAYER_WAITTING, obj);
        }

        /// <summary>
        /// On success the counter shows the raid count sent back by the server instead of adding to
        /// the old value.
        /// </summary>
        private void OnBuyHeistTimesSBack(SBuyRobTimes obj)
        {
            if (!obj.IsSuccess)
            {
                AlertBox.Show("购买失败", true);
            }
            else
            {
                _L_HeistNumLeft.GetComponent<UILabel>().text = obj.RobTimes.ToString();
            }
        }

        /// <summary>
        /// On success it refreshes the win progress, which turns the claim button back on if the
        /// goal is still met, and shows the rewards from config 1.
        /// </summary>
        private void OnGetTenTimeReward(SGetSuccessRobTenTimesReward msg)
        {
            if (msg.IsSuccess)
            {
                AlertBox.Show("领取成功", true);
                this.UpdateHeistGainTime();

                UIGoodsTips.ShowAward(CfgGenericity<SuccessRobTenTimesRewardsCfg>.Get(1).Rewards);
            }
            else
            {
                AlertBox.Show("领取失败", true);
            }
        }

        /// <summary>
        /// heroParent is the icon sprite's own object, so hiding it for hero id 0 (an empty slot)
        /// also hides its frame, level, name and star children.
        /// </summary>
        private void LoadHeroIcon(GameObject heroParent, long heroId)
        {
            UISprite heroIcon = heroParent.GetComponent<UISprite>();
            UISprite heroFrame = heroParent.FindChildGameObject("Frame").GetComponent<UISprite>();
            UILabel lvLabel = heroParent.FindChildGameObject("Level").GetComponent<UILabel>();
            UILabel heroNameLabel = heroParent.FindChildGameObject("txt_HeroName").GetComponent<UILabel>();
            UIGrid starGrid = heroParent.FindChildGameObject("StarsGrid").GetComponent<UIGrid>();

            heroIcon.gameObject.SetActive(heroId != 0);
            if (heroId != 0)
            {
                HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
                string atlastName;
                string miniIcon;
                GetHeroIcon(heroId, out atlastName, out miniIcon);
                SetUiSpriteName(heroIcon, miniIcon, atlastName);
                heroFrame.spriteName = GetHeroQualityFrame(hero.Cfg.Quality);
                lvLabel.text = hero.Level.ToString();
                heroNameLabel.text = hero.Name;
                // Shows the first StarLevel stars and hides the others; for example, StarLevel 3
                // with five star objects shows three. Reposition then lays out the grid again
                // without the gaps.
                for (int i = 0; i < starGrid.transform.childCount; i++)
                {
                    starGrid.transform.GetChild(i).gameObject.SetActive(i < hero.Cfg.StarLevel);
                }
                starGrid.GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// 获取矿坑Cfg的ID
        /// </summary>
        /// <param name="mineIndex">矿坑Index</param>
        /// <param name="isNextLevel">是否获取下一级的矿坑Cfg的ID</param>
        /// <returns>矿坑等级Cfg Id</returns>
        private int GetMineId(int mineIndex, bool isNextLevel = false)
        {
            return Singleton<FactoryMgr>.Instance.GetMineId(mineIndex, isNextLevel);
        }

        /// <summary>
        /// Starts at 1 to skip the container in entry 0 and checks each real mine's harvest light.
        /// </summary>
        private bool CanChangeHero()
        {
            for (int i = 1; i < _mines.Length; i++)
            {
                if (_mines[i].HarvestLight.activeSelf)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Driven once per second by InvokeRepeating; the decrement goes through the setter, so
        /// reaching zero hides the window and cancels this invoke.
        /// </summary>
        private void ProTimeCountDown()
        {
            ProtectTime--;
            DateTime a = new DateTime(_protectTime);
            _ProtectTimeValue.text = Utils.GetTimeStringHHMM(_protectTime);
            Debug.Log(ProtectTime);
        }

        /// <summary>
        /// The icon sprite and button written here are always _HeistRewardIcon, whatever object is
        /// passed as item. The frame's click handler is assigned, not added, so redrawing never
        /// stacks handlers; the lambda captures info and opens the tip panel for it.
        /// </summary>
        private void ShowAwardItem(GameObject item, GameServer.Proto.Protocol.AwardItem info)
        {
            UILabel awardNum = PublicFunExt.FindChildGameObject(item, "L_Num").GetComponent<UILabel>();
            UILabel awardSign = PublicFunExt.FindChildGameObject(item, "txt_Sign").GetComponent<UILabel>();
            UIButton awardIconBtn = _HeistRewardIcon.GetComponent<UIButton>();
            UISprite awardFrame = PublicFunExt.FindChildGameObject(item, "Frame").GetComponent<UISprite>();

            UIEventListener.Get(awardFrame.gameObject).onClick = (GameObject btn) =>
            {
                AwardTipsContext tipsContext = new AwardTipsContext
                {
                    AwardItem = info,
                    ClickedTrans = item.transform
                };
                ViewManager.Ins.ShowView<AwardTipsPanel>(LAYER_ALERT, tipsContext, false);
            };

            awardNum.text = info.AwardNum.ToString();
            awardSign.text = string.Empty;

            string atlasPath = string.Empty;
            string spriteName = string.Empty;
            Common.GetAwardItemAtlasAndSprite(info, ref atlasPath, ref spriteName);
            View.SetUiSpriteName(_HeistRewardIcon, atlasPath, spriteName);
            if (awardIconBtn != null)
            {
                // NGUI's UIButton switches its sprite back to normalSprite as its state changes,
                // so this keeps the reward icon from reverting to the old sprite.
                awardIconBtn.normalSprite = spriteName;
            }
            View.SetAwardItemFrame(awardFrame, info);
            awardSign.text = Common.GetAwardItemSignText(info);
        }
    }
}
