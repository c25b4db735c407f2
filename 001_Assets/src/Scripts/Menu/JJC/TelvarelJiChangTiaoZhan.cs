/*
 * Challenge confirmation modal, opened with an SJjcOpponentIntro. It shows the opponent's name,
 * points, level sprites derived from combat power, and up to OppPlayerCount team members. A
 * one-second timer counts down on screen. When it runs out, or the BeiTelvarel object is clicked,
 * TimeUp opens the formation panel for a JJC fight against this opponent and destroys the arena
 * views.
 */
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Friend;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.JJC;
using UnityEngine;

namespace Assets.Scripts.JJC
{
    public class TelvarelJiChangTiaoZhan : View
    {
        #region common

        private string AtlasStr = string.Empty;
        #endregion

        #region bind
        private const int OppPlayerCount = 5;
        private GameObject Name;
        private GameObject Points;
        private GameObject BigLevel;
        private GameObject SmallLevel;
        private GameObject Second;
        private JJCOppPlayer[] OppPlayers = new JJCOppPlayer[OppPlayerCount];
        #endregion

        #region private


        private int _zhanDouLi;
        private long _playerId;
        private int _mUpdateTimerId = -1;
        /// <summary>
        /// Seconds left on the countdown; set back to 5 whenever the timer starts or stops.
        /// </summary>
        private int _timeCount = 5;

        protected override void Awake()
        {
            AtlasStr = Utils.GetString(StringsConst.ATLAS_TONG_YONG_SMALL);

            base.Awake();
            Name = transform.Find("WanJiXingMing").gameObject;
            Points = transform.Find("txt_WanJiaJiFen").gameObject;
            BigLevel = transform.Find("DengJi").gameObject;
            SmallLevel = transform.Find("DengJi2").gameObject;
            Second = transform.Find("txt_Number").gameObject;
            for (int i = 0; i < OppPlayerCount; i++)
            {
                // Member slots are found by name suffixes 1 to OppPlayerCount and stay hidden
                // until ShowOppInfo fills them.
                var gameObject = transform.Find(HeadFrame + (i + 1)).gameObject;
                OppPlayers[i] = AddComponentIfNotExist<JJCOppPlayer>(gameObject);
                gameObject.SetActive(false);
            }
            UIEventListener.Get(transform.Find("BeiTelvarel").gameObject).onClick = OnClickBeiTelvarel;
            ViewManager.GetInstance().addView(this);
        }

        private void OnClickBeiTelvarel(GameObject go)
        {
            TimeUp();
        }

        protected override void onDestroy()
        {
        }

        protected override void onHide(System.Type childView = null)
        {
            StopAllCoroutines();
            StopTimer();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
        }

        /// <summary>
        /// The parameter must be an SJjcOpponentIntro or the cast throws; a null parameter leaves
        /// the view empty and starts no timer.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param != null)
            {
                var oppInfo = (SJjcOpponentIntro)param;
                ShowOppInfo(oppInfo);
                StartTimer();
            }
        }

        private void ShowOppInfo(SJjcOpponentIntro oppInfo)
        {
            SetLabelText(Name, oppInfo.Name);
            SetLabelText(Points, oppInfo.Points.ToString());
            int mLevel = 0;
            int bigLevel = 0;
            float fPercent = 0f;
            _zhanDouLi = oppInfo.ZhanDouLi;
            _playerId = oppInfo.Id;
            // Fills mLevel, bigLevel and fPercent through ref from the combat power; only the two
            // levels are used, to pick sprites.
            RoleMgr.Instance.GetLevelFromZhanLi(_zhanDouLi, ref mLevel, ref bigLevel, ref fPercent);
            SetUISpriteName(BigLevel, AtlasStr, RoleMgr.Instance.GetTileSprText(bigLevel), false, false);
            SetUISpriteName(SmallLevel, AtlasStr, RoleMgr.Instance.GetTileLevelSprText(mLevel), false, false);
            // Slots beyond Intros.Count stay hidden, and intros beyond OppPlayerCount are not
            // shown.
            for (int i = 0; i < OppPlayerCount; i++)
            {
                OppPlayers[i].gameObject.SetActive(false);
                if (i < oppInfo.Intros.Count)
                {
                    OppPlayers[i].gameObject.SetActive(true);
                    OppPlayers[i].FillOppPlayer(oppInfo.Intros[i]);
                }
            }
        }

        public void StartTimer()
        {
            if (_mUpdateTimerId == -1)
            {
                _mUpdateTimerId = TimeUtil.RepeatCall(0, 1, Timer);
                _timeCount = 5;
            }
        }
        public void StopTimer()
        {
            TimeUtil.CancelCall(_mUpdateTimerId);
            _mUpdateTimerId = -1;
            _timeCount = 5;
        }

        /// <summary>
        /// Shows 5, 4, 3, 2, 1 on the first five ticks and calls TimeUp on the sixth, when the
        /// count has reached 0.
        /// </summary>
        public void Timer(params object[] args)
        {
            if (_timeCount > 0)
            {
                SetLabelText(Second, _timeCount.ToString());
                _timeCount--;
            }
            else
            {
                TimeUp();
            }
        }
        /// <summary>
        /// Stops the timer first so no further tick fires after the view is destroyed. It then
        /// passes the opponent's id and combat power to the formation panel and destroys the arena
        /// panel, the ranking list and this modal.
        /// </summary>
        private void TimeUp()
        {
            StopTimer();
            var context = new BuZhenContext();
            context.Type = BuZhenContext.BuZhenType.JJC;
            context.PlayerId = _playerId;
            context.ZhanLi = _zhanDouLi;
            ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(-1, context, false);
            ViewManager.GetInstance().Destroy<TelvarelJiChangPanel>();
            ViewManager.GetInstance().Destroy<PaiHangBang>();
            ViewManager.GetInstance().Destroy<TelvarelJiChangTiaoZhan>();
        }
        #endregion

        protected override void Start()
        {

        }
    }
}
