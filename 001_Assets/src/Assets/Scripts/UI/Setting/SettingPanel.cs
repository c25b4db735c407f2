/*
 * Toggles for music, sound effects and hero voice that read their values from the Settings
 * singleton and write changes back to it. Awake looks up the child toggles and hides CameraRotate,
 * which onDestroy turns back on. Start runs Init, which loads the current values before attaching
 * change handlers. Each handler stores its new value and saves at once, and onDestroy clears and
 * nulls every toggle's onChange list.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = GameDebug;

namespace Assets.Scripts.Setting
{
    public class SettingPanel : View
    {
        /// <summary>
        /// Registers with ViewManager before the lookups. FindObjs must finish before Init runs
        /// from Start, because Init reads the toggle fields.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            CameraRotate.SetActive(false);
        }
        protected override void onShow(object param = null, Type childView = null)
        {
        }
        /// <summary>
        /// Every child is looked up by name directly under the root. A missing child makes Find
        /// return null, and the .gameObject access then throws. Each toggle sits on the object
        /// found just above it.
        /// </summary>
        public void FindObjs()
        {
            Root = gameObject;
            Close = Root.transform.Find("Close").gameObject;
            ShengYin = Root.transform.Find("ShengYin").gameObject;
            YinXiao = Root.transform.Find("YinXiao").gameObject;
            YuYin = Root.transform.Find("YuYin").gameObject;
            TelvarelJiChang = Root.transform.Find("TelvarelJiChang").gameObject;
            GuanQiaTuiTu = Root.transform.Find("GuanQiaTuiTu").gameObject;
            _mShengYinToggle = ShengYin.GetComponent<UIToggle>();
            _mYinXiaoToggle = YinXiao.GetComponent<UIToggle>();
            _mYuYinToggle = YuYin.GetComponent<UIToggle>();
            _mJinJiChangToggle = TelvarelJiChang.GetComponent<UIToggle>();
            _mTuiTuToggle = GuanQiaTuiTu.GetComponent<UIToggle>();
        }

        /// <summary>
        /// Called once, from Init. The close button gets its handler through AttachButtonAnimation
        /// with a one-item EventDelegate list. Each toggle gets one handler appended to its
        /// onChange list.
        /// </summary>
        void AddDelegate()
        {
            List<EventDelegate> closeBtnEvent = new List<EventDelegate>();
            closeBtnEvent.Add(new EventDelegate(OnClick_Close));
            Close.AttachButtonAnimation(closeBtnEvent);
            _mShengYinToggle.onChange.Add(new EventDelegate(ShengYinChange));
            _mYinXiaoToggle.onChange.Add(new EventDelegate(YinXiaoChange));
            _mYuYinToggle.onChange.Add(new EventDelegate(YuYinChange));
            _mJinJiChangToggle.onChange.Add(new EventDelegate(JinJiChangChange));
            _mTuiTuToggle.onChange.Add(new EventDelegate(TuiTuChange));
        }

        protected override void Start()
        {
            base.Start();
            Init();
        }
        protected override void onInit()
        {

        }

        /// <summary>
        /// Values are assigned before this panel adds any handlers, so loading them does not call
        /// SetMusicOn and SaveSettings back. The arena and stage toggles are not given a value
        /// here.
        /// </summary>
        void Init()
        {
            _mShengYinToggle.value = Singleton<Settings>.Instance.IsMusicOn();
            _mYinXiaoToggle.value = Singleton<Settings>.Instance.IsSoundOn();
            _mYuYinToggle.value = Singleton<Settings>.Instance.IsHeroSoundOn();
            // instantTween is turned off only after the initial values are set.
            _mShengYinToggle.instantTween = false;
            _mYinXiaoToggle.instantTween = false;
            _mYuYinToggle.instantTween = false;
            AddDelegate();
        }
        void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<SettingPanel>();
        }
        /// <summary>
        /// Each of these handlers writes one flag and saves the whole Settings object straight
        /// away, so every click is stored on its own.
        /// </summary>
        void ShengYinChange()
        {
            Singleton<Settings>.Instance.SetMusicOn(_mShengYinToggle.value);
            Singleton<Settings>.Instance.SaveSettings();
        }

        void YinXiaoChange()
        {
            Singleton<Settings>.Instance.SetSoundOn(_mYinXiaoToggle.value);
            Singleton<Settings>.Instance.SaveSettings();
        }

        void YuYinChange()
        {
            Singleton<Settings>.Instance.SetHeroSoundOn(_mYuYinToggle.value);
            Singleton<Settings>.Instance.SaveSettings();
        }

        void JinJiChangChange()
        {

        }
        void TuiTuChange()
        {

        }

        /// <summary>
        /// Undoes the CameraRotate.SetActive(false) from Awake and detaches the toggle handlers.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
            CameraRotate.SetActive(true);
        }

        void RemoveDelegate()
        {

            // Each list is cleared and then set to null. The null checks let the method run again
            // after a list has already been nulled.
            if (_mShengYinToggle.onChange != null)
            {
                _mShengYinToggle.onChange.Clear();
                _mShengYinToggle.onChange = null;
            }
            if (_mYinXiaoToggle.onChange != null)
            {
                _mYinXiaoToggle.onChange.Clear();
                _mYinXiaoToggle.onChange = null;
            }
            if (_mYuYinToggle.onChange != null)
            {
                _mYuYinToggle.onChange.Clear();
                _mYuYinToggle.onChange = null;
            }
            if (_mJinJiChangToggle.onChange != null)
            {
                _mJinJiChangToggle.onChange.Clear();
                _mJinJiChangToggle.onChange = null;
            }
            if (_mTuiTuToggle.onChange != null)
            {
                _mTuiTuToggle.onChange.Clear();
                _mTuiTuToggle.onChange = null;
            }
        }
        #region mono function
        /// <summary>
        /// 根节点
        /// </summary>
        private GameObject Root;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private GameObject Close;
        /// <summary>
        /// 声音
        /// </summary>
        private GameObject ShengYin;
        /// <summary>
        /// 音效
        /// </summary>
        private GameObject YinXiao;
        /// <summary>
        /// 语音
        /// </summary>
        private GameObject YuYin;
        /// <summary>
        /// 竞技场接受挑战
        /// </summary>
        private GameObject TelvarelJiChang;
        /// <summary>
        /// 关卡推图
        /// </summary>
        private GameObject GuanQiaTuiTu;
        /// <summary>
        /// 声音的Toggle
        /// </summary>
        private UIToggle _mShengYinToggle;
        /// <summary>
        /// 音效的Toggle
        /// </summary>
        private UIToggle _mYinXiaoToggle;
        /// <summary>
        /// 语音的Toggle
        /// </summary>
        private UIToggle _mYuYinToggle;
        /// <summary>
        /// 竞技场的Toggle
        /// </summary>
        private UIToggle _mJinJiChangToggle;
        /// <summary>
        /// 关卡推图的Toggle
        /// </summary>
        private UIToggle _mTuiTuToggle;
        #endregion
    }
}
