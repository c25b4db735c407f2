/*
 * Shows a short tip label that hides and destroys itself one second after it appears, or at once
 * when the background or the BeiTelvarel object is clicked. The static Show overloads store the
 * text in recentTip. They then either ask ViewManager to create the view, passing a Color32 as the
 * show param when a non-default color is wanted, or call onShow again on the instance already
 * showing to refresh the text and restart the timer. onShow colors and fills the label and
 * schedules OnTimeOut, and onHide clears recentTip.
 */
using System;
using UnityEngine;
using cfg;
using Assets.Scripts.UI;
using Assets.Scripts.Public;

/// <summary>
/// 弹框相关  包括弹框支持的类型和弹框的生命周期
/// </summary>
/// 
namespace Assets.Scripts.MsgAlert
{
    public class AlertBox : View
    {
        private GameObject _beiTelvarel;
        private GameObject m_alert;
        private GameObject m_bg;
        private Vector3 mScale;
        private int timerId;
        private GameObject txt_alert;

        /// <summary>
        /// Set in onInit. Show checks it together with IsShow to choose between creating the view
        /// and reusing the one on screen.
        /// </summary>
        private static AlertBox ins;
        /// <summary>
        /// Written by Show before the view is created so that onShow can read it; onHide empties it
        /// again.
        /// </summary>
        private static string recentTip=string.Empty;

        private const int _mMostBaseColorR = 251;
        private const int _mMostBaseColorG = 250;
        private const int _mMostBaseColorB = 242;
        private const int _mMostBaseColorA = 255;

        private Color32 _mMostBaseColor = new Color32(_mMostBaseColorR, 250, _mMostBaseColorB, _mMostBaseColorA);
        private Color32 _mLessBaseColor = new Color32(_mMostBaseColorR, 250, _mMostBaseColorB, _mMostBaseColorA);

        protected override void Awake()
        {
            _mMostBaseColor = new Color32(_mMostBaseColorR, 250, _mMostBaseColorB, _mMostBaseColorA);
            _mLessBaseColor = new Color32(_mMostBaseColorR, 250, _mMostBaseColorB, _mMostBaseColorA);
            
            base.Awake();
            _beiTelvarel = transform.Find("BeiTelvarel").gameObject;
            m_alert = transform.Find("m_alert").gameObject;
            m_bg = transform.Find("m_alert/m_bg").gameObject;
            txt_alert = transform.Find("m_alert/txt_alert").gameObject;

            ViewManager.GetInstance().addView(this);
        }

        private void OnClick(GameObject go)
        {
            Hide();
            ViewManager.GetInstance().Destroy<AlertBox>();
        }
        protected override void onDestroy()
        {
        }

        protected override void onHide(Type childView = null)
        {
            recentTip = string.Empty;
        }

        protected override void onInit()
        {
            Awake();
            layer = 5000;
            mHideSceneOnShow = false;
            ins = this;
            // Saved prefab scale of m_alert, used as the end value of the pop-in tween in
            // PlayAnimation.
            mScale = m_alert.transform.localScale;
            SetLabelText(txt_alert, string.Empty);
            UIEventListener.Get(m_bg).onClick += OnClick;
            UIEventListener.Get(_beiTelvarel).onClick += OnClick;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if (param == null)
            {
                txt_alert.GetComponent<UILabel>().color = _mMostBaseColor;
            }
            else
            {
                // A non-null param must be a boxed Color32, as sent by Show; any other type fails
                // the cast.
                _mLessBaseColor = (Color32) param;
                txt_alert.GetComponent<UILabel>().color = _mLessBaseColor;
            }

            SetLabelText(txt_alert, recentTip);
            // A pending timeout is cancelled so a reused alert stays up a full second from the
            // latest Show: calls at 0s and 0.8s keep it visible until 1.8s.
            if (this.timerId > 0)
            {
                TimeUtil.CancelCall(this.timerId);
            }
            this.timerId = TimeUtil.DelayCall(1f, OnTimeOut);
        }

        private void OnTimeOut(object[] args)
        {
            Hide();
            ViewManager.GetInstance().Destroy<AlertBox>();
        }

        private void PlayAnimation()
        {
            // Starts m_alert at 30% scale and grows it back to mScale over 0.2 seconds.
            m_alert.transform.localScale = new Vector3(0.3f, 0.3f);
            TweenScale.Begin(m_alert, 0.2f, mScale);
        }

        public static void Show(string tip, byte baseColorR = 0X36, byte baseColorG = 0X36, byte baseColorB = 0X36, byte baseColorA = _mMostBaseColorA)
        {
            recentTip = tip;
            // The reuse branch calls onShow with no param, so the label goes back to
            // _mMostBaseColor whatever color was passed.
            if (ins == null || !ins.IsShow)
            {
                //创建
                if (baseColorR == 0X36 && baseColorG == 0X36 && baseColorB == 0X36)
                {
                    // Only R, G and B are compared, not alpha. When all three equal 0x36 the param
                    // is null, and onShow then uses _mMostBaseColor rather than 0x36 channels.
                    ViewManager.GetInstance().ShowView<AlertBox>(LAYER_ALERT, null, false);
                }
                else
                {
                    Color32 colorBaseColor = new Color32(baseColorR, baseColorG, baseColorB, baseColorA);
                    ViewManager.GetInstance().ShowView<AlertBox>(LAYER_ALERT, colorBaseColor, false);
                }
            }
            else
            {
                //复用    快速显示
                ins.onShow();
            }
        }

        /// <summary>
        /// 显示客户端配置的Tip消息，config.tips.xml文件管理
        /// </summary>
        /// <param name="strId"></param>
        /// <param name="args"></param>   需要映射文本格式的 数据  类似  “{0}  SSR级别武将抽取成功”

        public static void Show(int strId, params object[] args)
        {
            // Utils.GetString resolves and formats the configured text; a null result shows
            // nothing.
            string str = Utils.GetString(strId, args);
            if (str != null)
                Show(str, 0X36, 0X36, 0X36, _mMostBaseColorA);
        }

        /// <summary>
        /// 显示客户端代码中生成的消息，包括Log消息
        /// </summary>
        /// <param name="tip"></param>
        /// <param name="showDebugLog"></param>
        public static void Show(string tip, bool showDebugLog)
        {
            // Always takes the default color path; showDebugLog only adds a log line with the same
            // text.
            Show(tip, (byte)0X36, (byte)0X36, (byte)0X36);
            if (showDebugLog)
            {
                GameDebug.Log("<AlertBox> Show:" + tip);
            }


        }


    }
}
