/*
 * Pages through a list of clans four at a time, with an optional filtered mode. Clan rows are
 * cached in ClanMgr.ItemsClanList, while the server reply's ClanCount sets the total number of
 * pages. Moving to a page inside the cached rows draws it locally; moving past them sends a new
 * list request for that page. Each request hides the grid and both filter buttons, and a
 * successful OnLeagueGetList reply shows them again and draws the current page. Opening the panel
 * or switching the filter clears the cache and starts over from page 1.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Public;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using UnityEngine;
namespace Assets.Scripts.League
{
    /// <summary>
    ///  联盟列表
    /// </summary>
    public class UILeagueListPanel : LeagueMainView
    {
        private GameObject Root;
        /// <summary>
        /// Rows per page, used both to turn the server's ClanCount into a page count and to slice
        /// the local cache.
        /// </summary>
        private const int _numPerPageConst = 4;
        private GameObject _btnCloseFilter;
        private GameObject _btnOpenFilter;
        private GameObject _btnPageUp;
        private GameObject _btnPageDown;
        private GameObject _txt_PageNum;
        private GameObject _scrollView;
        private GameObject _listGrid;

        int _totalPage;
        /// <summary>
        /// Setting this property also refreshes the page label; writing _totalPage directly, as
        /// Awake and ResetPage do, does not.
        /// </summary>
        int TotalPage
        {
            get
            {
                return _totalPage;
            }
            set
            {
                _totalPage = value;
                UpdatePageNumLabel();
            }
        }

        int _currentPage;  //当前页数
        /// <summary>
        /// Set false before a page request and true once a page has been drawn.
        /// </summary>
        bool _doneLoadCurPage = false;      //服务器是否已经返回
        /// <summary>
        /// Sent with each list request; switching it restarts from page 1 through ResetPage.
        /// </summary>
        bool _isFilte = false;  //是否请求过滤后的数据
        public UILeagueListPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = gameObject;
            _btnCloseFilter = PublicFunExt.FindChildGameObject(Root, "btn_CloseCheck");
            _btnOpenFilter = PublicFunExt.FindChildGameObject(Root, "btn_OpenCheck");
            _btnPageUp = PublicFunExt.FindChildGameObject(Root, "btn_PageUp");
            _btnPageDown = PublicFunExt.FindChildGameObject(Root, "btn_PageDown");
            _txt_PageNum = PublicFunExt.FindChildGameObject(Root, "txt_PageNum");
            _scrollView = PublicFunExt.FindChildGameObject(Root, "scrollGrid_LeagueList");
            _listGrid = PublicFunExt.FindChildGameObject(_scrollView, "Grid");
            _totalPage = 1;
            _currentPage = 1;

            AddButtonEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            ResetPage();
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
        /// 注册事件
        /// </summary>
        protected override void EventRegister()
        {
            base.EventRegister();

            Singleton<ClanMgr>.Instance.OnClanGetClanListEvent += this.OnLeagueGetList;
            Singleton<ClanMgr>.Instance.OnClanQuestJoinEvent += this.OnLeagueQuestJoin;
            Singleton<ClanMgr>.Instance.OnClanAgreedJoinInEvent += this.OnLeagueJoinEvent;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanGetClanListEvent -= this.OnLeagueGetList;
            Singleton<ClanMgr>.Instance.OnClanQuestJoinEvent -= this.OnLeagueQuestJoin;
            Singleton<ClanMgr>.Instance.OnClanAgreedJoinInEvent -= this.OnLeagueJoinEvent;
        }





        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddButtonEvent()
        {
            //上下翻页
            UIEventListener.Get(_btnPageUp).onClick = OnPageUpClick;
            UIEventListener.Get(_btnPageDown).onClick = OnPageDownClick;
            //过滤
            UIEventListener.Get(_btnCloseFilter).onClick = OnCloseFilterClick;
            UIEventListener.Get(_btnOpenFilter).onClick = OnOpenFilterClick;
        }



        #region 发送协议与网络前置

        /// <summary>
        /// 请求联盟列表
        /// </summary>
        void QuestLeagueList()
        {
            // The grid and filter buttons stay hidden until a successful OnLeagueGetList reply
            // shows them, and they stay hidden after a failed reply.
            _listGrid.SetActive(false);
            _btnCloseFilter.SetActive(false);
            _btnOpenFilter.SetActive(false);
            // The page index sent to the server is zero-based, so page 1 goes out as 0.
            Singleton<ClanMgr>.Instance.QuestCClanGetClanList(_currentPage - 1, _isFilte);
        }


        #endregion

        #region 功能代码
        /// <summary>
        /// 重置页数 （从新显示第一页
        /// </summary>
        void ResetPage()
        {
            // Writes the fields rather than TotalPage, so the page label is refreshed only when
            // the reply arrives.
            _totalPage = 1;
            _currentPage = 1;
            if (Singleton<ClanMgr>.Instance.ItemsClanList != null)
            {
                // Emptying the cache makes GetTotalPageNum 0, so no page is drawn from rows left
                // over from the other filter mode or an earlier opening.
                Singleton<ClanMgr>.Instance.ItemsClanList.Clear();
            }

            QuestLeagueList();
        }


        /// <summary>
        /// 判断是否需要向网络请求（本地只保存一次最多4*16个玩家
        /// </summary>
        /// <param name="pageNum"></param>
        void IsNeedQuestList(int pageNum)
        {
            // Pages covered by the cached rows are drawn at once. For example, 8 cached rows cover
            // pages 1 and 2, so moving to page 3 sends a request. LoadPage reads _currentPage,
            // which the click handlers have already set to pageNum.
            if (pageNum <= GetTotalPageNum())
            {
                LoadPage(_currentPage);

            }
            else
            {
                _doneLoadCurPage = false;
                QuestLeagueList();
            }
        }

        void LoadPage(int pageNum)
        {
            _listGrid.SetActive(true);
            UpdatePageNumLabel();
            // GetCurrentPageList returns null when the page lies beyond the cached rows.
            View.ShowListInGrid(_listGrid, GetCurrentPageList(_currentPage), LoadGridElement, OnClickElement);
            _doneLoadCurPage = true;
        }

        void OnClickElement(GameObject btn)
        {

        }

        #endregion
        #region 事件响应
        /// <summary>
        /// 接收联盟列表函数
        /// </summary>
        /// <param name="arg"></param>
        void OnLeagueGetList(object arg)
        {
            SClanGetClanList msg = (SClanGetClanList)arg;
            if (!msg.bSuccess)
            {
                UnityEngine.Debug.Log("UILeagueListPanel ---> [OnLeagueGetList]msg.bSuccess is False.");
                return;
            }

            // Float division, then ceiling: ClanCount 10 gives 2.5 and so 3 pages, while 0 gives 0
            // pages.
            float TotalPageFloat = msg.ClanCount / (float)_numPerPageConst;
            // Goes through the property, so the page label updates too.
            TotalPage = (int)Math.Ceiling(TotalPageFloat);
            // Draws from the cache, so the page shows rows only if ClanMgr has put this page's
            // clans into ItemsClanList.
            LoadPage(_currentPage);

            _btnCloseFilter.SetActive(true);
            _btnOpenFilter.SetActive(true);

        }
        /// <summary>
        /// 请求加入联盟
        /// </summary>
        /// <param name="arg"></param>
        void OnLeagueQuestJoin(object arg)
        {
            SClanQuestJoin msg = (SClanQuestJoin)arg;

        }

        /// <summary>
        /// 加入联盟
        /// </summary>
        /// <param name="arg"></param>
        void OnLeagueJoinEvent(object arg)
        {
            SClanAgreeJoin msg = (SClanAgreeJoin)arg;
            // On success the whole main panel is destroyed and the league main view is shown
            // again; a failed reply does nothing here.
            if (msg.bSuccess)
            {
                // 成功进入到公会
                AlertBox.Show("操作成功");
                ViewManager.Ins.Destroy<UILeagueMainPanel>();
                LeagueMainView.ShowView();
            }
        }
        #endregion

        #region 按钮点击事件
        /// <summary>
        /// 翻页点击事件
        /// </summary>
        /// <param name="go"></param>
        void OnPageUpClick(UnityEngine.GameObject go)
        {
            // Page 1 is the lower bound, so clicking up on page 1 does nothing.
            if (_currentPage - 1 < 1) return;
            _currentPage--;
            IsNeedQuestList(_currentPage);


        }

        /// <summary>
        /// 下一页的点击事件
        /// </summary>
        /// <param name="go"></param>
        void OnPageDownClick(UnityEngine.GameObject go)
        {
            // The upper bound is the server-derived total, which can be larger than the number of
            // pages cached locally.
            if (_currentPage + 1 > _totalPage)
            {
                return;
            }
            _currentPage++;
            IsNeedQuestList(_currentPage);
        }

        /// <summary>
        /// 关闭过滤提示
        /// </summary>
        /// <param name="go"></param>
        void OnCloseFilterClick(UnityEngine.GameObject go)
        {
            // Clicking the state that is already active does nothing, so no request is sent.
            if (_isFilte == false) return;
            _isFilte = false;
            ResetPage();
        }

        /// <summary>
        /// 开启过滤提示
        /// </summary>
        /// <param name="go"></param>
        void OnOpenFilterClick(UnityEngine.GameObject go)
        {
            if (_isFilte == true) return;
            _isFilte = true;
            ResetPage();
        }




        #endregion

        #region  功能函数
        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <returns></returns>
        int GetTotalPageNum()
        {
            // Counts only the pages covered by cached rows, rounded up: 9 rows give 3.
            float TotalPageFloat = Singleton<ClanMgr>.Instance.ItemsClanList.Count / (float)_numPerPageConst;
            return (int)Math.Ceiling(TotalPageFloat);
        }

        /// <summary>
        /// 刷新翻页数字
        /// </summary>
        void UpdatePageNumLabel()
        {
            // With a null or empty cache the label reads 0/0, whatever the page fields hold.
            if (Singleton<ClanMgr>.Instance.ItemsClanList == null || Singleton<ClanMgr>.Instance.ItemsClanList.Count == 0)
            {
                _txt_PageNum.GetComponent<UILabel>().text = 0 + "/" + 0;
                return;
            }
            // The char '/' joins the strings as text, giving for example 2/3.
            _txt_PageNum.GetComponent<UILabel>().text = _currentPage.ToString() + '/' + _totalPage.ToString();
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        List<MsgClanSnapshot> GetCurrentPageList(int pageNum)
        {
            // A page out of range logs an error and returns null rather than an empty list.
            if (pageNum > GetTotalPageNum())
            {
                UnityEngine.Debug.LogError("UILeagueListPanel ---> [GetCurrentPageList] pageNum is out range.");
                return null;
            }

            List<MsgClanSnapshot> retList = new List<MsgClanSnapshot>();
            // Page 3 starts at index 8 and reads up to index 11; with 10 cached rows the loop
            // stops at index 10 and returns two clans.
            int startIndex = (pageNum - 1) * _numPerPageConst;
            for (int i = startIndex; i < startIndex + _numPerPageConst; i++)
            {
                if (i >= Singleton<ClanMgr>.Instance.ItemsClanList.Count) { break; }
                retList.Add(Singleton<ClanMgr>.Instance.ItemsClanList[i]);
            }
            return retList;

        }

        #endregion
    }
}
