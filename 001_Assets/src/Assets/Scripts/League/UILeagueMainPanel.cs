/*
 * Hosts the league tabs, a row of toggles under Obj/Taps that switches between the clan list,
 * create and find sub-views. onShow or a tab click sets currentTap. OpenTapCatalog then shows that
 * tab's view through ViewManager, records it in dicCatalogs and hides every other recorded view. A
 * tab's enum value is also the index of its toggle and is read from the digit in the toggle's
 * name, so enum values, child order and names must agree. Destroying the panel destroys every
 * sub-view recorded in dicCatalogs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Chat;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using UnityEngine;


namespace Assets.Scripts.League
{
    /// <summary>
    ///  联盟主界面UI
    /// </summary>
    public class UILeagueMainPanel : Assets.Scripts.UI.View
    {
        GameObject Root;
        UITitlePanel mTitlePanel;

        GameObject _tapsParent;
        EnLeagueMain currentTap;
        /// <summary>
        /// Sub-views opened so far, one per tab; only ShowPanelAndAddDic adds to it.
        /// </summary>
        Dictionary<EnLeagueMain, LeagueMainView> dicCatalogs = new Dictionary<EnLeagueMain, LeagueMainView>();


        /// <summary>
        /// Only the first sub-view this panel shows plays its slide-in tween.
        /// </summary>
        private bool _isFirstShow = true;

        UIToggle[] MarginButtons;


        public UILeagueMainPanel()
        {

        }

        protected override void onInit()
        {
        }

        protected override void onDestroy()
        {
            foreach (var catalog in dicCatalogs)
            {
                // Destroys each recorded sub-view by type through ViewManager before this panel's
                // events are removed.
                ViewManager.GetInstance().Destroy(catalog.Value.GetType());
            }
            EventRemove();
        }

        protected override void Awake()
        {
            base.Awake();

            Root = gameObject;
            ViewManager.GetInstance().addView(this);

            mTitlePanel = UITitlePanel.AttachTo(Root);
            mTitlePanel.EnableUpBackground(true);
            mTitlePanel.SetMenuVisible(true);


            _tapsParent = PublicFunExt.FindChildGameObject(Root, "Obj/Taps");
            // Toggle i is child i of the tab parent, so its index must match the enum value onShow
            // uses.
            MarginButtons = new UIToggle[_tapsParent.transform.childCount];
            for (int i = 0; i < _tapsParent.transform.childCount; ++i)
            {
                GameObject btn;
                btn = _tapsParent.transform.GetChild(i).gameObject;

                MarginButtons[i] = btn.GetComponent<UIToggle>();

                UIEventListener.Get(btn).onClick = OnTapsClick;
            }

            AddButtonEvent();
            EventRegister();

        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if (param == null)
            {
                // A null param opens the clan list tab.
                currentTap = EnLeagueMain.LeagueList;
            }
            else
            {
                // The param must box an int or an EnLeagueMain value for the unbox to int to
                // succeed.
                currentTap = (EnLeagueMain)(int)param;
            }
            // Marks that tab's toggle as initially on, indexed by the enum value.
            MarginButtons[(int)currentTap].startsActive = true;
            OpenTapCatalog();
        }


        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddButtonEvent()
        {
        }


        /// <summary>
        /// 事件注册与移除
        /// </summary>
        private void EventRemove()
        {
        }

        private void EventRegister()
        {
        }





        /// <summary>
        /// 打开指定页面
        /// </summary>
        void OpenTapCatalog()
        {
            switch (currentTap)
            {
                case EnLeagueMain.LeagueList:
                    ShowPanelAndAddDic<UILeagueListPanel>(EnLeagueMain.LeagueList);
                    HideOtherCatalog(EnLeagueMain.LeagueList);
                    break;
                case EnLeagueMain.LeagueCreate:
                    ShowPanelAndAddDic<UILeagueCreatePanel>(EnLeagueMain.LeagueCreate);
                    HideOtherCatalog(EnLeagueMain.LeagueCreate);
                    break;
                case EnLeagueMain.LeagueFind:
                    ShowPanelAndAddDic<UILeagueFindPanel>(EnLeagueMain.LeagueFind);
                    HideOtherCatalog(EnLeagueMain.LeagueFind);
                    break;
                // Any other value falls back to the find tab and runs once more, which ends
                // because LeagueFind is handled above.
                default:
                    currentTap = EnLeagueMain.LeagueFind;
                    OpenTapCatalog();
                    break;

            }
        }


        /// <summary>
        /// 打开界面二级界面公共函数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void ShowPanelAndAddDic<T>(EnLeagueMain enTap) where T : LeagueMainView
        {
            ViewManager.Ins.ShowView<T>();
            var showView = (LeagueMainView)ViewManager.Ins.GetView<T>();

            // The tween plays forward only on the first call for this panel instance.
            if (_isFirstShow)
            {
                showView.GetComponent<TweenPosition>().Play(true);
            }

            _isFirstShow = false;

            // A view already recorded for a tab is kept, so each tab maps to one view.
            if (!dicCatalogs.ContainsKey(enTap))
            {
                dicCatalogs.Add(enTap, showView);
            }

        }


        /// <summary>
        /// 关闭其他界面
        /// </summary>
        /// <param name="currentTap"></param>
        void HideOtherCatalog(EnLeagueMain currentTap)
        {
            foreach (var view in dicCatalogs)
            {
                if (view.Key != currentTap)
                {
                    view.Value.Hide();
                }
            }
        }

        /// <summary>
        /// 销毁其他目录，调用子界面Destroy
        /// </summary>
        /// <param name="currentTap"></param>
        void DestroyOtherCatalog(EnLeagueMain currentTap)
        {
            foreach (var view in dicCatalogs)
            {
                if (view.Key != currentTap)
                {
                    view.Value.Destroy();
                }
            }
        }

        /// <summary>
        /// 顶部页签切换事件
        /// </summary>
        /// <param name="go"></param>
        void OnTapsClick(UnityEngine.GameObject go)
        {

            Singleton<AudioMgr>.Instance.PlayClickButton();

            // The fifth character of the toggle's name is parsed as the tab number, so a name with
            // '2' at index 4 opens tab 2. A non-digit there makes int.Parse throw FormatException,
            // and a name shorter than five characters makes Substring throw.
            int gname = int.Parse(go.name.Substring(4, 1));
            currentTap = (EnLeagueMain)gname;
            OpenTapCatalog();
        }


    }
}
