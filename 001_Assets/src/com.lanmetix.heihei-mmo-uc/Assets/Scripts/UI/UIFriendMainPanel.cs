/*
 * Runs a friends screen with two sub-windows under one root. The main window lists current
 * friends, with per-row JunLing send and receive buttons and bottom actions for remove, chat,
 * detail, fight and bulk gift; the add window lists pending requests, with ID search and bulk
 * accept or refuse. Awake looks up child objects by path and subscribes handlers to FriendMgr and
 * ChatMgr events, and onShow opens the main window. Both lists are filled by the UpdateFriendList
 * coroutine, which builds rows through LoadFriendElement, and most server replies rebuild the main
 * window through ShowMainWin. The selected friend is read back from the active toggle in group 10,
 * whose object name LoadFriendElement sets to the friend ID.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Chat;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using GameServer.Proto.Protocol.Rank;
using System.Linq;
using System.Collections;
using Assets.Scripts.BuZhen;
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;

namespace Assets.Scripts.Friend
{
    public class UIFriendMainPanel : View
    {
        /// <summary>
        /// Reference taken when the panel is constructed; ShowMainWin, OnDelFriend,
        /// OnRemoveFriendsChange and UpdateFriendList re-read it from FriendMgr before use.
        /// </summary>
        private List<SFriend> _friendList = Singleton<FriendMgr>.Instance.FriendSort;
        /// <summary>
        /// Pending requests; ShowAddWin re-reads this from FriendMgr before drawing the add window.
        /// </summary>
        private List<SFriend> _friendRequseList = Singleton<FriendMgr>.Instance.AllFriendsAskSort;

        /// <summary>
        /// This panel's own object; every child lookup in Awake starts from it or from one of the
        /// two window containers.
        /// </summary>
        private GameObject Root;
        /// <summary>
        /// Shared by both windows, with its click handler swapped: ButtonEventAtMain makes it close
        /// the whole panel, and ButtonEventAtAddWin makes it return to the main window.
        /// </summary>
        private GameObject _btnClose;

        /// <summary>
        /// Its activeSelf and activeInHierarchy state gates status-change refreshes and row-click
        /// selection, so it must be hidden whenever the add window is shown.
        /// </summary>
        private GameObject _MainWin;                        //Root/subd_MainWin
        /// <summary>
        /// Its first child is the template cloned for extra rows, and LoadFriendElement compares a
        /// row's parent with this grid to decide which row buttons to wire.
        /// </summary>
        private GameObject _friendGrid_main;                //Root/subd_MainWin/FriendListGrid
        private GameObject _txtFriendNums_main;             //Root/subd_MainWin/subd_FriendAdd/subd_FriendNum/txt_FriendNums
        //---------------UpButton-------------
        private GameObject _btnAddfriend_main;              //Root/subd_MainWin/subd_FriendAdd/subd_button_btnAddfriend/buttonBkLD
        //---------------LowButton------------
        private GameObject _btnRemoveFriend_main;           //Root/subd_MainWin/subd_LowButtons/subd_button_btnRemove/buttonBkLD
        /// <summary>
        /// Together with the remove, detail and fight buttons, this is disabled by
        /// OnEnableLowButton(false) until a row in the main grid is clicked.
        /// </summary>
        private GameObject _btnChat_main;                   //Root/subd_MainWin/subd_LowButtons/subd_button_btnPrivateChat/buttonBkQD


        private GameObject _btnDetial_main;                 //Root/subd_MainWin/subd_LowButtons/subd_button_btnDetail/buttonBkQD
        private GameObject _btnFight_main;                  //Root/subd_MainWin/subd_LowButtons/subd_button_btnFight/buttonBkQieChuo
        private GameObject _btnAutoGift_main;               //Root/subd_MainWin/subd_LowButtons/subd_button_btnAutoGift/buttonBkVD
        /// <summary>
        /// Shown only while FriendMgr reports at least one pending request.
        /// </summary>
        private GameObject _friendAddRedDot;                //Root/subd_MainWin/subd_FriendAdd/subd_button_btnAddfriend/NewImage/RedDot


        private GameObject _AddWin;                         //Root/subd_AddWin
        /// <summary>
        /// Also cloned from its first child, so the grid needs at least one child whenever there
        /// are more requests than children.
        /// </summary>
        private GameObject _friendGrid_Add;                 //Root/subd_AddWin/FriendGrid
        private GameObject _txtFriendNums_Add;              //Root/subd_AddWin/subd_FriendNum/txt_Num
        /// <summary>
        /// Holds a UIInput; both its submit and the find button lead to OnSubmitFriendID.
        /// </summary>
        private GameObject _txtInFriendID_Add;              //Root/subd_AddWin/subd_AccountID/txt_ID
        private GameObject _btnFind_Add;                    //Root/subd_AddWin/subd_button_Find/buttonBkQD

        private GameObject _btnAutoAdd_Add;                  //Root/subd_AddWin/subd_button_AutoAdd/buttonBkLD
        private GameObject _btnAutoRefuse_Add;               //Root/subd_AddWin/subd_button_AutoRefuse/buttonBkVD

        public UIFriendMainPanel()
        {
        }

        /// <summary>
        /// Runs once per panel instance: registers with ViewManager, caches every child object and
        /// subscribes events before the first onShow draws anything.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            //将此界面加入界面列表
            ViewManager.Ins.addView(this);

            // Only added when missing, so a title panel already on the prefab is kept.
            AddComponentIfNotExist<UITitlePanel>(transform.gameObject);
            Root = this.gameObject;
            _btnClose = Root.gameObject.FindChildGameObject("btn_Return");

            _MainWin = Root.gameObject.FindChildGameObject("subd_MainWin");
            _friendGrid_main = _MainWin.gameObject.FindChildGameObject("FriendListGrid");
            _btnAddfriend_main = _MainWin.FindChildGameObject("subd_FriendAdd/subd_button_btnAddFriend/buttonBkLD");
            _txtFriendNums_main = _MainWin.FindChildGameObject("subd_FriendAdd/subd_FriendNum/txt_FriendNums");

            _btnRemoveFriend_main = _MainWin.FindChildGameObject("subd_LowButtons/subd_button_btnRemove/buttonBkLD");
            _btnChat_main = _MainWin.FindChildGameObject("subd_LowButtons/subd_button_btnPrivateChat/buttonBkQD");
            _btnDetial_main = _MainWin.FindChildGameObject("subd_LowButtons/subd_button_btnDetail/buttonBkQD");
            _btnFight_main = _MainWin.FindChildGameObject("subd_LowButtons/subd_button_btnFight/buttonBkQieChuo");
            _btnAutoGift_main = _MainWin.FindChildGameObject("subd_LowButtons/subd_button_btnAutoGift/buttonBkVD");
            // Looked up under the add-friend button, so that button must carry a child named
            // RedDot.
            _friendAddRedDot = _btnAddfriend_main.gameObject.FindChildGameObject("RedDot");

            _AddWin = Root.gameObject.FindChildGameObject("subd_AddWin");
            _friendGrid_Add = _AddWin.gameObject.FindChildGameObject("FriendGrid");
            _txtFriendNums_Add = _AddWin.FindChildGameObject("subd_FriendNum/txt_Num");

            _txtInFriendID_Add = _AddWin.FindChildGameObject("subd_AccountID/txt_ID");
            _btnFind_Add = _AddWin.FindChildGameObject("subd_button_Find/buttonBkQD");
            _btnAutoAdd_Add = _AddWin.FindChildGameObject("subd_button_AutoAdd/buttonBkLD");
            _btnAutoRefuse_Add = _AddWin.FindChildGameObject("subd_button_AutoRefuse/buttonBkVD");

            // Subscriptions are made only here; they are undone in onDestroy and again in
            // OnClickClose.
            EventResgit();
            gameObject.AddComponent<UIMask>();
        }

        /// <summary>
        /// Reply to ChatMgr.GetUserInfo, called by the detail button; it opens UICheckFriendInfo at
        /// the alert layer with the reply as its parameter, and a null reply is ignored.
        /// </summary>
        private void OnGetInfo(SGetInfo msg)
        {
            if (null != msg)
            {
                ViewManager.Ins.ShowView<UICheckFriendInfo>(LAYER_ALERT, msg);
            }
        }

        /// <summary>
        /// Unsubscribes so the FriendMgr and ChatMgr singletons, which outlive the panel, stop
        /// calling handlers on this destroyed view.
        /// </summary>
        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// Each show resets the panel to the main window, with the bottom buttons disabled and the
        /// list rebuilt.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ShowMainWin();
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide(childView);
        }


        //------------------------
        //      Events
        //------------------------

        protected void EventResgit()
        {
            // Each handler added here is removed in EventRemove; a handler missing from that list
            // would keep the singletons calling into this panel after it is gone.
            Singleton<FriendMgr>.Instance.OnSSendJunLing += OnSSendEnergy;
            Singleton<FriendMgr>.Instance.OnSFriendGetJunLingEven += OnSFriendGetGiftEven;
            Singleton<FriendMgr>.Instance.OnSAsyncRecvJunLing += OnAsyncRecvJunLing;
            Singleton<FriendMgr>.Instance.SSearchFriendEvent += OnSSearchFriend;
            Singleton<FriendMgr>.Instance.SAgreeFriendEvent += OnSAgreeFriend;
            Singleton<FriendMgr>.Instance.SDelFriendEvent += OnDelFriend;
            Singleton<FriendMgr>.Instance.SRemoveFriendsEvent += OnRemoveFriendsChange;
            Singleton<FriendMgr>.Instance.SFriendStatusChangeEvent += OnFriendStatusChange;
            Singleton<FriendMgr>.Instance.OnSCanChallenge += OnCanChallengeEvent;
            // Delivers the result of the detail button's GetUserInfo request.
            Singleton<ChatMgr>.Instance.OnSGetInfo += OnGetInfo;

            Singleton<FriendMgr>.Instance.SFriendAskEvent += FriendAskChange;
        }

        protected void EventRemove()
        {
            // Mirrors EventResgit one for one.
            Singleton<FriendMgr>.Instance.OnSSendJunLing -= OnSSendEnergy;
            Singleton<FriendMgr>.Instance.OnSFriendGetJunLingEven -= OnSFriendGetGiftEven;
            Singleton<FriendMgr>.Instance.OnSAsyncRecvJunLing -= OnAsyncRecvJunLing;
            Singleton<FriendMgr>.Instance.SSearchFriendEvent -= OnSSearchFriend;
            Singleton<FriendMgr>.Instance.SAgreeFriendEvent -= OnSAgreeFriend;
            Singleton<FriendMgr>.Instance.SDelFriendEvent -= OnDelFriend;
            Singleton<FriendMgr>.Instance.SRemoveFriendsEvent -= OnRemoveFriendsChange;
            Singleton<FriendMgr>.Instance.SFriendStatusChangeEvent -= OnFriendStatusChange;
            Singleton<FriendMgr>.Instance.OnSCanChallenge -= OnCanChallengeEvent;
            Singleton<ChatMgr>.Instance.OnSGetInfo -= OnGetInfo;

            Singleton<FriendMgr>.Instance.SFriendAskEvent -= FriendAskChange;
        }

        //------------------------
        //   Main Mirror Function
        //------------------------

        private void ShowMainWin()
        {
            // Re-read before drawing so the grid and counter use FriendMgr's current sorted list.
            _friendList = Singleton<FriendMgr>.Instance.FriendSort;
            _MainWin.SetActive(true);
            _AddWin.SetActive(false);
            // The bottom buttons are disabled on every rebuild; the user must click a row again to
            // enable them.
            OnEnableLowButton(false);
            // Rows are filled over several frames, so the grid is still incomplete when the lines
            // below run.
            StartCoroutine(UpdateFriendList(_friendGrid_main, _friendList));
            // Rebinds the shared close button to close the panel, undoing the back action set by
            // ButtonEventAtAddWin.
            ButtonEventAtMain();
            // Shows the friend count over FriendsMax, with the count wrapped in NGUI colour
            // markup; for example, 12 friends against a maximum of 50 reads 12/50.
            _txtFriendNums_main.GetComponent<UILabel>().text = string.Format("[fff600]{0}[-]/{1}", _friendList.Count, Singleton<FriendMgr>.Instance.FriendsMax);
            _friendAddRedDot.SetActive(Singleton<FriendMgr>.Instance.AllFriendsAskSort.Count > 0);
        }

        /// <summary>
        /// Handlers are assigned with = rather than +=, so the repeated calls from every
        /// ShowMainWin replace the earlier handlers instead of stacking them.
        /// </summary>
        private void ButtonEventAtMain()
        {
            UIEventListener.Get(_btnClose).onClick = btn => OnClickClose();
            UIEventListener.Get(_btnAddfriend_main).onClick = btn => ShowAddWin();
            //remove
            UIEventListener.Get(_btnRemoveFriend_main).onClick = btn =>
                                                               MessageBoxShort.Show("确定把此好友删除?", OnConfirmDelFri, true);
            //chat
            UIEventListener.Get(_btnChat_main).onClick = btn =>
                                                         {
                                                             Singleton<AudioMgr>.Instance.PlayClickButton();
                                                             // Zero means no toggle in group 10 is active or its
                                                             // object name is not a number.
                                                             var friendId = GetActivedFriendID();
                                                             if (friendId == 0)
                                                             {
                                                                 Debug.LogError("好友ID为0");
                                                             }
                                                             else
                                                             {
                                                                 // Opens private chat with the selected friend as a
                                                                 // modal view at depth 30.
                                                                 var mChatContext = new ChatContext();
                                                                 mChatContext.IsFromFriend = true;
                                                                 mChatContext.FriendId = friendId;
                                                                 mChatContext.Chat = EnumChat.SiLiao;
                                                                 ViewManager.Ins.ShowModalView<UIChatPanel>(30, mChatContext);
                                                             }
                                                         };
            //fight
            UIEventListener.Get(_btnFight_main).onClick = btn =>
                                                          {
                                                              Singleton<AudioMgr>.Instance.PlayClickButton();
                                                              var friendId = GetActivedFriendID();
                                                              if (friendId == 0)
                                                              {
                                                                  Debug.LogError("好友ID为0");
                                                              }
                                                              else
                                                              {
                                                                  // Only asks FriendMgr whether a challenge is
                                                                  // allowed; the reply arrives through OnSCanChallenge
                                                                  // and is handled in OnCanChallengeEvent.
                                                                  Singleton<FriendMgr>.Instance.CanChallenge(friendId);
                                                              }
                                                          };

            UIEventListener.Get(_btnDetial_main).onClick = btn =>
                                                           {
                                                               // No selection returns silently, with no log, unlike
                                                               // chat and fight.
                                                               var friendId = GetActivedFriendID();
                                                               if (friendId == 0)
                                                               {
                                                                   return;
                                                               }
                                                               Singleton<ChatMgr>.Instance.GetUserInfo(friendId);
                                                           };

            //Gift
            UIEventListener.Get(_btnAutoGift_main).onClick = btn =>
                                                           {
                                                               // Bulk gift builds two ID lists and sends each only
                                                               // when it is non-empty. For example, if SendList
                                                               // holds friends 5 and 7 and only friend 9 is CanGet,
                                                               // the result is one FriendJunLing call with [5, 7]
                                                               // and one FriendGetJunLing call with [9].
                                                               var sendIds = new List<long>();
                                                               var getIds = new List<long>();
                                                               foreach (var fri in Singleton<FriendMgr>.Instance.SendList())
                                                               {
                                                                   sendIds.Add(fri.Id);
                                                               }
                                                               foreach (var fri in Singleton<FriendMgr>.Instance.AllFriends)
                                                               {
                                                                   if (fri.IsGet == EnumFriendGetState.CanGet)
                                                                   {
                                                                       getIds.Add(fri.Id);
                                                                   }
                                                               }
                                                               if (sendIds.Count != 0)
                                                               {
                                                                   Singleton<FriendMgr>.Instance.FriendJunLing(sendIds);
                                                               }
                                                               if (getIds.Count != 0)
                                                               {
                                                                   Singleton<FriendMgr>.Instance.FriendGetJunLing(getIds);
                                                               }
                                                           };
        }

        /// <summary>
        /// Runs from the confirmation box, so the selection is read when the user confirms, not
        /// when remove was clicked; the result comes back through OnDelFriend.
        /// </summary>
        private void OnConfirmDelFri()
        {
            var friendId = GetActivedFriendID();
            if (friendId != 0)
            {
                Singleton<FriendMgr>.Instance.DelFriend(friendId);
            }
        }

        private void ShowAddWin()
        {
            // Re-read so the add grid shows FriendMgr's current sorted requests.
            _friendRequseList = Singleton<FriendMgr>.Instance.AllFriendsAskSort;
            _MainWin.SetActive(false);
            _AddWin.SetActive(true);
            // Deactivating the main window first makes the row-click handler in UpdateFriendList
            // ignore clicks on request rows.
            StartCoroutine(UpdateFriendList(_friendGrid_Add, _friendRequseList));
            ButtonEventAtAddWin();
            // Counts _friendList, which holds current friends rather than requests, against
            // FriendsMax.
            _txtFriendNums_Add.GetComponent<UILabel>().text = string.Format("[fff600]{0}[-]/{1}", _friendList.Count, Singleton<FriendMgr>.Instance.FriendsMax);
        }

        /// <summary>
        /// Every handler here is assigned rather than added, and onSubmit gets a fresh single-entry
        /// list, so reopening the add window does not stack handlers.
        /// </summary>
        private void ButtonEventAtAddWin()
        {
            UIEventListener.Get(_btnClose).onClick = OnClickBackToMain;
            _txtInFriendID_Add.GetComponent<UIInput>().onSubmit = new List<EventDelegate> { new EventDelegate(OnSubmitFriendID) };
            UIEventListener.Get(_btnFind_Add).onClick = OnClickFindFriend;
            UIEventListener.Get(_btnAutoAdd_Add).onClick = OnClickAutoAgree;
            UIEventListener.Get(_btnAutoRefuse_Add).onClick = OnClickAutoRefuse;
        }

        /// <summary>
        /// Unsubscribes before destroying, then shows MainUIPanel and UIFriendBuilding in place of
        /// this panel.
        /// </summary>
        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            EventRemove();
            ViewManager.GetInstance().Destroy<UIFriendMainPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>(-1);
            ViewManager.Ins.ShowView<UIFriendBuilding>(100);
        }

        private void OnClickBackToMain(GameObject btn)
        {
            ShowMainWin();
        }

        private void OnClickFindFriend(GameObject btn)
        {
            // Triggers the input's submit, so the find button and pressing enter both run
            // OnSubmitFriendID.
            _txtInFriendID_Add.GetComponent<UIInput>().Submit();
        }

        /// <summary>
        /// TryParse leaves zero on failure, so empty, non-numeric or overflowing text falls into
        /// the invalid-ID branch. For example, "abc" gives 0 and shows the invalid message, while
        /// the player's own RoleId is turned away before any search request is sent.
        /// </summary>
        private void OnSubmitFriendID()
        {
            long friendID;
            long.TryParse(_txtInFriendID_Add.GetComponent<UIInput>().value, out friendID);
            if (friendID != 0)
            {
                if (friendID == Singleton<RoleMgr>.Instance.RoleId)
                {
                    MessageBoxShort.Show("请勿查找自己");
                    return;
                }
                Singleton<FriendMgr>.Instance.SearchFriend(friendID);
            }
            else
            {
                MessageBoxShort.Show("无效ID");
            }
        }

        private void OnClickAutoAgree(GameObject go)
        {
            
            // Blocks bulk agree when current friends plus all pending requests would exceed
            // Consts.FriendMaxNumber. With a limit of 50, 45 friends and 6 requests (51) are
            // blocked, while 44 and 6 (50) are allowed.
            if (Singleton<FriendMgr>.Instance.AllFriends.Count + Singleton<FriendMgr>.Instance.AllFriendsAsk.Count > Consts.FriendMaxNumber)
            {
                AlertBox.Show("全部同意将超过好友人数上限", true);
                return;
            }

            Singleton<FriendMgr>.Instance.AutoAllAgree(true);
        }

        private void OnClickAutoRefuse(GameObject go)
        {
            // Refusing everything needs no limit check.
            Singleton<FriendMgr>.Instance.AutoAllAgree(false);
        }

        /// <summary>
        /// The bulk gift button is not included, so it stays usable without a selected row.
        /// </summary>
        private void OnEnableLowButton(bool isEnable)
        {
            _btnChat_main.GetComponent<UIButton>().isEnabled = isEnable;
            _btnDetial_main.GetComponent<UIButton>().isEnabled = isEnable;
            _btnFight_main.GetComponent<UIButton>().isEnabled = isEnable;
            _btnRemoveFriend_main.GetComponent<UIButton>().isEnabled = isEnable;
        }

        // Receive gift callback
        private void OnSFriendGetGiftEven(SFriendGetJunLing msg)
        {
            // Both outcomes rebuild the main window so the receive buttons reflect FriendMgr's
            // updated state.
            if (!msg.IsSuccess)
            {
                AlertBox.Show("领取失败！");
            }
            else
            {
                AlertBox.Show("领取成功！");
            }
            ShowMainWin();
        }

        // Receive notify of asyncing state of energy
        private void OnAsyncRecvJunLing(SAsyncRecvJunLing msg)
        {
            // Rebuilds through ShowMainWin, which also switches away from the add window if that
            // is showing.
            ShowMainWin();
        }

        //Gift callbacks
        private void OnSSendEnergy(SSendJunLing msg)
        {
            // Both outcomes rebuild the main window so each row's send button and label are
            // recomputed from SendList.
            if (msg.IsSuccess)
            {
                AlertBox.Show("礼物已送出!");
            }
            else
            {
                AlertBox.Show("礼物送出失败!");
            }
            ShowMainWin();
        }

        //search result callback
        private void OnSSearchFriend(SSearchFriend msg)
        {
            // A null Friend means the search found no one.
            if (msg.Friend != null)
            {
                // The result panel is placed 10 above this panel's depth so it draws on top.
                var ptdepth = gameObject.GetComponent<UIPanel>().depth;
                ViewManager.Ins.ShowView<UIFindFriendResultPanel>(ptdepth + 10, msg.Friend);
            }
            else
            {
                MessageBoxShort.Show("查无此人");
            }
        }

        //Ask for friend callback
        private void OnSAgreeFriend(SAgreeFriend msg)
        {
            // Replies without Details are ignored entirely.
            if (msg.Details != null)
            {
                UpdateFriendList();
                // The success alert appears only for a single accepted request; bulk replies and
                // refusals show no alert.
                if (msg.Details.Count == 1 && msg.Details[0].IsAgree)
                {
                    AlertBox.Show("添加成功！");
                }
                // ShowMainWin runs first to refresh the main bindings, counter and red dot, and
                // ShowAddWin then leaves the add window on screen; each call starts its own grid
                // rebuild.
                ShowMainWin();
                ShowAddWin();
            }
        }

        //Delete Friend Callback
        private void OnDelFriend(SDelFriend msg)
        {
            // A zero Id is treated as a failed delete and ignored.
            if (msg.Id != 0)
            {
                _friendList = Singleton<FriendMgr>.Instance.FriendSort;
                ShowMainWin();
                AlertBox.Show("删除成功", true);
            }
        }

        private void OnRemoveFriendsChange(SRemoveFriends msg)
        {
            if (msg != null)
            {
                _friendList = Singleton<FriendMgr>.Instance.FriendSort;
                ShowMainWin();
                // Only logs who removed the player; the list refresh above already dropped them.
                for (int i = 0; i < msg.Ids.Count; i++)
                {
                    Debug.Log(msg.Ids[i] + "把你移除好友");
                }
            }
        }

        /// <summary>
        /// Server send notify when status of friend changes, we refresh the main win state
        /// </summary>
        private void OnFriendStatusChange(SFriendStatusChange obj)
        {
            // Refreshing only while the main window is active stops a status change from pulling
            // the user out of the add window.
            if (_MainWin.activeSelf)
            {
                ShowMainWin();
            }
        }

        private void OnCanChallengeEvent(SCanChallenge mgr)
        {
            // When the challenge is allowed, the friend's Power is copied into the BuZhen context
            // and the friend ID is stored on BattleMgr's context before the formation panel opens;
            // otherwise a TiShiKuang prompt with text 14207 and an empty TiShisList is shown.
            if (mgr.IsCan)
            {
                var friendId = mgr.Id;
                // Looks the friend up in AllFriends by the ID from the reply to read its Power.
                var find = Singleton<FriendMgr>.Instance.AllFriends.Find(t => t.Id == friendId);
                var zhanli = find.Power;//这个伙伴的战斗力
                var ctx = new BuZhenContext { Type = BuZhenContext.BuZhenType.Friend, PlayerId = friendId, ZhanLi = zhanli };
                var ctx2 = new FirendBattleContext { PlayerId = friendId };//这个界面是打Boss的，打其他玩家却用这个类，有点蛋疼。干脆再创建一个附带好友ID的类
                // BattleMgr's context carries the friend ID and the Friend battle type for the
                // battle that follows.
                Singleton<BattleMgr>.Instance.Context.UserData = ctx2;
                Singleton<BattleMgr>.Instance.Context.Type = BattleContext.BattleType.Friend;

                var depth = transform.GetComponent<UIPanel>().depth;
                // The formation panel is shown 10 above this panel, and this panel is then hidden
                // rather than destroyed.
                ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(depth + 10, ctx);
                ViewManager.Ins.GetView<UIFriendMainPanel>().SetVisible(false);
            }
            else
            {
                var ctx = new TiShiKuangContext();
                ctx.ShuoMing = Utils.GetString(14207);
                ctx.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(LAYER_ALERT, ctx);
            }
        }

        /// <summary>
        /// Subscribed in EventResgit, but a request notification redraws nothing here; the add list
        /// is rebuilt only through ShowAddWin.
        /// </summary>
        private void FriendAskChange(SFriendAsk obj)
        {
        }

        /// <summary>
        /// First hides grid children beyond the list length, then fills each entry by reusing child
        /// i or cloning child 0, and waits one frame after every fourth row. For example, 10
        /// entries in a grid of 6 children reuse children 0 to 5, clone rows 6 to 9, and yield
        /// after rows 4 and 8; an empty list hides every child and never repositions.
        /// </summary>
        private IEnumerator UpdateFriendList(GameObject mGrid, List<SFriend> mList)
        {
            var counter = 0;
            for (var i = mList.Count; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (var i = 0; i < mList.Count; i++)
            {
                counter++;
                GameObject item;
                //复用GameObject
                if (i < mGrid.transform.childCount)
                {
                    item = mGrid.transform.GetChild(i).gameObject;
                    LoadFriendElement(item, mList[i]);
                }
                else
                {
                    // Cloning needs the grid to keep at least one child; a hidden template is
                    // cloned as well, because the clone is activated below.
                    item = Instantiate(mGrid.transform.GetChild(0).gameObject) as GameObject;
                    // Setting parent keeps the world transform, so the local position, rotation
                    // and scale are reset to match the grid.
                    item.transform.parent = mGrid.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localEulerAngles = Vector3.zero;
                    item.transform.localScale = Vector3.one;
                    LoadFriendElement(item, mList[i]);
                }
                item.SetActive(true);
                // Row clicks enable the bottom buttons only while the main window is visible, so
                // request rows in the add grid never enable them.
                UIEventListener.Get(item).onClick = btn =>
                                                    {
                                                        if (!_MainWin.activeInHierarchy)
                                                        {
                                                            return;
                                                        }
                                                        OnEnableLowButton(true);
                                                    };
                // Spreading rows over frames keeps one frame from loading a long list all at once.
                if (counter == 4)
                {
                    counter = 0;
                    yield return true;
                }
                mGrid.GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// The row's name becomes the friend ID, which GetActivedFriendID parses from the active
        /// toggle, so the group-10 toggle must sit on the row's root object.
        /// </summary>
        private void LoadFriendElement(GameObject tab, SFriend info)
        {
            tab.name = info.Id + "";
            var icon = tab.FindChildGameObject("subd_PlayerIcon");
            var name = tab.FindChildGameObject("subd_txt/txt_PlayerName").GetComponent<UILabel>();
            var online = tab.FindChildGameObject("subd_txt/txt_OnlineState").GetComponent<UILabel>();
            FriendMgr.LoadFriendIcon(icon, info);
            name.text = info.Name;
            online.text = info.IsOnline ? "【当前在线】" : string.Format("【离线】");
            online.color = info.IsOnline ? Color.blue : Color.red;

            // The branch is picked by the row's parent, so the row must already be parented to a
            // grid; rows under any other parent get only the common fields set.
            if (tab.transform.parent == _friendGrid_main.transform)
            {
                var btnGive = tab.FindChildGameObject("subd_button_btnSendGift/buttonBkLD");
                var btnRecieve = tab.FindChildGameObject("subd_button_btnReceiveGift/buttonBkVD");

                var friendId = info.Id;

                // canSend is computed once when the row loads and captured by the click handler,
                // so it stays fixed until the next rebuild.
                var canSend = Singleton<FriendMgr>.Instance.SendList().Any(t => t.Id == friendId);
                EnableButton(btnGive, canSend);
                var giveText = btnGive.FindChildGameObject("txt_ZengSong").GetComponent<UILabel>();
                giveText.text = canSend ? "赠送" : "已赠送";
                UIEventListener.Get(btnGive).onClick = btn =>
                                                       {
                                                           if (friendId == 0)
                                                           {
                                                               Debug.Log("好友ID为0");
                                                           }
                                                           else
                                                           {
                                                               if (!canSend)
                                                               {
                                                                   Debug.Log("已赠送");
                                                                   return;
                                                               }
                                                               var ids = new List<long> { friendId };
                                                               Singleton<FriendMgr>.Instance.FriendJunLing(ids);
                                                           }
                                                       };
                
                // Receive is enabled only for CanGet, and the collected label shows only for
                // HasGot; any other state shows the receive label on a disabled button.
                EnableButton(btnRecieve, info.IsGet == EnumFriendGetState.CanGet);
                var recieveText = btnRecieve.FindChildGameObject("txt_ShouQu").GetComponent<UILabel>();
                recieveText.text = info.IsGet == EnumFriendGetState.HasGot ? "已收取" : "收取";
                UIEventListener.Get(btnRecieve).onClick = btn =>
                                                          {
                                                              if (friendId == 0)
                                                              {
                                                                  Debug.Log("好友ID为0");
                                                                  return;
                                                              }
                                                              var ids = new List<long> { friendId };
                                                              Singleton<FriendMgr>.Instance.FriendGetJunLing(ids);
                                                          };
            }
            else if (tab.transform.parent == _friendGrid_Add.transform)
            {
                var btnConfirm = tab.FindChildGameObject("subd_button_Confirm/buttonBkLD");
                var btnRefuse = tab.FindChildGameObject("subd_button_Refuse/buttonBkVD");

                var friendId = info.Id;
                //赋予按钮事件
                UIEventListener.Get(btnConfirm).onClick = btn =>
                                                          {
                                                              // Accepting is blocked once AllFriends reaches
                                                              // Consts.FriendMaxNumber (for example 50 friends
                                                              // with a limit of 50); the reply comes back through
                                                              // OnSAgreeFriend.
                                                              if (Singleton<FriendMgr>.Instance.AllFriends.Count >= Consts.FriendMaxNumber)
                                                                  AlertBox.Show("好友达到上限", true);
                                                              else
                                                                  Singleton<FriendMgr>.Instance.AgreeFriend(friendId, true);
                                                          };
                UIEventListener.Get(btnRefuse).onClick = btn => Singleton<FriendMgr>.Instance.AgreeFriend(friendId, false);
            }
        }

        /// <summary>
        /// Only refreshes both references from FriendMgr; nothing is redrawn.
        /// </summary>
        private void UpdateFriendList()
        {
            _friendList = Singleton<FriendMgr>.Instance.FriendSort;
            _friendRequseList = Singleton<FriendMgr>.Instance.AllFriendsAskSort;
        }

        /// <summary>
        /// Returns zero when no toggle in group 10 is active or its object name does not parse as a
        /// long.
        /// </summary>
        private long GetActivedFriendID()
        {
            long friendId = 0;
            if (UIToggle.GetActiveToggle(10) != null)
            {
                long.TryParse(UIToggle.GetActiveToggle(10).gameObject.name, out friendId);
            }
            return friendId;
        }
    }
}
