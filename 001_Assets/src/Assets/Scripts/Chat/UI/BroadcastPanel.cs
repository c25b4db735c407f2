/*
 * Scrolls a single broadcast line across the panel from right to left. When it finishes, the panel
 * takes the next system message from ChatMgr's queue, or destroys itself when the queue is empty.
 * Static Show stores the text in _recentTip and either opens the panel through ViewManager or,
 * when the instance registered in onInit is already showing, reruns onShow with the new text.
 * onShow sets up a TweenPosition, a coroutine enables it and the background after the configured
 * delay, and the tween's finish callback drives the next step.
 */
namespace Assets.Scripts.Chat
{
    using System;
    using System.Collections;
    using GameServer.Proto.Protocol.Chat;
    using UI;
    using UnityEngine;

    public class BroadcastPanel : View
    {
        /// <summary>
        /// Set in onInit; Show uses it to restart an already visible panel instead of opening a new
        /// one.
        /// </summary>
        private static BroadcastPanel _ins;

        private GameObject _mBroadcastText;
        private GameObject _mBroadcastBg;
        private Vector3 _mTextOriginalPos;

        private Broadcast _mBroadcast;
        private readonly float _mPosTweenDelay = cfg.Consts.BroadcastPosTweenDelay;
        private readonly float _mPosTweenDuration = cfg.Consts.BroadcastPosTweenDuration;
        /// <summary>
        /// The travel width that takes exactly _mPosTweenDuration; longer travel takes
        /// proportionally longer, which keeps the scroll speed constant.
        /// </summary>
        private float _mBaseDistance = 1440;

        protected override void Awake()
        {
            base.Awake();
            _mBroadcast = new Broadcast();
            _mBroadcast.Init(gameObject);

            _mBroadcastBg = _mBroadcast.XiTongTiShiUp;
            _mBroadcastText = _mBroadcast.txt_XiTongTiShi;
            _mTextOriginalPos = _mBroadcastText.transform.localPosition;

            _mBroadcastBg.SetActive(false);

            ViewManager.GetInstance().addView(this);

            gameObject.transform.localPosition = new Vector3(0, 60.0f, 0);
            gameObject.HideTeXiao();
        }

        /// <summary>
        /// Text for the next onShow; cleared on hide and destroy so an old message is not shown
        /// again.
        /// </summary>
        private static string _recentTip = string.Empty;

        protected override void onDestroy()
        {
            _recentTip = string.Empty;
        }

        protected override void onHide(Type childView = null)
        {
            _recentTip = string.Empty;
        }

        protected override void onInit()
        {
            Awake();
            mHideSceneOnShow = false;
            _ins = this;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            gameObject.HideTeXiao();
            // Resets to the original spot before measuring, since a restarted show may find the
            // text mid-scroll.
            _mBroadcastText.transform.localPosition = _mTextOriginalPos;
            _mBroadcastText.SetLabelText(_recentTip);
            Vector2 textSize = _mBroadcastText.GetComponent<UILabel>().localSize;
            Vector4 clipRegion = gameObject.GetComponent<UIPanel>().finalClipRegion;

            Vector3 previousPos = _mBroadcastText.transform.localPosition;
            // Start and end points put the text fully outside the clip on either side: with x 0, a
            // text width of 400 and a clip width of 1040, the text runs from 720 to -720.
            float leftX = previousPos.x - (textSize.x * 0.5f + clipRegion.z * 0.5f);
            float rightX = previousPos.x + (textSize.x * 0.5f + clipRegion.z * 0.5f);

            var fromPos = new Vector3(rightX, previousPos.y, previousPos.z);
            var toPos = new Vector3(leftX, previousPos.y, previousPos.z);
            _mBroadcastText.transform.localPosition = fromPos;

            TweenPosition tweenPosition = _mBroadcastText.AddComponentIfNotExist<TweenPosition>();
            // The tween stays disabled with no delay of its own; StartTweenPosCoroutine waits the
            // configured delay and then enables it.
            tweenPosition.enabled = false;
            tweenPosition.from = fromPos;
            tweenPosition.to = toPos;
            tweenPosition.delay = 0;
            // For that 1440 travel, the duration equals _mPosTweenDuration; a 2880 travel takes
            // twice as long.
            tweenPosition.duration = _mPosTweenDuration * ((rightX - leftX) / _mBaseDistance);
            tweenPosition.style = UITweener.Style.Once;
            tweenPosition.method = UITweener.Method.Linear;
            tweenPosition.SetOnFinished(CheckAndShowBroadcastPanel);

            StartCoroutine(StartTweenPosCoroutine());
        }

        IEnumerator StartTweenPosCoroutine()
        {
            yield return new WaitForSeconds(_mPosTweenDelay);

            if (!_mBroadcastBg.activeInHierarchy)
            {
                _mBroadcastBg.SetActive(true);
            }

            TweenPosition tp = _mBroadcastText.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = true;
            }
        }

        private void CheckAndShowBroadcastPanel()
        {
            // Removes the finished tween so the next onShow adds a fresh one, and hides the
            // background between messages.
            TweenPosition tp = _mBroadcastText.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = false;
                DestroyImmediate(tp);
                _mBroadcastBg.SetActive(false);
            }
            if (Singleton<ChatMgr>.Instance.SysMsgs.Count > 0)
            {
                // Reads the oldest queued message, shows it, and only then removes it from the
                // queue.
                SysMsg sysMsg = Singleton<ChatMgr>.Instance.SysMsgs.First.Value;
                string tip = Singleton<ChatMgr>.Instance.MakeBroadcastStr(sysMsg);
                Show(tip);
                Singleton<ChatMgr>.Instance.SysMsgs.RemoveFirst();
            }
            else
            {
                ViewManager.GetInstance().Destroy<BroadcastPanel>();
            }
        }

        public static void Show(string tip)
        {
            _recentTip = tip;
            if (_ins == null || !_ins.IsShow)
            {
                ViewManager.GetInstance().ShowView<BroadcastPanel>(450);
            }
            else
            {
                _ins.onShow();
            }
        }
    }
}
