/*
 * Chat window with World, Clan and System channel pages plus a private-chat page with a friend
 * list. onShow subscribes to ChatMgr events and picks the page and friend from an optional
 * ChatContext. Every page switch, friend click or chat event ends in RefreshData. RefreshData
 * toggles the friend list and input for the page, fixes the selected friend, and rebuilds the
 * message table from ChatMgr's lists. _page and _friendId are the shared state that loading,
 * rendering and sending all read. Sending validates text, picks the channel from the page, and
 * enforces a per-page cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;

namespace Assets.Scripts.Chat
{
    /// <summary>
    /// 聊天主窗口：世界 / 联盟 / 系统 频道，和好友私聊（ChatContext 决定打开哪一页、和谁私聊）
    /// </summary>
    public class UIChatPanel : View
    {
        private enum Page
        {
            World,
            Clan,
            System,
            SiLiao,
        }

        /// <summary>
        /// Cap on how many messages one rebuild creates.
        /// </summary>
        private const int MaxShowCount = 50;

        private Page _page;
        /// <summary>
        /// -1 means no friend chosen; RefreshData then selects the first listed friend when one
        /// exists.
        /// </summary>
        private long _friendId = -1;
        /// <summary>
        /// Real-time seconds of the last send per page; a page with no entry is never throttled.
        /// </summary>
        private readonly Dictionary<Page, float> _lastSendTime = new Dictionary<Page, float>();

        /// <summary>
        /// Lets OnClick_Friend turn a clicked cell into a friend id; filled by LoadFriendCell.
        /// </summary>
        private readonly Dictionary<GameObject, long> _cellFriendIds = new Dictionary<GameObject, long>();
        private readonly Dictionary<Page, GameObject> _tabs = new Dictionary<Page, GameObject>();
        private GameObject _friendList;
        private GameObject _friendGrid;
        private GameObject _table;
        private UIInput _input;
        private GameObject _chatFriendInfo;

        protected override void onInit()
        {
            _tabs[Page.World] = transform.FindChild("Tab/ibtn_ShiJie").gameObject;
            _tabs[Page.Clan] = transform.FindChild("Tab/ibtn_LianMeng").gameObject;
            _tabs[Page.System] = transform.FindChild("Tab/ibtn_XiTong").gameObject;
            _tabs[Page.SiLiao] = transform.FindChild("Tab/ibtn_SiLiao").gameObject;
            foreach (var tab in _tabs)
            {
                // Copied into a local so each click handler keeps its own tab's page.
                Page page = tab.Key;
                UIEventListener.Get(tab.Value).onClick = go =>
                {
                    AudioMgr.Instance.PlayClickButton();
                    ShowPage(page);
                };
            }
            _friendList = transform.FindChild("FriendList").gameObject;
            _friendGrid = transform.FindChild("FriendList/Grid").gameObject;
            _friendGrid.transform.FindChild("Cell"); // 好友格子模板（第一个子节点）
            // ChatDialogBox 点头像时找 parent.parent.parent 下的 ChatFriendInfo
            _table = transform.FindChild("ScrollView/Table").gameObject;
            _chatFriendInfo = transform.FindChild("ChatFriendInfo").gameObject;
            _input = transform.FindChild("Input/txt_Input").GetComponent<UIInput>();
            UIEventListener.Get(transform.FindChild("Input/ibtn_FaSong").gameObject).onClick = OnClick_Send;
            UIEventListener.Get(transform.FindChild("ibtn_Close").gameObject).onClick = OnClick_Close;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Unsubscribing first means showing again leaves one subscription per handler, not
            // two.
            RemoveDelegate();
            AddDelegate();
            _chatFriendInfo.SetActive(false);
            var context = param as ChatContext;
            // The depth is only changed when zAxis differs from zero by more than 0.001.
            if (context != null && Math.Abs(context.zAxis) > 0.001f)
            {
                Vector3 pos = transform.localPosition;
                transform.localPosition = new Vector3(pos.x, pos.y, context.zAxis);
            }
            _friendId = context != null ? context.FriendId : -1;
            // Only a private-chat context opens the private page; anything else, including no
            // context, opens World.
            ShowPage(context != null && context.Chat == EnumChat.SiLiao ? Page.SiLiao : Page.World);
        }

        protected override void onHide(Type childView = null)
        {
            // Hidden or destroyed panels stop reacting to chat events.
            RemoveDelegate();
        }

        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        private void AddDelegate()
        {
            ChatMgr.Instance.OnSChatData += OnSChatData;
            ChatMgr.Instance.OnSSendMsg += OnSSendMsg;
            ChatMgr.Instance.OnSDelFriend += OnFriendsChanged;
            ChatMgr.Instance.OnSAddFriend += OnFriendsChanged;
            ChatMgr.Instance.OnSNewFriend += OnFriendsChanged;
        }

        private void RemoveDelegate()
        {
            ChatMgr.Instance.OnSChatData -= OnSChatData;
            ChatMgr.Instance.OnSSendMsg -= OnSSendMsg;
            ChatMgr.Instance.OnSDelFriend -= OnFriendsChanged;
            ChatMgr.Instance.OnSAddFriend -= OnFriendsChanged;
            ChatMgr.Instance.OnSNewFriend -= OnFriendsChanged;
        }

        private void ShowPage(Page page)
        {
            _page = page;
            foreach (var tab in _tabs)
            {
                UIToggle toggle = tab.Value.GetComponent<UIToggle>();
                if (toggle != null)
                {
                    // Only the chosen page's toggle ends up on.
                    toggle.value = tab.Key == page;
                }
            }
            RefreshData();
        }

        public override void RefreshData()
        {
            _friendList.SetActive(_page == Page.SiLiao);
            // 系统频道不能发言
            _input.transform.parent.gameObject.SetActive(_page != Page.System);
            if (_page == Page.SiLiao)
            {
                // Entries without a Person record are left out, so LoadFriendCell can read Person
                // safely.
                List<PersonalData> persons = ChatMgr.Instance.RightSortPersonalDatas.FindAll(s => s.Person != null);
                // Keeps the current friend if still listed; otherwise the first one is selected.
                // An empty list leaves _friendId unchanged.
                if (persons.Count > 0 && !persons.Exists(s => s.Id == _friendId))
                {
                    _friendId = persons[0].Id;
                }
                // ShowListInGrid receives LoadFriendCell to fill each entry and OnClick_Friend for
                // clicks.
                ShowListInGrid(_friendGrid, persons, LoadFriendCell, OnClick_Friend);
            }
            ShowMessages();
        }

        private List<SChatData> CurrentMessages()
        {
            switch (_page)
            {
                case Page.World:
                    // World and Clan lists are returned as stored; ShowMessages only reads them.
                    return ChatMgr.Instance.WorldChatList;
                case Page.Clan:
                    return ChatMgr.Instance.ClanDatasList;
                case Page.System:
                    return ChatMgr.Instance.PublicDatasList.FindAll(s => s.Type == EnumChatType.System);
                default:
                    PersonalData person;
                    // A friend without whisper data yields an empty page.
                    if (!ChatMgr.Instance.AllWhisperDatas.TryGetValue(_friendId, out person))
                    {
                        return new List<SChatData>();
                    }
                    person.ChatDatas.ForEach(s => s.IsRead = true); // 打开私聊即已读
                    // Newest first, matching the order of the other lists that ShowMessages
                    // expects.
                    return person.ChatDatas.OrderByDescending(s => s.Time).ToList();
            }
        }

        private void ShowMessages()
        {
            // Old message objects are removed before the rebuild.
            DestroyAllChildren(_table);
            // 列表是新的在前：只取最新的若干条，按时间先后摆放
            List<SChatData> datas = CurrentMessages().Where(s => s != null).Take(MaxShowCount).Reverse().ToList();
            long selfId = RoleMgr.Instance.RoleId;
            foreach (SChatData data in datas)
            {
                if (data.Type == EnumChatType.System)
                {
                    GameObject sys = ViewManager.Ins.LoadChildPrefabs<UIChatPanel>("SysMsg", _table.transform);
                    SetLabelText(sys.transform.FindChild("Content").gameObject,
                        data.SysMsg != null ? ChatMgr.Instance.MakeBroadcastStr(data.SysMsg, true) : data.Content);
                    continue;
                }
                // Other people's messages use the left box, your own the right.
                bool isFrom = data.FromUserId != selfId;
                GameObject box = ViewManager.Ins.LoadChildPrefabs<UIChatPanel>(isFrom ? "ChatDialogBoxLeft" : "ChatDialogBoxRight", _table.transform);
                AddComponentIfNotExist<ChatDialogBox>(box).Init(data, isFrom);
            }
            UITable table = _table.GetComponent<UITable>();
            if (table != null)
            {
                // Lays out the rows that were just added.
                table.Reposition();
            }
        }

        private void LoadFriendCell(GameObject cell, PersonalData person)
        {
            SFriend friend = person.Person;
            SetLabelText(cell.transform.FindChild("txt_Name").gameObject, friend.Name);
            // Counts only unread messages sent by the friend, not your own.
            int unread = person.ChatDatas.Count(s => !s.IsRead && s.FromUserId != RoleMgr.Instance.RoleId);
            GameObject tiShi = cell.transform.FindChild("TiShi").gameObject;
            // The badge is hidden for the open friend. That friend's messages are marked read when
            // ShowMessages runs, which happens after this cell is filled.
            tiShi.SetActive(unread > 0 && person.Id != _friendId);
            // Example: 15 unread with a cap of 9 shows 9.
            SetLabelText(tiShi.transform.FindChild("Label").gameObject, Math.Min(unread, ChatMgr.Instance.MaxChatTiShiCount).ToString());
            GameObject selected = cell.transform.FindChild("XuanZhong").gameObject;
            selected.SetActive(person.Id == _friendId);
            _cellFriendIds[cell] = person.Id;
        }

        private void OnClick_Friend(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            long id;
            // Clicks on cells that LoadFriendCell never filled are ignored.
            if (_cellFriendIds.TryGetValue(go, out id))
            {
                _friendId = id;
                RefreshData();
            }
        }

        private void OnClick_Send(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // A null input counts as empty; surrounding spaces are dropped.
            string content = _input.value == null ? string.Empty : _input.value.Trim();
            if (content.Length == 0)
            {
                AlertBox.Show("请输入聊天内容");
                return;
            }
            if (Singleton<SensitiveWordMgr>.Instance.ContainsSensitiveWord(content))
            {
                AlertBox.Show("聊天内容含有敏感词");
                return;
            }
            // ToUserId 0 is used for channel messages and is replaced on the private page.
            var msg = new CSendMsg { Content = content, ToUserId = 0 };
            // The private page keeps delay 0, so the cooldown check below never blocks it.
            float delay = 0;
            switch (_page)
            {
                case Page.World:
                    msg.Type = EnumChatType.World;
                    delay = ChatMgr.Instance.WorldChatDelay;
                    break;
                case Page.Clan:
                    msg.Type = EnumChatType.Asso;
                    delay = ChatMgr.Instance.GongHuiChatDelay;
                    break;
                case Page.SiLiao:
                    if (!ChatMgr.Instance.AllWhisperDatas.ContainsKey(_friendId))
                    {
                        AlertBox.Show("请选择私聊的好友");
                        return;
                    }
                    msg.Type = EnumChatType.Friend;
                    msg.ToUserId = _friendId;
                    break;
                // The System page cannot send; its input row is hidden anyway.
                default:
                    return;
            }
            float last;
            // Each page has its own cooldown. Example: delay 10, last send 3.2 s ago leaves 6.8 s,
            // shown as CeilToInt = 7 seconds.
            if (_lastSendTime.TryGetValue(_page, out last) && Time.realtimeSinceStartup - last < delay)
            {
                AlertBox.Show("发言太快了，请" + Mathf.CeilToInt(delay - (Time.realtimeSinceStartup - last)) + "秒后再试");
                return;
            }
            // Stamped when the request goes out, not when a reply arrives.
            _lastSendTime[_page] = Time.realtimeSinceStartup;
            ChatMgr.Instance.SayTime = DateTime.Now;
            ChatMgr.Instance.SendMsg(msg);
            _input.value = string.Empty;
        }

        private void OnClick_Close(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // Hides rather than destroys, so onShow runs again the next time.
            ViewManager.Ins.HideView<UIChatPanel>();
            MainUIPanel main = ViewManager.Ins.GetView<MainUIPanel>();
            if (main != null)
            {
                // Lets the main UI update its chat hint after closing.
                main.ShowChatTiShi();
            }
        }

        private void OnSChatData(SChatData msg)
        {
            // Any new chat data rebuilds the current page.
            RefreshData();
        }

        private void OnSSendMsg(SSendMsg msg)
        {
            RefreshData();
        }

        /// <summary>
        /// Generic so one method can handle the three differently typed friend events. It refreshes
        /// only on the private page, the only page showing the friend list.
        /// </summary>
        private void OnFriendsChanged<T>(T msg)
        {
            if (_page == Page.SiLiao)
            {
                RefreshData();
            }
        }
    }
}
