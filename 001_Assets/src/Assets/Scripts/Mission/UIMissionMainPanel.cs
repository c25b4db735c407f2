/*
 * Tabbed container for the day, week and achievement task panels. Awake collects the tab toggles
 * and red dots. onShow picks a tab from the optional InParam, and OpenTapCatalog shows that tab's
 * panel above this one while hiding any other tab panels already opened. Opened panels are kept in
 * dicCatalogs by tab, so later switches reuse them and onDestroy can destroy each one through
 * ViewManager. The red dots follow TaskMgr's tip flags and are refreshed on show and on reward
 * responses.
 */
using UnityEngine;
using GameServer.Proto.Public;
using Assets.Scripts.Dungeon;
using static Assets.Scripts.Public.Utils;
using rule;
using System.Collections.Generic;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;

namespace Assets.Scripts.Mission
{
    public class UIMissionMainPanel : MissionView
    {
        GameObject Root;
        GameObject _btnClose;
        GameObject _marginButtonParent;
        GameObject _redDotDay;
        GameObject _redDotWeek;
        GameObject _redDotAchi;
        EnMissionPanel currentMissionTap;
        UIToggle[] MarginButtons;
        // 用于显示各个页面的字典
        Dictionary<EnMissionPanel, MissionView> dicCatalogs = new Dictionary<EnMissionPanel, MissionView>();
        Assets.Scripts.UI.UITitlePanel mTitlePanel;
        UIMissionMainPanel.InParam mInParam;
        /// <summary>
        /// Set to false after the first tab is shown, so only that panel plays its slide-in tween.
        /// </summary>
        bool _isFirstShow = true;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            mTitlePanel = Assets.Scripts.UI.View.AddComponentIfNotExist<Assets.Scripts.UI.UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
            Root = gameObject;
            _btnClose = Root.FindChildGameObject("btn_Return");
            _marginButtonParent = Root.FindChildGameObject("Obj/Marginbutton");
            _redDotDay = Root.FindChildGameObject("1ckb_Day/redDot");
            _redDotWeek = Root.FindChildGameObject("2ckb_Week/redDot");
            _redDotAchi = Root.FindChildGameObject("3ckb_Achievement/redDot");

            // Toggle index follows child order under Marginbutton, and onShow indexes this array
            // by the tab enum, so the child order must match the enum values.
            MarginButtons = new UIToggle[_marginButtonParent.transform.childCount];
            for (int i = 0; i < _marginButtonParent.transform.childCount; i++)
            {
                GameObject BtnObj = _marginButtonParent.transform.GetChild(i).gameObject;
                MarginButtons[i] = BtnObj.GetComponent<UIToggle>();
                UIEventListener.Get(BtnObj).onClick = OnMarginButtonClick;   
            }
 
            AddButtonEvent();
            EventResgit();
        }

        protected override void onDestroy()
        {
            // 删除字典中所有的每个子页面（同时直接把已经加载好的预制体清除）
            foreach (KeyValuePair<EnMissionPanel, MissionView> kv in dicCatalogs)
            {
                ViewManager.GetInstance().Destroy(kv.Value.GetType());
            }
            // 隐藏全局背景图，加载后赋值为透明
            // 因为背景图加载后没有被销毁，所以在此处进行处理
            // 销毁了父级的UI，背景图会直接被destroy,所以对背景图进行隐藏处理
            ViewManager.Ins.SetBeiTelvarelVisible(false);
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            // A parameter of another type makes this cast throw; a null parameter opens the day
            // tab.
            mInParam = (InParam)param;
            if (mInParam == null)
            {
                currentMissionTap = EnMissionPanel.MissionDay;
            }
            else
            {
                currentMissionTap = mInParam.currentMissionTap;
            }
            // The menu is shown when the panel is opened with no parameter or from MainUIPanel.
            mTitlePanel.SetMenuVisible(mInParam == null || mInParam.fromWhich == FromWhichPanel.MainUIPanel);
            ShowTips();
            // Marks the chosen toggle as initially on before the tab panel opens.
            MarginButtons[(int)currentMissionTap].startsActive = true;
            // 根据当前点击按钮选择显示的页面
            OpenTapCatalog();
        }
        protected override void onHide(System.Type childView = null)
        {
            base.onHide(childView);
        }

        protected override void EventResgit()
        {
            base.EventResgit();
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent += OnGetRewardRespond;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<TaskMgr>.Instance.OnSTaskGetRewardEvent -= OnGetRewardRespond;
        }
        void AddButtonEvent()
        {
            
        }
        // 利用ViewManager的GetView<T>将泛型类型的面板取出来，添加到MissionView里，可以再对具体面板进行操作控制
        void OpenTapCatalog()
        {
            switch (currentMissionTap)
            {
                case EnMissionPanel.MissionDay:
                    ShowPanelAndAddDic<UIMissionDayPanel>(EnMissionPanel.MissionDay);
                    HideOtherCatalog(EnMissionPanel.MissionDay);
                    break;

                case EnMissionPanel.MissionWeek:
                    ShowPanelAndAddDic<UIMissionWeekPanel>(EnMissionPanel.MissionWeek);
                    HideOtherCatalog(EnMissionPanel.MissionWeek);
                    break;

                case EnMissionPanel.MissionAchieve:
                    ShowPanelAndAddDic<UIMissionAchievePanel>(EnMissionPanel.MissionAchieve);
                    HideOtherCatalog(EnMissionPanel.MissionAchieve);
                    break;

                default:
                    // Any unknown tab value falls back to the day tab; the recursive call then
                    // matches its case, so it recurses only once.
                    currentMissionTap = EnMissionPanel.MissionDay;
                    OpenTapCatalog();
                    break;
            }
        }
        void ShowPanelAndAddDic<T>(EnMissionPanel enMission) where T : MissionView
        {
            // Child panels sit 15 above this panel's depth so they draw over it.
            int depth = transform.GetComponent<UIPanel>().depth;
            ViewManager.Ins.ShowView<T>(depth + 15);
            // The first tab shown must have a TweenPosition component, because its tween is played
            // here.
            MissionView Catalog = (MissionView)ViewManager.Ins.GetView<T>();
            if (_isFirstShow)
            {
                Catalog.GetComponent<TweenPosition>().Play(true);
            }
            _isFirstShow = false;
            // Keeps the first instance for each tab; showing the same tab again does not replace
            // it.
            if (!dicCatalogs.ContainsKey(enMission))
            {
                dicCatalogs.Add(enMission, Catalog);
            }

        }
        void HideOtherCatalog(EnMissionPanel currentCatalog)
        {
            foreach (KeyValuePair<EnMissionPanel, MissionView> kv in dicCatalogs)
            {
                if (kv.Key != currentCatalog)
                {
                    // Tabs that were never opened have no entry, so nothing needs hiding for them.
                    kv.Value.Hide();
                }
            }
        }
        /// <summary>
        /// Destroys every stored tab panel except the given one, but leaves their entries in
        /// dicCatalogs.
        /// </summary>
        void DestroyOtherCatalog(EnMissionPanel currentCatalog)
        {
            foreach (KeyValuePair<EnMissionPanel, MissionView>kv in dicCatalogs)
            {
                if (kv.Key != currentCatalog)
                {
                    kv.Value.Destroy();
                }
            }
        }
        void ShowTips()
        {
            _redDotDay.SetActive(Singleton<TaskMgr>.Instance.IsTipOn_Day);          
            _redDotWeek.SetActive(Singleton<TaskMgr>.Instance.IsTipOn_Week);
            _redDotAchi.SetActive(Singleton<TaskMgr>.Instance.IsTipOn_Achi);

        }
        #region Button click event
        void OnMarginButtonClick(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            // The tab index comes from the first character of the toggle's name, which must be a
            // digit, or int.Parse throws FormatException.
            int i = int.Parse((go.name).Substring(0, 1));
            currentMissionTap = (EnMissionPanel)i;
            OpenTapCatalog();
        }

        #endregion

        /// <summary>
        /// Only the red dots change here; rebuilding the list is left to the tab panels' own
        /// handlers.
        /// </summary>
        void OnGetRewardRespond(object arg)
        {
            ShowTips();
        }

        /// <summary>
        /// Optional parameter for onShow: which panel opened this one, which decides menu
        /// visibility, and which tab to open.
        /// </summary>
        public class InParam
        {
            public FromWhichPanel fromWhich;
            public EnMissionPanel currentMissionTap;
        }
    }

   
}
