/*
 * Shows the clan's pending join requests as a grid of rows and lets the player accept or reject
 * each one. Opening the panel reads ClanMgr's ClanData.QuestList and fills the grid through a
 * coroutine, with LoadElement binding each row to one request snapshot. The row buttons only send
 * the agree or reject request to ClanMgr. The panel changes only when ClanMgr raises its agree,
 * reject or list-update event, and each of those handlers rebuilds the whole list from QuestList.
 * EventResgit and EventRemove add and remove the same three handlers, so they must stay in step.
 */
using System;
using System.Linq;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.League
{
    /// <summary>
    ///  玩家申请界面
    /// </summary>
    public class UILeagueInRequestPanel : LeagueManageView
    {
        private GameObject Root;
        private GameObject _scrollView;
        private GameObject _listGrid;
        public UILeagueInRequestPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = gameObject;
           // The grid sits under the scroll view node, so the scroll view is found first and the
           // search for "Grid" is limited to it.
           _scrollView = PublicFunExt.FindChildGameObject(Root,"scrollGrid_RequestList");
            _listGrid = PublicFunExt.FindChildGameObject(_scrollView,"Grid");
            AddButtonEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            // Each show rebuilds the grid, so the list matches QuestList as it is when the panel
            // opens.
            UpdatePanel();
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
        /// 事件注册与移除
        /// </summary>
        protected override void EventResgit()
        {
            base.EventResgit();
            // A handler left out of EventRemove would keep the ClanMgr singleton holding a
            // delegate to this panel and calling it after the panel goes away.
            Singleton<ClanMgr>.Instance.OnClanAgreeJoinEvent += this.OnLeagueAgreeJoinEvent;
            Singleton<ClanMgr>.Instance.OnClanRejectJoinEvent += this.OnLeagueRejectJionEvent;
            Singleton<ClanMgr>.Instance.OnClanUpdateQuestListEven +=this.OnLeagueUpdateQuestListEven;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanAgreeJoinEvent -= this.OnLeagueAgreeJoinEvent;
            Singleton<ClanMgr>.Instance.OnClanRejectJoinEvent -= this.OnLeagueRejectJionEvent;
            Singleton<ClanMgr>.Instance.OnClanUpdateQuestListEven -=this.OnLeagueUpdateQuestListEven;
        }

        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddButtonEvent()
        {
        }

        /// <summary>
        /// 打开界面刷新面板
        /// </summary>
        void UpdatePanel()
        {
            LoadList();
        }


        #region 发送协议与网络前置
        /// <summary>
        /// 列表生成
        /// </summary>
        void LoadList()
        {
            // Copies the dictionary's values into a list, so row order follows the dictionary's
            // enumeration order rather than any sort.
            var itemPlayerList = Singleton<ClanMgr>.Instance.ClanData.QuestList.Values.ToList();
            // The coroutine gets LoadElement to fill each row and OnClickElement for row clicks,
            // which has an empty body; the last argument is passed as null.
            base.StartCoroutine(View.IEShowListInGrid(_listGrid, itemPlayerList, LoadElement, OnClickElement, null));
        }
        #endregion

        #region 功能代码

        void LoadElement(GameObject mItem, MsgItemUserSnapshot info)
        {
            //获取节点引用
            UILabel txt_PlayerName = PublicFunExt.FindChildGameObject(mItem, "txt_PlayerName").GetComponent<UILabel>();
            UILabel txt_PowerValue = PublicFunExt.FindChildGameObject(mItem, "txt_PowerValue").GetComponent<UILabel>();
            UILabel txt_Level = PublicFunExt.FindChildGameObject(mItem, "txt_Level").GetComponent<UILabel>();
            UILabel txt_VIP = PublicFunExt.FindChildGameObject(mItem, "txt_VIP").GetComponent<UILabel>();
            UISprite playerIcon = PublicFunExt.FindChildGameObject(mItem, "PlayerIcon/Icon").GetComponent<UISprite>();
            var btn_Agree = PublicFunExt.FindChildGameObject(mItem, "btn_Agree");
            var btn_Refuse = PublicFunExt.FindChildGameObject(mItem, "btn_Refuse");

            GameObject man = PublicFunExt.FindChildGameObject(mItem, "Man");
            GameObject woman = PublicFunExt.FindChildGameObject(mItem, "Woman");

            //赋值
            mItem.name = info.UserID.ToString();
            txt_PlayerName.text = info.NickName;
            txt_PowerValue.text = info.Power.ToString();
            txt_Level.text = info.Level.ToString();

            // Sex true shows the Man marker and false shows the Woman marker, so exactly one of
            // the two is active.
            man.SetActive(info.Sex); //是否是男性
            woman.SetActive(!info.Sex);

            //VIP 等级赋值
            txt_VIP.text = info.VipLv.ToString();

            // Looks up the avatar config by the snapshot's ImageHeadID, then sets the sprite from
            // that entry's atlas and icon names.
            var roleIcon = cfg.CfgGenericity<cfg.AvatarCfg>.Get(info.ImageHeadID);
            View.SetUiSpriteName(playerIcon, roleIcon.AtlasUrl, roleIcon.IconUrl);

            //添加按钮时间
            UIEventListener.Get(btn_Agree).onClick = (obj) =>
                       {
                           // Each lambda captures this row's info, so a button always sends the
                           // user id of the row it belongs to, even after later rows are built.
                           var userId = info.UserID;
                           // This only sends the request; the row stays until ClanMgr raises
                           // OnClanAgreeJoinEvent and the list is rebuilt.
                           Singleton<ClanMgr>.Instance.QuestCClanAgreeJoin(userId);

                       };
            UIEventListener.Get(btn_Refuse).onClick = (obj) =>
                      {
                          var userId = info.UserID;
                          Singleton<ClanMgr>.Instance.QuestCClanRejectJion(userId);
                      };


        }

        void OnClickElement(GameObject btn)
        {

        }

        #endregion



        #region 事件响应



        void OnLeagueUpdateQuestListEven(object arg)
        {

            // Rebuilds the grid from ClanMgr's current QuestList.
            UpdatePanel();
        }

        // 同意了玩家的申请
        void OnLeagueAgreeJoinEvent(object arg)
        {
            // The event argument must be an SClanAgreeJoin; any other type makes this cast throw
            // InvalidCastException.
            SClanAgreeJoin msg = (SClanAgreeJoin)arg;
     
            AlertBox.Show("同意成功");
            // The grid shows whatever QuestList now holds, so a handled request disappears only if
            // ClanMgr has removed it from that dictionary.
            UpdatePanel();
        }

        //拒绝了玩家的申请
        void OnLeagueRejectJionEvent(object arg)
        {

            // Follows the same steps as the agree handler: cast the reply, confirm to the player,
            // then rebuild from QuestList.
            var msg = (SClanRejectJion)arg;

            AlertBox.Show("拒绝成功");
            UpdatePanel();
        }


        #endregion



    }
}
