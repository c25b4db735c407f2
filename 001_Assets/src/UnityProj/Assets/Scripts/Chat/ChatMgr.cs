/*
 * Central chat state for the client: Init registers handlers for server chat and friend messages,
 * and each handler updates local collections before re-raising a public event so listeners read
 * state that is already current. Public System, World and Asso messages go into one list that
 * sorted views filter on demand. Friend whispers are filed per friend id in a dictionary that the
 * friend-list events create and remove entries in. System messages are also queued and turned into
 * coloured broadcast text by a family of string builders. Server log lines in a "$$"-separated
 * format are parsed into display text. Init must run before any message arrives, because the
 * broadcast queue is created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Friend;
using Assets.Scripts.JJC;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Chat
{
    public class ChatMgr : Singleton<ChatMgr>
    {
        /// <summary>
        /// Header used instead of the localized header text when a broadcast string is built for
        /// the chat view, that is when isChat is true.
        /// </summary>
        private const string FiveBlankChar = "     ";

        /// <summary>
        /// Broadcasts waiting to be shown. It is null until Init creates it. OnSChatDataRecv
        /// appends each System message, ShowBroadcastMsg removes the head after showing it, and
        /// Release empties it.
        /// </summary>
        public LinkedList<SysMsg> SysMsgs;
        public bool ShowBroadcasted;

        /// <summary>
        /// 世界聊天冷却时间
        /// </summary>
        public float WorldChatDelay = 30f;

        /// <summary>
        /// 公会聊天冷却时间
        /// </summary>
        public float GongHuiChatDelay = 3f;
        /// <summary>
        /// Explicit values fix each channel's integer form as 0, 1 and 2.
        /// </summary>
        public enum ChatChannel
        {
            World=0,
            Friend=1,
            Union=2,
        }

        public int MaxChatTiShiCount = 99;


        /// <summary>
        /// Backing lists for ListChatUnion and ListChatWorld; in this class they are only emptied,
        /// on session close.
        /// </summary>
        private readonly List<ChatInfo> _mListChatUnion = new List<ChatInfo>();
        private readonly List<ChatInfo> _mListChatWorld = new List<ChatInfo>();

        /// <summary>
        /// Reset to zero together with the lists when the session closes.
        /// </summary>
        private int _mLastTimestampUnion;
        private int _mLastTimestampWorld;

        public DateTime SayTime;

        /// <summary>
        /// Every System, World and Asso SChatData in arrival order. The list views below copy and
        /// sort it on each read, so this list itself is never reordered.
        /// </summary>
        public readonly List<SChatData> PublicDatas = new List<SChatData>();
        /// <summary>
        /// Whisper history keyed by friend id. Entries come from the full friend list, accepted
        /// requests and new friends, and are removed on deletion. The send, receive and recent-chat
        /// handlers index entries directly, so they require the key to exist already.
        /// </summary>
        private readonly Dictionary<long, PersonalData> _allWhisperDatas = new Dictionary<long, PersonalData>();

        /// <summary>
        /// Each event is raised only after this class has stored the message, so subscribers can
        /// read the updated collections.
        /// </summary>
        public event Action<SGetInfo> OnSGetInfo;
        public event Action<SChatData> OnSChatData;
        public event Action<SSendMsg> OnSSendMsg;
        public event Action<SChallengeOk> OnSChallengeOk;
        public event Action<SNewFriend> OnSNewFriend;
        public event Action<SDelFriend> OnSDelFriend;
        public event Action<SAgreeFriend> OnSAddFriend;
        public event Action<SCanWorldChat> OnSCanWorldChat;
        public event Action<SCanWorldChat> OnSCanAssociationChat;

        public List<ChatInfo> ListChatUnion
        {
            get { return _mListChatUnion; }
        }

        public List<ChatInfo> ListChatWorld
        {
            get { return _mListChatWorld; }
        }

        /// <summary>
        /// Runs on session close and clears only the union and world lists and their timestamps.
        /// PublicDatas, whisper histories and the broadcast queue are kept.
        /// </summary>
        private void OnCloseSession()
        {
            _mListChatWorld.Clear();
            _mListChatUnion.Clear();

            _mLastTimestampWorld = 0;
            _mLastTimestampUnion = 0;
        }


        /// <summary>
        /// Registers every handler with +=, so a second call would register each handler again. It
        /// must run before the first SChatData, because that handler appends to SysMsgs, which is
        /// created at the end of this method.
        /// </summary>
        public void Init()
        {
            OnlineEvent.OnCloseSession += OnCloseSession;
            FriendMgr.Instance.SAllFriendsInfoEvent+=InitWhisperDatas;
            FriendMgr.Instance.SAgreeFriendEvent += AddFriend;
            FriendMgr.Instance.SDelFriendEvent += OnSDelFriendRecv;
            // Bulk removal drops each listed id's history without raising OnSDelFriend.
            FriendMgr.Instance.SRemoveFriendsEvent += msg => msg.Ids.ForEach(id => _allWhisperDatas.Remove(id));
            FriendMgr.Instance.SNewFriendEvent += NewFriend;
            MsgEx<SGetInfo>.handler += OnSGetInfoRecv;
            MsgEx<SCommonMessage>.handler += OnSCommonMessage;

            MsgEx<SChatData>.handler += OnSChatDataRecv;
            MsgEx<SSendMsg>.handler += OnSSendMsgRecv;
            MsgEx<SRecentChats>.handler += OnSRecentChatsRecv;
            MsgEx<SChallengeOk>.handler += OnSChallengeRecv;
            MsgEx<SCanWorldChat>.handler += OnSCanWorldChatRecv;
            // Only the first ChatCfg row is read. If the table is empty, the 30 and 3 second
            // defaults stay in effect.
            var info = CfgGenericity<ChatCfg>.AllList.FirstOrDefault();
            if (info != null)
            {
                WorldChatDelay = info.WorldChatInterval;
                GongHuiChatDelay = info.AssociationChatInterval;
            }

            SysMsgs = new LinkedList<SysMsg>();
            ShowBroadcasted = false;
        }

        /// <summary>
        /// Set only from SCanWorldChat messages and false until the first one arrives.
        /// </summary>
        public bool CanWorldChat {
            get;
            private set;
        }
        /// <summary>
        /// Written only by OnSCanAssociationChatRecv.
        /// </summary>
        public bool CanAssociationChat {
            get;
            private set;
        }

        /// <summary>
        /// Returns a new list on every read, holding all public messages newest first by Time.
        /// </summary>
        public List<SChatData> PublicDatasList
        {
            get
            {
                var infoList = PublicDatas.OrderByDescending(info => info.Time);
                return infoList.ToList();
            }
        }

        /// <summary>
        /// Keeps only World entries, newest first. For example, World messages at times 5 and 9
        /// plus an Asso message at 7 give [9, 5].
        /// </summary>
        public List<SChatData> WorldChatList
        {
            get
            {
                var infoList = PublicDatas.FindAll(t=>t.Type==EnumChatType.World).OrderByDescending(t=>t.Time);
                return infoList.ToList();
            }
        }

        /// <summary>
        /// Same as WorldChatList but for Asso (union) messages.
        /// </summary>
        public List<SChatData> ClanDatasList
        {
            get
            {

                var infoList = PublicDatas.FindAll(t => t.Type == EnumChatType.Asso).OrderByDescending(t => t.Time);
                return infoList.ToList();   
                  
            }
        } 

        /// <summary>
        /// Caches the flag before re-raising the event, so handlers that read CanWorldChat see the
        /// new value.
        /// </summary>
        private void OnSCanWorldChatRecv(SCanWorldChat msg) {
            CanWorldChat = msg.Can;
            if (OnSCanWorldChat != null)
            {
                OnSCanWorldChat(msg);
            }
        }

        private void OnSCanAssociationChatRecv(SCanWorldChat msg)
        {
            CanAssociationChat = msg.Can;
            if (OnSCanAssociationChat != null)
            {
                OnSCanAssociationChat(msg);
            }
        }

        /// <summary>
        /// Builds an empty history for each friend in the full list. The assignment overwrites, so
        /// any history already stored for those ids is replaced. A null Friends list leaves the
        /// dictionary unchanged.
        /// </summary>
        private void InitWhisperDatas(SAllFriendsInfo msg)
        {
            if (msg.Friends==null)
            {
                return;
            }
            msg.Friends.ForEach(s =>
            {
                _allWhisperDatas[s.Id] =new PersonalData(s.Id);
            });
        }

        /// <summary>
        /// Only details with IsAgree true create entries, each with its greeting as the first chat
        /// item, and any existing history for that id is replaced. OnSAddFriend is raised even if
        /// no detail was agreed, but not when Details is null.
        /// </summary>
        private void AddFriend(SAgreeFriend msg)
        {
            if (msg.Details==null)
            {
                return;
            }

            msg.Details.ForEach(s =>
            {
                if (!s.IsAgree)
                {
                    return;
                }
                PersonalData p = new PersonalData(s.Friend.Id);
                p.ChatDatas.Add(s.Greeting);
                _allWhisperDatas[s.Friend.Id] =p;
            });

            if (OnSAddFriend!=null)
            {
                OnSAddFriend(msg);
            }

        }

        /// <summary>
        /// An agreed new friend gets a fresh history that starts with the greeting. OnSNewFriend is
        /// raised whether or not IsAgree is set.
        /// </summary>
        private void NewFriend(SNewFriend msg)
        {
            if (msg.IsAgree)
            {
                PersonalData p = new PersonalData(msg.Friend.Id);
                p.ChatDatas.Add(msg.Greeting);
                _allWhisperDatas[msg.Friend.Id] =p;
            }

            if (OnSNewFriend!=null)
            {
                OnSNewFriend(msg);
            }
        }

        private void OnSChallengeRecv(SChallengeOk msg)
        {
            if (OnSChallengeOk!=null)
            {
                OnSChallengeOk(msg);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it change this manager's
        /// state.
        /// </summary>
        public Dictionary<long, PersonalData> AllWhisperDatas
        {
            get{return _allWhisperDatas;}
        }

        private void OnSGetInfoRecv(SGetInfo msg)
        {
            if (OnSGetInfo!=null)
            {
                OnSGetInfo(msg);
            }
        }

        /// <summary>
        /// Both paths end in OnSGetInfo. When local data is enough, the event fires synchronously
        /// inside this call. Otherwise a request is sent and the event fires later, when the
        /// server's SGetInfo reply is handled.
        /// </summary>
        public void GetUserInfo(long id)
        {
            SGetInfo data;
            if (GetLocalInfo(id, out data))
            {
                OnSGetInfoRecv(data);
            }
            else
            {
                GetServerInfo(id);
            }
        }

        /// <summary>
        /// Wraps the protocol payload in the network message type. The server's answer comes back
        /// as SSendMsg and is handled by OnSSendMsgRecv.
        /// </summary>
        public void SendMsg(CSendMsg data)
        {
            Assets.Scripts.NetMsg.Chat.CSendMsg msg = new Assets.Scripts.NetMsg.Chat.CSendMsg {Data = data};
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// For the player's own id, the info is built from the role, arena and formation managers
        /// and includes Troops. For a friend whose IsShowFormation is false, it is built from the
        /// cached SFriend without Troops. A friend with IsShowFormation true, or any id not in the
        /// friend list, returns false so the caller asks the server.
        /// </summary>
        private static bool GetLocalInfo(long id, out SGetInfo result)
        {
            result = null;
            if (id == RoleMgr.Instance.RoleId)
            {
                result = new SGetInfo()
                {
                    AvatarId = RoleMgr.Instance.AvatarId,
                    Id = id,
                    JjcPoints = JjcMgr.Instance.InfoBase.Points,
                    Name = RoleMgr.Instance.RoleName,
                    Power = RoleMgr.Instance.GetZhanli(),
                    Troops = FormationMgr.Instance.Formation.Troops
                };

                return true;
            }

            SFriend f = FriendMgr.Instance.AllFriends.Find(s => s.Id == id);
            if (f == null || f.IsShowFormation)
            {
                return false;
            }

            result = new SGetInfo()
            {
                AvatarId = f.Avatar,
                Id = f.Id,
                JjcPoints = f.JjcPoints,
                Name = f.Name,
                Power = f.Power
            };

            return true;
        }

        /// <summary>
        /// Sends a CGetInfo request for the id; the reply reaches OnSGetInfoRecv through the
        /// registered handler.
        /// </summary>
        private static void GetServerInfo(long id)
        {
            Assets.Scripts.NetMsg.Chat.CGetInfo msg = new Assets.Scripts.NetMsg.Chat.CGetInfo();
            msg.SetData(new CGetInfo() {Id = id});

            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// Sends a challenge check for the id; the server's SChallengeOk is re-raised as
        /// OnSChallengeOk.
        /// </summary>
        public void CanChallenge(long id)
        {
            Assets.Scripts.NetMsg.Chat.CChallengeOk msg = new Assets.Scripts.NetMsg.Chat.CChallengeOk();
            msg.SetData(new CChallengeOk() {Id = id});
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// System, World and Asso messages are stored in PublicDatas, and Friend messages are filed
        /// per friend. An unknown type is logged and returns early, so OnSChatData is raised only
        /// for the four handled types.
        /// </summary>
        private void OnSChatDataRecv(SChatData msg)
        {
            switch (msg.Type)
            {
                case EnumChatType.System:
                case EnumChatType.World:
                case EnumChatType.Asso:
                    PublicDatas.Add(msg);
                    // A System message goes into both PublicDatas and the broadcast queue.
                    // ShowBroadcastMsg then shows the queue head at once, unless a BroadcastPanel
                    // is already visible, in which case the message stays queued.
                    if (msg.Type == EnumChatType.System)
                    {
                        SysMsgs.AddLast(msg.SysMsg);
                        ShowBroadcastMsg();
                    }
                    break;
                case EnumChatType.Friend:
                    DispatchWhisperMsg(msg);
                    break;
                default:
                    GameDebug.LogError("--->ChatMgr.OnSChatDataRecv.EnumChatType ERROR! EnumChatType: " + msg.Type);
                    return;
            }

            if (OnSChatData!=null)
            {
                OnSChatData(msg);
            }
        }

      

       

        /// <summary>
        /// Files under the sender if the sender has an entry, otherwise under the recipient. For
        /// example, friend 42 writing to the player is stored under 42, while the player's own
        /// message to 42 has no sender entry and is stored under 42 through ToUserId. Only the
        /// sender's last talk time is updated.
        /// </summary>
        private void DispatchWhisperMsg(SChatData data)
        {
            if (_allWhisperDatas.ContainsKey(data.FromUserId))
            {
                _allWhisperDatas[data.FromUserId].Add(data);
            }
            else
            {
                _allWhisperDatas[data.ToUserId].Add(data);
            }
            UpdateLastTalkTime(data.FromUserId);
           
        }

        /// <summary>
        /// Stamps the local clock onto the friend's LastTalkTime, which the friend sorting reads.
        /// Ids not in the friend list are ignored.
        /// </summary>
        private void UpdateLastTalkTime(long usrId)
        {
            SFriend sf = FriendMgr.Instance.AllFriends.Find(s => s.Id == usrId);
            if (sf==null)
            {
                return;
            }

            sf.LastTalkTime = DateTime.Now;
        }

        /// <summary>
        /// Only successful results carrying Friend data are stored, under the recipient id, and
        /// OnSSendMsg is raised only in that case. Failed sends and public-channel results raise
        /// nothing here.
        /// </summary>
        private void OnSSendMsgRecv(SSendMsg msg)
        {
            if (!msg.Result)
            {
                return;
            }

            if (msg.Data != null && msg.Data.Type == EnumChatType.Friend)
            {
                _allWhisperDatas[msg.Data.ToUserId].Add(msg.Data);
                UpdateLastTalkTime(msg.Data.ToUserId);
                if (OnSSendMsg != null)
                {
                    OnSSendMsg(msg);
                }
            }
        }

        /// <summary>
        /// Merges each friend's recent history into the existing entry, skipping null lists. Every
        /// key must already be in the dictionary.
        /// </summary>
        private void OnSRecentChatsRecv(SRecentChats msg)
        {
            foreach (var item in msg.Data.Where(item => item.Value != null))
            {
                _allWhisperDatas[item.Key].AddRange(item.Value);
            }
        }

        /// <summary>
        /// Removes the deleted friend's history before re-raising, so handlers no longer find it.
        /// </summary>
        private void OnSDelFriendRecv(SDelFriend msg)
        {

            _allWhisperDatas.Remove(msg.Id);
            if (OnSDelFriend!=null)
            {
                OnSDelFriend(msg);
            }
        }


        /// <summary>
        /// Clears only the broadcast queue; the public and whisper collections are left as they
        /// are.
        /// </summary>
        public void Release()
        {
            if (SysMsgs!=null)
            {
                SysMsgs.Clear();
            }
        }

        /// <summary>
        /// Splits histories into those with unread messages and those without, orders each group,
        /// joins them and reverses the result, then sorts with FriendChatSortByRule. List.Sort is
        /// not stable, so the final order is set by the comparison, and the earlier ordering does
        /// not fix where equal entries end up. Each read writes one log line per entry.
        /// </summary>
        public List<PersonalData> RightSortPersonalDatas
        {
            get
            {
                List<PersonalData>sortedPersonalDatas= new List<PersonalData>();
                LinkedList<PersonalData> unOrderedPersonalDatas = new LinkedList<PersonalData>();
                foreach (var personalData in AllWhisperDatas.Values.ToList())
                {
                    unOrderedPersonalDatas.AddLast(personalData);
                }

                List<PersonalData>unreadMsgDatas= new List<PersonalData>();
                List<PersonalData>readMsgDatas= new List<PersonalData>();

                while (unOrderedPersonalDatas.Count>0)
                {
                    var pData = unOrderedPersonalDatas.First.Value;

                    // A null ChatDatas counts as having no unread messages, so that history goes
                    // to the read group.
                    if (pData.ChatDatas!=null&&pData.ChatDatas.Any(s=>!s.IsRead))
                    {
                        unreadMsgDatas.Add(pData);
                    }
                    else
                    {
                        readMsgDatas.Add(pData);
                    }

                    unOrderedPersonalDatas.RemoveFirst();
                }

                // Unread group, most recent LastTalkTime first.
                foreach (var pData in unreadMsgDatas.OrderByDescending(s => s.Person.LastTalkTime))
                {
                    sortedPersonalDatas.Add(pData);
                }

                // Read group: online friends first, and within each online state the most recent
                // LastTalkTime first.
                foreach (var pData in readMsgDatas
                    .OrderByDescending(s => s.Person.IsOnline)
                    .ThenByDescending(t => t.Person.LastTalkTime))
                {
                    sortedPersonalDatas.Add(pData);
                }
                sortedPersonalDatas.Reverse();
                sortedPersonalDatas.Sort(FriendChatSortByRule);

                foreach (var personalData in sortedPersonalDatas)
                {
                    GameDebug.LogError("--->ChatMgr.RightSortPersonalDatas.name: " + personalData.Person.Name + ", haveUnreadMsg: " + personalData.ChatDatas.Any(s => !s.IsRead) + ",Online: " + personalData.Person.IsOnline + ",lastTalkTime: " + personalData.Person.LastTalkTime);
                }
                return sortedPersonalDatas;
            }
        }

        /// <summary>
        /// Negative puts pData1 first. Unread histories come before read ones. Among unread ones
        /// the later LastTalkTime wins. Among read ones online comes before offline, then the later
        /// LastTalkTime wins.
        /// </summary>
        public static int FriendChatSortByRule(PersonalData pData1, PersonalData pData2)
        {
            int orderValue = 0;
            bool IsSrcTalkable = pData1.ChatDatas.Any(s => !s.IsRead);
            bool ToCompareTalkable = pData2.ChatDatas.Any(s => !s.IsRead);
            bool IsSrcOnline = pData1.Person.IsOnline;
            bool ToCompareOnline = pData2.Person.IsOnline;

            if (IsSrcTalkable)
            {
                if (ToCompareTalkable)
                {
                    // Arguments are swapped for a descending order. For example, with pData1 at
                    // 10:00 and pData2 at 11:00, 11:00.CompareTo(10:00) is 1, so pData2 sorts
                    // first.
                    orderValue = pData2.Person.LastTalkTime.CompareTo(pData1.Person.LastTalkTime);
                }
                else
                {
                    // pData1 has unread messages and pData2 has none, so pData1 goes first.
                    orderValue = -1;
                }
            }
            else
            {
                if (ToCompareTalkable)
                {
                    orderValue = 1;
                }
                else
                {
                    // Neither side has unread messages, so online state decides, and LastTalkTime
                    // breaks ties within the same state.
                    if (IsSrcOnline)
                    {
                        if (ToCompareOnline)
                        {
                            orderValue = pData2.Person.LastTalkTime.CompareTo(pData1.Person.LastTalkTime);
                        }
                        else
                        {
                            orderValue = -1;
                        }
                    }
                    else
                    {
                        if (ToCompareOnline)
                        {
                            orderValue = 1;
                        }
                        else
                        {
                            orderValue = pData2.Person.LastTalkTime.CompareTo(pData1.Person.LastTalkTime);
                        }
                    }
                }
            }
            return orderValue;
        }

        /// <summary>
        /// Shows the head of SysMsgs and then removes it, so the queue must hold at least one
        /// message. OnSChatDataRecv calls this right after appending. If a panel is already
        /// showing, nothing is removed and the message waits in the queue.
        /// </summary>
        public void ShowBroadcastMsg()
        {
            if (ViewManager.GetInstance().IsShow<BroadcastPanel>())
            {
                return;
            }
            var mHead = ChatMgr.Instance.SysMsgs.First;
            var broadStr = ChatMgr.Instance.MakeBroadcastStr(mHead.Value);
            BroadcastPanel.Show(broadStr);
            ChatMgr.Instance.SysMsgs.RemoveFirst();
        }

        /// <summary>
        /// Chooses a builder by MsgType, passing the two header flags through. An unknown type is
        /// logged and yields an empty string.
        /// </summary>
        public string MakeBroadcastStr(SysMsg sysMsg, bool isChat = false, bool isMainUiBroadcast = false)
        {
            string broadStr = string.Empty;
            switch (sysMsg.MsgType)
            {
                case SysMsgType.PickCard:
                    broadStr = MakePickCardStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                case SysMsgType.JinJieCard:
                    broadStr = MakeJinJieCardStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                case SysMsgType.SummonHero:
                    broadStr = MakeSoummonHeroStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                case SysMsgType.ZhuangBeiHeCheng:
                    broadStr = MakeZhuangBeiHeChengStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                case SysMsgType.ZhuangBeiJinJie:
                    broadStr = MakeZhuangBeiJinJieStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                case SysMsgType.LinShiGongGao:
                    broadStr = MakeLinShiGongGaoStr(sysMsg, isChat, isMainUiBroadcast);
                    break;
                default:
                    GameDebug.LogError("--->ChatMgr.MakeBroadcastStr ERROR! sysMsg.MsgType: " + sysMsg.MsgType);
                    return broadStr;
            }
            return broadStr;
        }

        /// <summary>
        /// Equipment upgrade text: the item name is coloured twice, first at Quality minus one,
        /// then at Quality. For example, Quality 4 colours the old name with quality 3 and the new
        /// name with 4. If the item id is not in the equipment config, the error is logged and an
        /// empty string is returned.
        /// </summary>
        private string MakeZhuangBeiJinJieStr(SysMsg sysMsg, bool isChat, bool isMainUiBroadcast = false)
        {
            string brStr = string.Empty;
            var heroCfg = CfgGenericity<EquipmentCfg>.Get(sysMsg.ItemCfgId);

            if (heroCfg != null)
            {
                int curRareity = heroCfg.Quality;
                int lastRareity = curRareity - 1;
                string strHeroName = Utils.GetString(11902)
                    + heroCfg.Name + Utils.GetString(11903);

                // Header rule shared by the builders: localized text by default, five spaces for
                // the chat view, and empty for the main UI. Because isMainUiBroadcast is checked
                // last, it wins when both flags are set.
                string chatBlankHead = Utils.GetString(14403);

                if (isChat)
                {
                    chatBlankHead = FiveBlankChar;
                }

                if (isMainUiBroadcast)
                {
                    chatBlankHead = string.Empty;
                }

                string systemMsgColor = Common.GetBroadcastSysColorStr();
                // Colours the header in place with the system broadcast colour.
                View.SetTextStrColorWithColorStr(ref chatBlankHead, systemMsgColor);

                brStr = chatBlankHead
                    + Utils.GetString(11917)
                    + Common.GetBroadcastPlayerNameColorStr()
                    + sysMsg.UsrName + "[-]" + ",成功将装备"
                    + Common.GetColorStringAsPinZhi(lastRareity, strHeroName)
                    + Utils.GetString(11919)  
                    + Common.GetColorStringAsPinZhi(curRareity, strHeroName)
                    + Utils.GetString(11920);
                return brStr;
            }
            GameDebug.LogError("Error:Can not Find Hero From HeroCfg!");
            return string.Empty;
        }

        /// <summary>
        /// Equipment synthesis text: the same header and player name as the upgrade text, with the
        /// item name coloured only at its current quality.
        /// </summary>
        private string MakeZhuangBeiHeChengStr(SysMsg sysMsg, bool isChat, bool isMainUiBroadcast = false)
        {
            string brStr = string.Empty;
            var heroCfg = CfgGenericity<EquipmentCfg>.Get(sysMsg.ItemCfgId);

            if (heroCfg != null)
            {
                int curRareity = heroCfg.Quality;
                string strHeroName = Utils.GetString(11902)
                    + heroCfg.Name + Utils.GetString(11903);

                string chatBlankHead = Utils.GetString(14403);

                if (isChat)
                {
                    chatBlankHead = FiveBlankChar;
                }

                if (isMainUiBroadcast)
                {
                    chatBlankHead = string.Empty;
                }

                string systemMsgColor = Common.GetBroadcastSysColorStr();
                View.SetTextStrColorWithColorStr(ref chatBlankHead, systemMsgColor);

                var sucessCreate = "合成了";
                brStr = chatBlankHead
                    + Utils.GetString(11917)
                    + Common.GetBroadcastPlayerNameColorStr()
                    + sysMsg.UsrName + "[-]" + sucessCreate
                    + Common.GetColorStringAsPinZhi(curRareity, strHeroName)
                    + Utils.GetString(11920);
                return brStr;
            }
            GameDebug.LogError("Error:Can not Find Hero From EquipmentCfg!");
            return string.Empty;
        
        }

        /// <summary>
        /// Hero summon text: the hero name comes from the card config and is coloured at its
        /// quality. An unknown card id returns an empty string.
        /// </summary>
        private string MakeSoummonHeroStr(SysMsg sysMsg, bool isChat, bool isMainUiBroadcast=false)
        {
            string brStr = string.Empty;
            var heroCfg = CardsCfg.Get(sysMsg.ItemCfgId);

            if (heroCfg != null)
            {
                int curRareity = heroCfg.Quality;
                
              

                string chatBlankHead = Utils.GetString(14403);

                if (isChat)
                {
                    chatBlankHead = FiveBlankChar;
                }

                if (isMainUiBroadcast)
                {
                    chatBlankHead = string.Empty;
                }
                string systemMsgColor = Common.GetBroadcastSysColorStr();
                View.SetTextStrColorWithColorStr(ref chatBlankHead, systemMsgColor);

                var sucessCreate = "集满DNA召唤出了";
                string strHeroName = Utils.GetString(11902)
                    + heroCfg.Name + Utils.GetString(11903);
                brStr = chatBlankHead
                    + Utils.GetString(11917)
                    + Common.GetBroadcastPlayerNameColorStr()
                    + sysMsg.UsrName + "[-]" + sucessCreate
                    + Common.GetColorStringAsPinZhi(curRareity, strHeroName)
                    + Utils.GetString(11920);

                return brStr;
            }
            GameDebug.LogError("Error:Can not Find Hero From HeroCfg!");
            return string.Empty;
        }

        /// <summary>
        /// Card advance text: the name is coloured at Quality minus one and then at Quality. The
        /// header and player name are wrapped in fixed bracket colour tags, not the Common colour
        /// helpers.
        /// </summary>
        private string MakeJinJieCardStr(SysMsg sysMsg, bool isChat = false, bool isMainUiBroadcast = false)
        {
            string brStr = string.Empty;
            var heroCfg = CardsCfg.Get(sysMsg.ItemCfgId);

            if (heroCfg != null)
            {
                int curRareity = heroCfg.Quality;
                int lastRareity = curRareity - 1;
                string strHeroName = Utils.GetString(11902)
                    + heroCfg.Name + Utils.GetString(11903);
                string chatBlankHead = Utils.GetString(14403);
                
                if (isChat)
                {
                    chatBlankHead = FiveBlankChar;
                }
                if (isMainUiBroadcast)
                {
                    chatBlankHead = string.Empty;
                }

                string systemMsgColor = Common.GetBroadcastSysColorStr();
                chatBlankHead = "[48c3fc]" + chatBlankHead + "[-]";
                brStr = chatBlankHead
                    + Utils.GetString(11917)
                    + "[d8ce1a]" + sysMsg.UsrName + "[-]"
                    + Utils.GetString(11918)
                    + Common.GetColorStringAsPinZhi(lastRareity, strHeroName)
                    + Utils.GetString(11919)
                    + Common.GetColorStringAsPinZhi(curRareity, strHeroName)
                    + Utils.GetString(11920);
                return brStr;
            }
            GameDebug.LogError("Error:Can not Find Hero From HeroCfg!");
            return string.Empty;
        }

        /// <summary>
        /// Header, player name and place are each coloured, then a localized template is filled.
        /// The reward type chooses the config table and the template id.
        /// </summary>
        private string MakePickCardStr(SysMsg sysMsg, bool isChat=false, bool isMainUiBroadcast=false)
        {
            string brStr = string.Empty;
            string chatBlankHead = Utils.GetString(14403);
            if (isChat)
            {
                chatBlankHead = FiveBlankChar;
            }

            if (isMainUiBroadcast)
            {
                chatBlankHead = string.Empty;
            }

            string systemMsgColor = Common.GetBroadcastSysColorStr();
            View.SetTextStrColorWithColorStr(ref chatBlankHead, systemMsgColor);

            string showPlayerName = sysMsg.UsrName;
            string PlayerNameColor = Common.GetBroadcastPlayerNameColorStr();
            View.SetTextStrColorWithColorStr(ref showPlayerName, PlayerNameColor);

            string showPlaceName = sysMsg.Place;
            View.SetTextStrColorWithColorStr(ref showPlaceName, systemMsgColor);            
            string heroNameHead = Utils.GetString(11902);
            string heroNameTail = Utils.GetString(11903);
            string heroName = string.Empty;

            string finalMakeStr = string.Empty;
            int paramId = 0;
            int quality = 0;

            //转换spId和配置的ID， 显示对应广播字符串和参数
            switch (sysMsg.Type)
            {
                // Card rewards read the card config and use template 13141. Item rewards read the
                // equipment config and use template 13142. Coin, currency and unknown types leave
                // the template id 0, quality 0 and an empty name.
                case EnumRewardType.Card:
                    var cardCfg = CardsCfg.Get(sysMsg.ItemCfgId);
                    heroName = cardCfg.Name;
                    quality = cardCfg.Quality;
                    paramId = 13141;
                    break;
                case EnumRewardType.Item:
                    var equipCfg = CfgGenericity<EquipmentCfg>.Get(sysMsg.ItemCfgId);
                    heroName = equipCfg.Name;
                    quality = equipCfg.Quality;
                    paramId = 13142;
                    break;
                case EnumRewardType.Coin:
                    break;
                case EnumRewardType.Crrenty:
                    break;
                default:
                    GameDebug.LogError("--->ChatMgr.MakeBroadcastStr.sysMsg.Type ERROR! sysMsg.Type: " + sysMsg.Type);
                    break;
            }
            // With no name set, the name is only the head and tail text, coloured for quality 0.
            heroName = heroNameHead + heroName + heroNameTail;
            View.SetTextStrColor(ref heroName, PublicFunExt.GetPinZhiColorStrId(quality));
            // The template gets four arguments in this order: header, player name, place and item
            // name.
            finalMakeStr = Utils.GetString(paramId, chatBlankHead, showPlayerName, showPlaceName, heroName);
            return finalMakeStr;
        }

        /// <summary>
        /// Plain announcement: the coloured header followed by GongGaoString exactly as received.
        /// ShowSystemBroadcast builds messages of this type.
        /// </summary>
        private string MakeLinShiGongGaoStr(SysMsg sysMsg, bool isChat = false, bool isMainUiBroadcast = false)
        {
            string brStr = string.Empty;
            string chatBlankHead = Utils.GetString(14403);
            if (isChat)
            {
                chatBlankHead = FiveBlankChar;
            }

            if (isMainUiBroadcast)
            {
                chatBlankHead = string.Empty;
            }

            string systemMsgColor = Common.GetBroadcastSysColorStr();
            View.SetTextStrColorWithColorStr(ref chatBlankHead, systemMsgColor);
            brStr = chatBlankHead + sysMsg.GongGaoString;
            return brStr;
        }

        /// <summary>
        /// Wraps the text in a fixed bracket colour tag that ends in "[-]".
        /// </summary>
        private static string PlayerNameToColorString(string name)
        {
            return "[d8ce1a]" + name + "[-]";
        }

        /// <summary>
        /// $$ 分割符
        /// enum, value, ... ...
        /// </summary>
        public static string ParseCommonMessage(string LogInfo, out EnumLog eType)
        {
            // Input is split on "$$". The first field is the EnumLog value as an integer, and the
            // following fields depend on that type. Null or empty input, or input with no fields,
            // is logged and returns an empty string with eType left as Null.
            eType = EnumLog.Null;
            if (string.IsNullOrEmpty(LogInfo))
            {
                UnityEngine.Debug.LogError("Log Decode Error!");
                return string.Empty;
            }

            string[] sep = { "$$" };

            // RemoveEmptyEntries drops empty fields, so an empty field shifts every later field
            // one position forward.
            string[] ss = LogInfo.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            if (ss.Length == 0)
            {
                UnityEngine.Debug.LogError("Log Decode Error!");
                return string.Empty;
            }

            // index starts at the first field after the type, and each ss[index++] takes the next
            // field. For example, a ClanOfficialUp line with fields type, P, Q and 2 gives pian P
            // and peng Q. The result starts with Q, then P, then the rank text for value 2.
            int index = 1;
            eType = (EnumLog)int.Parse(ss[0]);

            switch (eType)
            {
                case EnumLog.ClanCreated:   //联盟创建
                    return PlayerNameToColorString(ss[index++]) + "创建了联盟";
                case EnumLog.ClanWarehouseLvUp:  //联盟仓库升级
                    return "联盟等级提升到了" + ss[index++] + "级";
                case EnumLog.ClanMemberJoined:     //有人加入联盟
                    return PlayerNameToColorString(ss[index++]) + "加入了联盟";
                case EnumLog.ClanOfficialUp:
                    string pian = PlayerNameToColorString(ss[index++]);
                    string peng = PlayerNameToColorString(ss[index++]);
                    EnumClanOfficial eco = (EnumClanOfficial)int.Parse(ss[index++]);
                    return peng + "被" + pian + "提拔为" + View.RankToColorString(eco);
                case EnumLog.ClanOfficialDown:
                    string pian2 = PlayerNameToColorString(ss[index++]);
                    string peng2 = PlayerNameToColorString(ss[index++]);
                    EnumClanOfficial eco2 = (EnumClanOfficial)int.Parse(ss[index++]);
                    return peng2 + "被" + pian2 + "贬为" + View.RankToColorString(eco2);
                case EnumLog.ClanMemberLeft:       //有人退出联盟
                    // This type's fields come in the order rank, then name; only the name appears
                    // in the text.
                    EnumClanOfficial eco3 = (EnumClanOfficial)int.Parse(ss[index++]);
                    return PlayerNameToColorString(ss[index++]) + "退出了联盟";
                case EnumLog.ClanLeaderKickout:    //会长踢人
                    return PlayerNameToColorString(ss[index++]) + "把" + PlayerNameToColorString(ss[index++]) + "踢了";
                case EnumLog.ClanLeaderTransfermembership://会长转让
                    return PlayerNameToColorString(ss[index++]) + "转让会长给" + PlayerNameToColorString(ss[index++]);
                case EnumLog.ClanLeaderAutoTransfer: //会长自动转让
                    return PlayerNameToColorString(ss[index++]) + "离线时间过长，自动转让会长给" + PlayerNameToColorString(ss[index++]);
                case EnumLog.ClanStrongholdUpdateOfficial:
                    int sid = int.Parse(ss[index++]);
                    // The stronghold field is offset by one before the config lookup, so field "0"
                    // reads config id 1. A faction of 1 selects the first name, and any other
                    // value selects the second.
                    string strCity = CfgGenericity<CClanStrongholdCfg>.Get(sid + 1).Name;
                    int faction = int.Parse(ss[index++]);
                    string strFaction = faction == 1 ? "正义联盟" : "复仇联盟";
                    return PlayerNameToColorString(string.Format("【{0}】已被【{1}】占领", strCity, strFaction));
                case EnumLog.FriendMarrAccept:
                    return ss[index++] + "接受了你的结婚请求，恭喜你，请去好友系统 — 婚礼殿堂查看。";
                case EnumLog.FriendMarrEnd:
                    return ss[index++] + "与" + ss[index++] + "步入婚礼殿堂结为夫妻，恭喜他们！";
                case EnumLog.FriendMarrRefuse:
                    return ss[index++] + "拒绝了你的结婚请求，很遗憾！";
                // Any other type returns a fixed non-empty text, so OnSCommonMessage still passes
                // it on to ShowCommonMessage.
                default:
                    return "Vaild Log";
            }
        }

        /// <summary>
        /// TimeWrite goes to the DateTime(long) constructor, which reads it as ticks. An empty
        /// parse result stops processing here.
        /// </summary>
        private void OnSCommonMessage(SCommonMessage msg)
        {
            DateTime dt = new DateTime(msg.LogInfo.TimeWrite);
            EnumLog el;
            string strLogInfo = ParseCommonMessage(msg.LogInfo.Item, out el);
            if (strLogInfo == string.Empty)
            {
                return;
            }
            ShowCommonMessage(el, dt, strLogInfo);
        }

        /// <summary>
        /// Only FriendMarrEnd produces visible output. Null and stronghold updates are ignored
        /// without output, and every other type is logged as not handled.
        /// </summary>
        public void ShowCommonMessage(EnumLog eType, DateTime dt, string LogInfo)
        {
            switch (eType)
            {
                case EnumLog.Null:
                    break;
                case EnumLog.ClanStrongholdUpdateOfficial:
                    break;
                case EnumLog.FriendMarrEnd:
                    {
                        ShowSystemBroadcast(LogInfo);
                        break;
                    }
                default:
                    UnityEngine.Debug.LogError("未处理该消息显示");
                    break;
            }
        }

        /// <summary>
        /// Wraps the text as a System chat message of type LinShiGongGao and feeds it through
        /// OnSChatDataRecv. It is therefore stored in PublicDatas, queued, shown as a broadcast and
        /// raised through OnSChatData, the same path that server system messages take.
        /// </summary>
        private void ShowSystemBroadcast(string strInfo)
        {
            SChatData msgTemp = new SChatData();
            msgTemp.Type = EnumChatType.System;
            msgTemp.FromName = "系统"; 
            msgTemp.SysMsg = new SysMsg();
            msgTemp.SysMsg.ItemCfgId = 0;
            msgTemp.SysMsg.Place = string.Empty;
            msgTemp.SysMsg.Type = default(EnumRewardType);
            msgTemp.SysMsg.UsrName = string.Empty;
            msgTemp.SysMsg.GongGaoString = strInfo;
            msgTemp.SysMsg.MsgType = SysMsgType.LinShiGongGao;
            OnSChatDataRecv(msgTemp);
        }
    }
}
