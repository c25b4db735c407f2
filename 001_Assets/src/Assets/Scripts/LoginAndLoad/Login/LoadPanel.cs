/*
 * Shows the loading screen while LoadMgr loads its resource group, turning the group's 0–1
 * progress into a percentage label and a progress bar drawn by moving a UIPanel's clip offset.
 * Awake registers the view with ViewManager and caches the child objects, and Start then records
 * the panel's starting clip offset; Unity runs both before the first Update, so the offset is
 * ready before any bar is drawn. Each frame Update polls the progress until it reaches 1, then
 * opens LoginPanel and destroys this panel.
 */
using UnityEngine;
using Assets.Scripts.Load;
using Assets.Scripts.UI;

namespace Assets.Scripts.Login
{
    public class LoadPanel : View
    {
        #region UI对象
        /// <summary>
        /// Load界面根节点
        /// </summary>
        private GameObject Root;
        /// <summary>
        /// 版本号
        /// </summary>
        private GameObject BanBenHao;
        /// <summary>
        /// 背景
        /// </summary>
        private GameObject BeiTelvarel;
        /// <summary>
        /// 更新文字
        /// </summary>
        private GameObject GengXinWenZi;
        /// <summary>
        /// 进度
        /// </summary>
        private GameObject Progress;
        /// <summary>
        /// 读条视图根节点
        /// </summary>
        private GameObject Loading;
        /// <summary>
        /// 读条游戏LOGO
        /// </summary>
        private GameObject LOGO;
        /// <summary>
        /// 遮挡板组件:上遮挡板和下遮挡板
        /// </summary>
        private GameObject ZheZhaoPanel;
        /// <summary>
        /// 遮挡面版
        /// </summary>
        private GameObject ZheZhao;
        /// <summary>
        /// 进度条面板
        /// </summary>
        private GameObject ProgressPanel;
        /// <summary>
        /// 加载界面底条
        /// </summary>
        private GameObject LoadingDi;
        /// <summary>
        /// 文字面板:显示进度、游戏提示
        /// </summary>
        private GameObject WenZiXinXi;
        #endregion

        /// <summary>
        /// Last progress read from LoadMgr, in the range 0 to 1; once it reaches 1, Update stops
        /// polling.
        /// </summary>
        private float _mCurProgress = 0;
        /// <summary>
        /// NGUI panel whose clip region is shifted to reveal the bar; taken from ProgressPanel in
        /// FindObjs.
        /// </summary>
        private UIPanel _mUIProgressPanel;
        private float _mProgPanelOffsetInitX;                 //进度条面板Clip偏移的初始值
        /// <summary>
        /// Clip offset distance added at full progress, so the bar is fully revealed when progress
        /// is 1.
        /// </summary>
        private float _mProgressLength                         = 591f;

        #region 内置接口
        /// <summary>
        /// FindObjs must run here, in Awake, because Start's Init reads _mUIProgressPanel.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }

        protected override void onShow(object param = null, System.Type childView = null) { }
        #endregion

        #region 成员函数
        /// <summary>
        /// 获取游戏对象
        /// </summary>
        public void FindObjs()
        {
            // Transform.Find returns null for a missing child, so a renamed or moved child makes
            // the .gameObject access below throw.
            Root = this.gameObject;
            BanBenHao                 = Root.transform.Find("BanBenHao").gameObject;
            BeiTelvarel                   = Root.transform.Find("BeiTelvarel").gameObject;
            GengXinWenZi              = Root.transform.Find("GengXinWenZi").gameObject;
            Progress                  = Root.transform.Find("Progress").gameObject;
            Loading                   = Root.transform.Find("Loading").gameObject;
            LOGO                      = Root.transform.Find("LOGO").gameObject;
            ZheZhaoPanel              = Root.transform.Find("ZheZhaoPanel").gameObject;
            ZheZhao                   = Root.transform.Find("ZheZhaoPanel/ZheZhao").gameObject;
            ProgressPanel             = Root.transform.Find("ProgressPanel").gameObject;
            LoadingDi                 = Root.transform.Find("ProgressPanel/LoadingDi").gameObject;
            WenZiXinXi                = Root.transform.Find("WenZiXinXi").gameObject;
            _mUIProgressPanel = ProgressPanel.GetComponent<UIPanel>();
        }

        /// <summary>
        /// 添加控件的回调代理
        /// </summary>
        private void AddDelegate()
        {
        }
        #endregion

        #region protected

        protected override void Start()
        {
            base.Start();
            Init();
        }

        protected override void onInit()
        {
        }
        #endregion       

        /// <summary>
        /// 记录进度条面板Clip偏移的初始值
        /// </summary>
        private void Init()
        {
            // Saved once so that ShowWuQi measures each offset from the starting position instead
            // of adding onto the last offset.
            _mProgPanelOffsetInitX = _mUIProgressPanel.clipOffset.x;
        }

        void Update()
        {//更新进度
            // After progress reaches 1 the panel is being destroyed, so no further loads or view
            // changes happen.
            if (_mCurProgress < 1f)
            {
                _mCurProgress = LoadMgr.Instance.GetGroupLoadProgress();
                if (_mCurProgress >= 1f)
                {
                    // Clamped so the label reads 100.00% and the bar stops exactly at full length.
                    _mCurProgress = 1f;
                    ShowProgressPercent();
                    ShowWuQi();
                    ViewManager.Ins.ShowView<LoginPanel>();
                    ViewManager.Ins.Destroy<LoadPanel>();
                }
                else
                {
                    ShowProgressPercent();
                    ShowWuQi();
                }
            }
        }

        /// <summary>
        /// 显示进度百分比
        /// </summary>
        private void ShowProgressPercent()
        {
            // For example, 0.4567 becomes 45.67 and the label reads "45.67%".
            string tmp = (_mCurProgress * 100f).ToString("0.00") + "%";
            Progress.GetComponent<UILabel>().text        = tmp;
        }

        /// <summary>
        /// 显示进度条，也就是UIPanel的遮挡
        /// </summary>
        private void ShowWuQi()
        {
            Vector2 offset = Vector2.zero;
            // With a starting x of 0 and progress 0.5, x = 0 + 591 × 0.5 = 295.5; y is kept so the
            // bar only slides sideways.
            offset.x = _mProgPanelOffsetInitX + _mProgressLength * _mCurProgress;
            offset.y = _mUIProgressPanel.clipOffset.y;
            _mUIProgressPanel.clipOffset = offset;
        }

        protected override void onDestroy() { }

        /// <summary>
        /// Unity message, separate from the view's onDestroy override.
        /// </summary>
        void OnDestroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// 移除控件的回调代理
        /// </summary>
        private void RemoveDelegate()
        {
        }
    }

}
