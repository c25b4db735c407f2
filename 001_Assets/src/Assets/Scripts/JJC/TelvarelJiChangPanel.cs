/*
 * Runs the arena panel. Awake caches the child widgets and sets up the battle-log scroll list.
 * Each onShow subscribes handlers to JjcMgr and RoleEvent through AddEvent, then a coroutine asks
 * JjcMgr for opponents, base data and battle logs; the replies come back as events whose handlers
 * fill the five opponent slots, the log list and the stats area. A once-per-second TimeUtil timer
 * raises the cached challenge count on the hour until it reaches the cap. Buying chances goes
 * through a priced confirmation and then a Yuanbao check. A manual opponent refresh sets a flag so
 * the next opponents reply is applied after a delay.
 */
using cfg;
using UnityEngine;
using System.Collections;
using Assets.Scripts.Public;
using GameServer.Proto.Public;
using System;
using Assets.Scripts;
using System.Collections.Generic;
using Assets.Scripts.UI;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.Guide;
using Assets.Scripts.Audio;
using GameServer.Proto.Protocol.JJC;
using Assets.Scripts.Statistics;

namespace Assets.Scripts.JJC
{
    public class TelvarelJiChangPanel : View
    {
        /// <summary>
        /// Number of opponent slot objects, WuJiangXuanZe1 to WuJiangXuanZe5. FillOpps shows at
        /// most this many opponents and hides any unused slots.
        /// </summary>
        private const int OppPlayerCount = 5;
        /// <summary>
        /// Cap on challenge chances. The timer stops once Chances reaches this value, and
        /// OnSJjcInfoBaseChangeEvent restarts it only while Chances is below it.
        /// </summary>
        private const int JjcChalengeTimes = 10;
        /// <summary>
        /// Combined info message stored by OnJJCInfoChanged; no other shown method reads it.
        /// </summary>
        private GameServer.Proto.Protocol.JJC.SJjcInfo _mSJjcInfoData;

        #region 控件相关

        private GameObject Gong;
        private GameObject Fang;
        private GameObject WanJiaJiFen;
        private GameObject CiShu;
        private GameObject JiaCiShu;
        private GameObject PaiHangBang;
        private GameObject ShuaXinDuiShou;
        private GameObject HuiZhangShangDian;
        private string _atlasStr = String.Empty;
        /// <summary>
        /// Filled in Awake by child path. Each slot gets a JJCOppPlayerCell component, which
        /// FillOpps later looks up and fills.
        /// </summary>
        private readonly GameObject[] _oppPlayers = new GameObject[OppPlayerCount];
        private UIScrollPanel mUiScrollPanel;
        private GameObject scp_BattleLog;
        private JJCBattleLogCell m_cell;
        private UISprite mSpriteSelfMaxFightPower;
        private UILabel mLabelSelfLevel;
        private GameObject mGoSelfStar;
        private UILabel mLabelMyRank;
        private UILabel mLabelHuiZhan;
        private UISprite mSpriteQuality;
        /// <summary>
        /// Handle returned by TimeUtil.RepeatCall. The value -1 means no timer is running, and
        /// StartJJCChallengeTimesTimer checks for it so it never starts a second repeating call.
        /// </summary>
        private int _mUpdateTimerId;
       
        private GameObject _mTelvarelJiChangShuaXinTeXiao;
        /// <summary>
        /// Set by OnClickRefresh so that the next opponents reply goes through the delayed
        /// RefreshOppsCoroutine path. It is cleared there, and also in ShowCorountine before the
        /// show-time request.
        /// </summary>
        private bool _mIsManualRefresh;
        private UITitlePanel mTitlePanel;

        #endregion

        protected override void Awake()
        {
            base.Awake();
            _atlasStr = Utils.GetString(StringsConst.ATLAS_TELVAREL_JI_CHANG);
            Gong = transform.Find("Obj/txt_Gong").gameObject;
            Fang = transform.Find("Obj/txt_Fang").gameObject;
            WanJiaJiFen = transform.Find("Obj/txt_WanJiaJiFen").gameObject;
            CiShu = transform.Find("Obj/txt_CiShu").gameObject;
            // The chance-count label stays hidden until FillJJCBase first writes a value into it.
            CiShu.SetActive(false);
            JiaCiShu = transform.Find("Obj/ZengJiaTiaoZhanFuHao").gameObject;
            PaiHangBang = transform.Find("Obj/PaiHangBang").gameObject;
            ShuaXinDuiShou = transform.Find("Obj/ShuaXinDuiShou").gameObject;
            HuiZhangShangDian = transform.Find("Obj/HuiZhangShangDian").gameObject;
            for (int i = 0; i < OppPlayerCount; i++)
            {
                // Slot paths are 1-based. For example, i = 0 finds "Obj/WuJiangXuanZe1". Slots
                // stay hidden until FillOpps receives opponents.
                _oppPlayers[i] = transform.Find("Obj/WuJiangXuanZe" + (i + 1)).gameObject;
                _oppPlayers[i].SetActive(false);
                AddComponentIfNotExist<JJCOppPlayerCell>(_oppPlayers[i]);
            }

            scp_BattleLog = transform.Find("Obj/scp_BattleLog").gameObject;
            // Same object as scp_BattleLog. The scroll panel is emptied and given 871x30 cells
            // with a gap of 5 before any log rows are added.
            mUiScrollPanel = AddComponentIfNotExist<UIScrollPanel>(transform.Find("Obj/scp_BattleLog").gameObject);
            mUiScrollPanel.addTestCell = false;
            mUiScrollPanel.Clear();
            mUiScrollPanel.SetCellSize(871f, 30f);
            mUiScrollPanel.SetGap(5);
            // FillZhanBaos reads a JJCBattleLogCell from every cell that MakeCell returns, so this
            // template child is given that component here.
            m_cell = AddComponentIfNotExist<JJCBattleLogCell>(transform.Find("Obj/scp_BattleLog/panel/m_cell").gameObject);
            _mTelvarelJiChangShuaXinTeXiao = transform.Find("Obj/KongBaiPengZhuangTi2/TelvarelJiChangShuaXinTeXiao").gameObject;
            _mTelvarelJiChangShuaXinTeXiao.SetActive(false);
            mSpriteSelfMaxFightPower =
                transform.Find("Obj/subd_HeroIcon/HeroIcon").GetComponent<UISprite>();
            mLabelSelfLevel = transform.Find("Obj/subd_HeroIcon/txt_DengJi").GetComponent<UILabel>();
            mGoSelfStar = transform.Find("Obj/subd_HeroIcon/StarIcon").gameObject;
            mLabelMyRank = transform.Find("Obj/txt_MyRank").GetComponent<UILabel>();
            mLabelHuiZhan = transform.Find("Obj/subd_HZShuLiang/txt_ShuLiang").GetComponent<UILabel>();
            mSpriteQuality = transform.Find("Obj/subd_HeroIcon/Quality").GetComponent<UISprite>();
			
           
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
            mTitlePanel.SetMenuVisible(true);

            // The return button calls OnClickClose, which destroys this panel and then shows
            // MainUIPanel.
            UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
			
			// This flag is set here and again in onShow, and is cleared only in onDestroy.
			ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Cancels the chance timer and detaches every handler that AddEvent attached. Passing -1
        /// to CancelCall happens when no timer was running.
        /// </summary>
        protected override void onDestroy()
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(false);
            StopJJCChallengeTimesTimer();
            RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            // Stops any running ShowCorountine, RefreshOppsCoroutine or ShowMessageBoxCoroutine.
            // The TimeUtil timer and the event subscriptions remain in place.
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
        }

        private void OnJJCInfoChanged(SJjcInfo data)
        {
            _mSJjcInfoData = data;
            FillZhanBaos(_mSJjcInfoData.Logs);
            FillOpps(_mSJjcInfoData.Opponents);
            FillJJCBase(_mSJjcInfoData.BaseData);
        }

        /// <summary>
        /// AddEvent runs before the coroutine starts, so the handlers are already attached when the
        /// replies to the coroutine's requests arrive.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
          
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
			Singleton<GuideEvent>.Instance.JinJiChangOnShow();
			
            AddEvent();
            StartCoroutine(ShowCorountine());
					
        }

        private IEnumerator ShowCorountine()
        {
            // In a Unity coroutine, yielding a plain value waits one frame, so the requests go out
            // on the frame after onShow.
            yield return true;
            long playerId = Singleton<RoleMgr>.Instance.RoleId;
            _mIsManualRefresh = false;
            var requestOpp=new CJjcInfoOpponents();
            requestOpp.Id = playerId;
            // On show, whether to ask for fresh opponents comes from JjcMgr.RefreshOpps. The
            // manual flag is cleared first, so this reply is applied at once with no delay.
            requestOpp.IsRefresh = Singleton<JjcMgr>.Instance.RefreshOpps;
            Singleton<JjcMgr>.Instance.GetJjcInfoOpponents(requestOpp);
            GameDebug.LogWarning("--->TelvarelJiChangPanel.onShow.GetJjcInfoOpponents.playerId: " + requestOpp.Id + ", isRefresh: " + requestOpp.IsRefresh);
            var requestBase = new CJjcInfoBase {Id = playerId};
            Singleton<JjcMgr>.Instance.GetJjcInfoBase(requestBase);
            var requestLogs = new CJjcInfoLogs {Id = playerId};
            Singleton<JjcMgr>.Instance.GetJjcInfoLogs(requestLogs);
            yield return true;
            // Reset to -1 so the guard in StartJJCChallengeTimesTimer creates a new repeating
            // call.
            _mUpdateTimerId = -1;
            StartJJCChallengeTimesTimer();
            yield return true;
        }

        private void StartJJCChallengeTimesTimer()
        {
            if (_mUpdateTimerId == -1)
            {
                // Arguments 0.0 and 1.0 are passed to RepeatCall. The clock test in
                // JJCChallengeTimesTimer relies on ticks landing near every second.
                _mUpdateTimerId = TimeUtil.RepeatCall(0.0f, 1.0f, JJCChallengeTimesTimer);
            }
        }

        private void StopJJCChallengeTimesTimer()
        {
            TimeUtil.CancelCall(_mUpdateTimerId);
            _mUpdateTimerId = -1;
        }

        /// <summary>
        /// Regenerates chances locally. When a tick lands exactly on minute 0 and second 0 of the
        /// local clock and Chances is below 10, Chances goes up by one. For example, Chances 9 at
        /// 14:00:00 becomes 10 and the timer stops. A tick that misses that exact second skips that
        /// hour's increment. Only JjcMgr.InfoBase changes; the CiShu label is rewritten only by
        /// FillJJCBase.
        /// </summary>
        private void JJCChallengeTimesTimer(params object[] args)
        {
            int challengeTimes = Singleton<JjcMgr>.Instance.InfoBase.Chances;
            if (challengeTimes < JjcChalengeTimes)
            {
                DateTime now = DateTime.Now;
                if (now.Minute == 0 && now.Second == 0)
                {
                    ++challengeTimes;
                    Singleton<JjcMgr>.Instance.InfoBase.Chances = challengeTimes;
                    if (challengeTimes >= JjcChalengeTimes)
                    {
                        StopJJCChallengeTimesTimer();
                    }
                }
            }
            else
            {
                StopJJCChallengeTimesTimer();
            }
        }

        /// <summary>
        /// 选定目标
        /// </summary>
        /// <param name="sJjcOpponentIntro"></param>
        private void OnSJjcOpponentIntroChangeEvent(SJjcOpponentIntro sJjcOpponentIntro)
        {
            // Opens the challenge dialog as a modal on the alert layer, passing the chosen
            // opponent's intro message.
            ViewManager.GetInstance().ShowModalView<TelvarelJiChangTiaoZhan>(LAYER_ALERT, sJjcOpponentIntro);
        }

        private void OnSJjcPurchaseChancesChangeEvent(SJjcPurchaseChances jjcPurchaseChances)
        {
            // On success, shows alert 13097 and records a chance-purchase statistic. On failure,
            // logs the result and shows alert 13098.
            if (jjcPurchaseChances.Result)
            {
                AlertBox.Show(13097);
                Singleton<GlobalStatisticsMgr>.Instance.GetStatistics().TelvarelJiChangChanceStatistics();
            }
            else //失败
            {
                GameDebug.LogError("--->TelvarelJiChangPanel.OnSJjcPurchaseChancesChangeEvent.result: " + jjcPurchaseChances.Result);
                AlertBox.Show(13098);
            }            
        }

        private void OnSJjcInfoBaseChangeEvent(SJjcInfoBase jjcInfoBase)
        {
            // Redraws the stats area, then runs the timer only while chances are below the cap.
            // For example, a reply with Chances 3 keeps or starts the timer, and a reply with 10
            // cancels it.
            FillJJCBase(jjcInfoBase);

            if (jjcInfoBase.Chances < JjcChalengeTimes)
            {
                StartJJCChallengeTimesTimer();
            }
            else
            {
                StopJJCChallengeTimesTimer();
            }
        }

        private void OnSJjcInfoLogsChangeEvent(SJjcInfoLogs jjcInfoLogs)
        {
            // A null message or null list becomes an empty list so that FillZhanBaos can read
            // Count. An empty list then leaves the existing rows unchanged.
            if (jjcInfoLogs == null)
            {
                jjcInfoLogs = new SJjcInfoLogs {BattleLogs = new List<SBattleLog>()};
            }
            else if(jjcInfoLogs.BattleLogs == null)
            {
                jjcInfoLogs.BattleLogs = new List<SBattleLog>();
            }

            FillZhanBaos(jjcInfoLogs);
        }

        private void OnSJjcInfoOpponentsChangeEvent(SJjcInfoOpponents jjcInfoOpponents)
        {
            // The flag is cleared as soon as the delayed path starts, so any later, non-manual
            // reply is applied immediately.
            if (_mIsManualRefresh)
            {
                StartCoroutine(RefreshOppsCoroutine(jjcInfoOpponents));
                _mIsManualRefresh = false;
            }
            else
            {
                RefreshOpps(jjcInfoOpponents);
            }
        }

        private IEnumerator RefreshOppsCoroutine(SJjcInfoOpponents jjcInfoOpponents)
        {
            // Keeps the refresh effect object inactive, then waits 1.5 seconds before filling the
            // slots.
            _mTelvarelJiChangShuaXinTeXiao.SetActive(false);
            yield return new WaitForSeconds(1.5f);
            RefreshOpps(jjcInfoOpponents);
        }

        private void RefreshOpps(SJjcInfoOpponents jjcInfoOpponents)
        {
            // Same null normalisation as for logs. An empty list makes FillOpps show alert 13092
            // and leave the slots as they were.
            if (jjcInfoOpponents == null)
            {
                jjcInfoOpponents = new SJjcInfoOpponents {Opponents = new List<SOpponent>()};
            }
            else if(jjcInfoOpponents.Opponents == null)
            {
                jjcInfoOpponents.Opponents = new List<SOpponent>();
            }

            FillOpps(jjcInfoOpponents);
        }

        /// <summary>
        /// Wires the four buttons and subscribes the data handlers. It is called from onShow and
        /// from RefreshData. Each call widens every button's BoxCollider depth by 2 on z, so the
        /// depth keeps growing with each call.
        /// </summary>
        private void AddEvent()
        {
            List<EventDelegate> jiaciShuEvents = new List<EventDelegate>();
            List<EventDelegate> paiHangBangEvent = new List<EventDelegate>();
            List<EventDelegate> ShuaXinDuiShouEvent = new List<EventDelegate>();
            List<EventDelegate> HuiZhangShangDianEvent = new List<EventDelegate>();
            jiaciShuEvents.Add(new EventDelegate(OnClickAdd));
            JiaCiShu.AttachButtonAnimation(jiaciShuEvents);
            JiaCiShu.GetComponent<UIButton>().isEnabled = true;
            BoxCollider jiaCiShuBoxCollider = JiaCiShu.GetComponent<BoxCollider>();
            // Only the z size changes; x and y keep their current values.
            jiaCiShuBoxCollider.size = new Vector3(jiaCiShuBoxCollider.size.x, jiaCiShuBoxCollider.size.y, jiaCiShuBoxCollider.size.z+2);

            paiHangBangEvent.Add(new EventDelegate(OnClickRanks));
            PaiHangBang.AttachButtonAnimation(paiHangBangEvent);
            PaiHangBang.GetComponent<UIButton>().isEnabled = true;
            BoxCollider paiHangBoxCollider = PaiHangBang.GetComponent<BoxCollider>();
            paiHangBoxCollider.size = new Vector3(paiHangBoxCollider.size.x, paiHangBoxCollider.size.y, paiHangBoxCollider.size.z + 2);

            ShuaXinDuiShouEvent.Add(new EventDelegate(OnClickRefresh));
            ShuaXinDuiShou.AttachButtonAnimation(ShuaXinDuiShouEvent);
            PaiHangBang.GetComponent<UIButton>().isEnabled = true;
            BoxCollider shuaXinBoxCollider = ShuaXinDuiShou.GetComponent<BoxCollider>();
            shuaXinBoxCollider.size = new Vector3(shuaXinBoxCollider.size.x, shuaXinBoxCollider.size.y, shuaXinBoxCollider.size.z + 2);

            HuiZhangShangDianEvent.Add(new EventDelegate(OnClickHuiZhangShop));
            HuiZhangShangDian.AttachButtonAnimation(HuiZhangShangDianEvent);
            HuiZhangShangDian.GetComponent<UIButton>().isEnabled = true;
            BoxCollider huiZhangBoxCollider = HuiZhangShangDian.GetComponent<BoxCollider>();
            huiZhangBoxCollider.size = new Vector3(huiZhangBoxCollider.size.x, huiZhangBoxCollider.size.y, huiZhangBoxCollider.size.z + 2);

            // Every += here has a matching -= in RemoveEvent. Keep the two lists in step when
            // adding a handler.
            Singleton<JjcMgr>.Instance.SJjcInfoChangeEvent += OnJJCInfoChanged;
            Singleton<JjcMgr>.Instance.SJjcInfoBaseChangeEvent += OnSJjcInfoBaseChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcInfoLogsChangeEvent += OnSJjcInfoLogsChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcInfoOpponentsChangeEvent += OnSJjcInfoOpponentsChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcOpponentIntroChangeEvent += OnSJjcOpponentIntroChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcPurchaseChancesChangeEvent += OnSJjcPurchaseChancesChangeEvent;
            RoleEvent.HuiZhangChanged += OnHuiZhangChanged;
        }

        void OnHuiZhangChanged(int arg)
        {
            // Writes the badge count from the RoleEvent argument. FillJJCBase writes the same
            // label from RoleMgr.HuiZhang.
            mLabelHuiZhan.text = arg.ToString();
        }

        private void RemoveEvent()
        {
            Singleton<JjcMgr>.Instance.SJjcInfoChangeEvent -= OnJJCInfoChanged;
            Singleton<JjcMgr>.Instance.SJjcInfoBaseChangeEvent -= OnSJjcInfoBaseChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcInfoLogsChangeEvent -= OnSJjcInfoLogsChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcInfoOpponentsChangeEvent -= OnSJjcInfoOpponentsChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcOpponentIntroChangeEvent -= OnSJjcOpponentIntroChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcPurchaseChancesChangeEvent -= OnSJjcPurchaseChancesChangeEvent;
            RoleEvent.HuiZhangChanged -= OnHuiZhangChanged;
        }

        protected override void Start()
        {			
        }

        /// <summary>
        /// Rebuilds the battle-log list. An empty list returns before Clear, so the previous rows
        /// stay visible. Otherwise the list is cleared, one cell is added per log in message order,
        /// and ReRange lays the cells out.
        /// </summary>
        private void FillZhanBaos(SJjcInfoLogs jjcLogs)
        {
            if (jjcLogs.BattleLogs.Count == 0)
            {
                return;
            }

            mUiScrollPanel.Clear();
            foreach (SBattleLog battleLog in jjcLogs.BattleLogs)
            {
                GameObject cell = mUiScrollPanel.MakeCell();
                mUiScrollPanel.AddCell(cell);
                JJCBattleLogCell jjcBattleLogCell = cell.GetComponent<JJCBattleLogCell>();
                jjcBattleLogCell.FillBattleLog(battleLog);
            }
            mUiScrollPanel.ReRange();
        }

        private void FillOpps(SJjcInfoOpponents jjcOpps)
        {
            // With no opponents, shows alert 13092 and returns before any slot is touched, so
            // slots that were already shown stay visible.
            if (jjcOpps.Opponents.Count == 0)
            {
                AlertBox.Show(13092);
                return;
            }

            // Shows the first min(count, 5) slots. For example, 3 opponents fill slots 0 to 2 and
            // hide 3 and 4; 7 opponents fill all five and ignore the last two.
            for (int i = 0; i < OppPlayerCount; i++)
            {
                if (i < jjcOpps.Opponents.Count)
                {
                    _oppPlayers[i].SetActive(true);
                    JJCOppPlayerCell oppPlayer= _oppPlayers[i].GetComponent<JJCOppPlayerCell>();
                    oppPlayer.FillOppPlayer(jjcOpps.Opponents[i]);
                }
                else
                {
                    _oppPlayers[i].SetActive(false);
                }
            }
        }

        private void FillJJCBase(SJjcInfoBase jjcBase)
        {
            // Rates are multiplied by 100 and formatted to one decimal place. For example, an
            // AttackWinRate of 0.4567 is shown as 45.7%.
            SetLabelText(Gong, string.Format("进攻胜率：{0}%",(jjcBase.AttackWinRate * 100).ToString("0.0")));
            SetLabelText(Fang, string.Format("防守胜率：{0}%",(jjcBase.DefendWinRate * 100).ToString("0.0")));
            SetLabelText(WanJiaJiFen, jjcBase.Points.ToString());
            CiShu.SetActive(true);
            SetLabelText(CiShu, jjcBase.Chances.ToString());
            // The self portrait comes from HeroMgr's highest-power hero. The head sprite comes
            // from that hero's model config, and the level, star count and quality come from its
            // card data.
            long maxPowerfulHeroId = Singleton<HeroMgr>.Instance.GetMaxPowerfulHero();
            HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(maxPowerfulHeroId);
            string headSprite = CfgGenericity<HeroModelCfg>.Get(((CardBase)hero).Cfg.ModelId).headSprite;
            mSpriteSelfMaxFightPower.spriteName = headSprite;
            mLabelSelfLevel.text = ((CardBase)hero).Level.ToString();
            mGoSelfStar.GetComponent<StarSet>().SetNum(((CardBase)hero).Cfg.StarLevel);
            mLabelHuiZhan.text = Singleton<RoleMgr>.Instance.HuiZhang.ToString();
            // The frame sprite name is HeadFrame followed by the hero's quality number.
            mSpriteQuality.spriteName = HeadFrame + ((CardBase)hero).Cfg.Quality.ToString();
            mLabelMyRank.text = string.Format("我的排名：{0}",jjcBase.RankIdx);
        }

        void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Destroying the panel triggers onDestroy, which cancels the timer and unsubscribes
            // before MainUIPanel is shown.
            ViewManager.GetInstance().Destroy<TelvarelJiChangPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
        }

        private void OnClickAdd()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            ShowBuyChallengeTimesMessageBox();
        }

        /// <summary>
        /// Prices the next purchase. If RoleMgr reports the limit is reached for the purchases
        /// already made, an alert is shown instead. Otherwise the price for purchase count + 1 goes
        /// into string 13095, shown in green, and literal "\n" sequences become real newlines. For
        /// example, after 2 purchases the dialog quotes the price of the 3rd.
        /// </summary>
        public void ShowBuyChallengeTimesMessageBox()
        {
            int buyTimes = Singleton<RoleMgr>.Instance.JjcChancesPurchaseTimes;

            if (Singleton<RoleMgr>.Instance.UptoMaxJjcBuyTimes(buyTimes))
            {
                AlertBox.Show(StringsConst.LIMIT_JJC_BUY_TIMES);
                return;
            }

            buyTimes = buyTimes + 1;

            int needYuanBao = Singleton<JjcMgr>.Instance.CalcNeedYuanBao(buyTimes);

            string colorYuanBao = Utils.GetString(StringsConst.COLOUR_GREEN);
            string content = Utils.GetString(13095, colorYuanBao + needYuanBao + "[-]").Replace("\\n", "\n");

            MessageBoxShort.Show(content, () => { OnJJCBuyChallengeTimesConfirm(); }, true);
        }
        /// <summary>
        /// 竞技场购买次数确认
        /// </summary>
        private void OnJJCBuyChallengeTimesConfirm()
        {
            // Recomputes the price from the current purchase count when the player confirms,
            // rather than reusing the quoted amount. If Yuanbao is short, the recharge prompt
            // opens; otherwise the request carries Times set to that next purchase number.
            int buyTimes = Singleton<RoleMgr>.Instance.JjcChancesPurchaseTimes;
            ++buyTimes;
            int needYuanBao = Singleton<JjcMgr>.Instance.CalcNeedYuanBao(buyTimes);

            if (needYuanBao > Singleton<RoleMgr>.Instance.Yuanbao)
            {
                StartCoroutine(ShowMessageBoxCoroutine());
                return;
            }

            var buy = new CJjcPurchaseChances {Times = buyTimes};
            Singleton<JjcMgr>.Instance.PurchaseChances(buy);
        }

        private IEnumerator ShowMessageBoxCoroutine()
        {
            // Waits for the end of a frame before and after hiding any MessageBox view, so the
            // recharge prompt opens only after the confirmation has closed.
            yield return new WaitForEndOfFrame();
            ViewManager.GetInstance().GetView<MessageBox>()?.SetVisible(false);   // 确认框现为 MessageBoxShort（点确定已自行关闭）
            yield return new WaitForEndOfFrame();
            ShowChongZhiYuanBaoMessageBox();
        }

        /// <summary>
        /// Builds a prompt with no title and no item row, holding one text line: string 14307
        /// wrapped in the default colour and closed with "[-]". Confirming calls
        /// OnClick_ConfirmChongZhi.
        /// </summary>
        private void ShowChongZhiYuanBaoMessageBox()
        {
            var MessageBoxContextInfo = new MessageBoxContext();
            MessageBoxContextInfo.IsHaveBiaoTi = false;
            MessageBoxContextInfo.IsShowWuPin = false;
            MessageBoxContextInfo.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
            var MessageBoxContent1 = new MessageBoxContext.MessageBoxContent();
            string colour = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
            MessageBoxContent1.TextStr = colour + Utils.GetString(Utils.GetString(14307)) + "[-]";
            MessageBoxContextInfo.MessageBoxContentList.Add(MessageBoxContent1);
            MessageBox.Show(MessageBoxContextInfo, OnClick_ConfirmChongZhi);
        }
        /// <summary>
        /// 前去充值
        /// </summary>
        private void OnClick_ConfirmChongZhi()
        {
            AlertBox.Show("暂不开放充值", 54, 54, 54, 255);
        }

        void OnClickRanks()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<TelvarelJiChangPanel>();
            ViewManager.GetInstance().ShowView<PaiHangBang>();
        }

        void OnClickRefresh()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // A refresh is refused while JjcMgr's RefreshTimeInterval is above zero, and the alert
            // shows that remaining value. Otherwise the manager's cooldown starts before the
            // request is sent.
            if (Singleton<JjcMgr>.Instance.RefreshTimeInterval > 0)
            {
                AlertBox.Show(StringsConst.JJC_CANNOT_REFRESH, Singleton<JjcMgr>.Instance.RefreshTimeInterval.ToString());
                return;
            }
			Singleton<JjcMgr>.Instance.StartRefreshCountTimer();
			
            _mIsManualRefresh = true;
            CJjcInfoOpponents refresh=new CJjcInfoOpponents();
            refresh.Id = Singleton<RoleMgr>.Instance.RoleId;
            refresh.IsRefresh = true;
            Singleton<JjcMgr>.Instance.GetJjcInfoOpponents(refresh);
        }

        void OnClickHuiZhangShop()
        {
            // Opens the JJC shop on the waiting layer, recording this panel as the origin.
            UIShop.InParam param = new UIShop.InParam();
            param.fromWhich = FromWhichPanel.TelvarelJiChangPanel;
            param.shopType = EnumShopType.SHOP_JJC;
            ViewManager.GetInstance().ShowView<UIShop>(LAYER_WAITTING, param,false);
        }

        /// <summary>
        /// Removing the handlers before adding them again leaves each one attached once. The button
        /// setup in AddEvent also runs again.
        /// </summary>
        public override void RefreshData()
        {
            RemoveEvent();
            AddEvent();
        }
    }
}
