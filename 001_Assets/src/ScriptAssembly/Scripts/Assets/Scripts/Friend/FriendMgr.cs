/*
 * Keeps the client's copy of the friend list and the pending incoming friend requests, and sends
 * the friend-related commands to the server. Init subscribes one handler per server message type.
 * Each handler updates _friends, _friendsAsk or _idList and then raises a matching public event so
 * UI code can redraw from the updated lists. The outgoing methods only build a proto, wrap it in a
 * command and send it through OnlineMgr.Ins; local state changes only when the reply message
 * arrives. The auto-request flag is read from PlayerPrefs in Init and written back in Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Friend;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using CAddFriend = Assets.Scripts.NetMsg.Friend.CAddFriend;
using CAgreeFriend = Assets.Scripts.NetMsg.Friend.CAgreeFriend;
using CCanChallenge = Assets.Scripts.NetMsg.Friend.CCanChallenge;
using CDelFriend = Assets.Scripts.NetMsg.Friend.CDelFriend;
using CFriendGetJunLing = Assets.Scripts.NetMsg.Friend.CFriendGetJunLing;
using CSearchFriend = Assets.Scripts.NetMsg.Friend.CSearchFriend;
using CSendJunLing = Assets.Scripts.NetMsg.Friend.CSendJunLing;
using SAddFriend = GameServer.Proto.Protocol.Friends.SAddFriend;
using SAgreeFriend = GameServer.Proto.Protocol.Friends.SAgreeFriend;
using SAllFriendsInfo = GameServer.Proto.Protocol.Friends.SAllFriendsInfo;
using SAsyncRecvJunLing = GameServer.Proto.Protocol.Friends.SAsyncRecvJunLing;
using SCanChallenge = GameServer.Proto.Protocol.Friends.SCanChallenge;
using SDelFriend = GameServer.Proto.Protocol.Friends.SDelFriend;
using SFriendAsk = GameServer.Proto.Protocol.Friends.SFriendAsk;
using SFriendGetJunLing = GameServer.Proto.Protocol.Friends.SFriendGetJunLing;
using SFriendStatusChange = GameServer.Proto.Protocol.Friends.SFriendStatusChange;
using SNewFriend = GameServer.Proto.Protocol.Friends.SNewFriend;
using SRemoveFriends = GameServer.Proto.Protocol.Friends.SRemoveFriends;
using SSearchFriend = GameServer.Proto.Protocol.Friends.SSearchFriend;
using SSendJunLing = GameServer.Proto.Protocol.Friends.SSendJunLing;

namespace Assets.Scripts.Friend
{
    public class FriendMgr : Singleton<FriendMgr>
    {
        /// <summary>
        /// Ids of current friends, kept in step with _friends.Friends by every handler that adds or
        /// removes a friend, so IsFriend can answer with a plain Contains on longs.
        /// </summary>
        private readonly List<long> _idList = new List<long>();
        /// <summary>
        /// Starts with an empty list so the getters and handlers work before the first
        /// SAllFriendsInfo arrives; OnSAllFriendsInfo later swaps in the message's own list object.
        /// </summary>
        private SAllFriendsInfo _friends = new SAllFriendsInfo{Friends = new List<SFriend>()};
        /// <summary>
        /// Pending incoming requests. OnSFriendAsk merges into it by id, and OnSAgreeFriend removes
        /// each id it has handled, whether the request was accepted or refused.
        /// </summary>
        private readonly SFriendAsk _friendsAsk = new SFriendAsk { Friends = new List<SFriend>() };
        /// <summary>
        /// When set, CheckAndSendFriendRequest sends a request to the battle ally. The value
        /// persists across sessions through PlayerPrefs.
        /// </summary>
        public bool IsAutoSendFriendRequest;

        public List<SFriend> AllFriends {get { return _friends.Friends; }}
        /// <summary>
        /// Stays 0 until a full SAllFriendsInfo has been handled.
        /// </summary>
        public int FriendsMax { get { return _friends.MaxFriends; } }

        public List<SFriend> AllFriendsAsk {get { return _friendsAsk.Friends; }}

        public List<SFriend> AllFriendsAskSort
        {
            get
            {
                // Sorts by IsOnline descending, then by Power descending. For example, two entries
                // with equal IsOnline and Power 100 and 500 come out as 500 then 100. ToList
                // builds a new list on every read, but it holds the same SFriend objects, so later
                // field updates show through while the order stays fixed.
                var result =
                    AllFriendsAsk.OrderByDescending(t => t.IsOnline)
                                 .ThenByDescending(s => s.Power);
                return result.ToList();
            }
        }

        public List<SFriend> FriendSort
        {
            get
            {
                var result =
                  AllFriends.OrderByDescending(t => t.IsOnline)
                                 .ThenByDescending(s => s.Power);
                return result.ToList();
            }
        }
        /// <summary>
        /// 每日领取君令上限
        /// </summary>
        public static int MaxRecvJunLing
        {
            get
            {
                // Scans the reset config on every read and falls back to a cap of 3 when no
                // FriendGetJunLingCount entry exists.
                var config = CfgGenericity<RoleResetsCfg>.GetAllList().Find(s => s.Type == EnumResetType.FriendGetJunLingCount);
               
                return  config == null ? 3 : config.DefaultVal;
            }
        }

        /// <summary>
        /// 已领取君令次数
        /// </summary>
        public int RecvedJunLingNum
        {
            get
            {
                // Derived as cap minus the role's ChongZhi[19] value. For example, a cap of 3 with
                // a stored value of 1 gives 2 already received.
                return MaxRecvJunLing - Singleton<RoleMgr>.Instance.ChongZhi[19];
            }
        }

        public IEnumerable<SFriend> SendList()
        {
            // Lazy query, evaluated each time it is enumerated. It keeps only friends with
            // CanRecvJunLing set. OrderBy(IsRecv == false) puts IsRecv == true friends first,
            // because false sorts before true, and online state breaks ties. Friends cleared by
            // OnSSendJunLingRecv drop out of later enumerations.
            return
              _friends.Friends.Where(s => s.CanRecvJunLing)
                            .OrderBy(listsort => listsort.IsRecv == false)
                            .ThenByDescending(listsort => listsort.IsOnline);
        }

        public void Init()
        {
            // Init must run only once per instance: each call adds every handler again, and each
            // message would then be processed once per call.
            MsgEx<SAddFriend>.handler += OnSAddFriend;
            MsgEx<SAgreeFriend>.handler += OnSAgreeFriend;
            MsgEx<SAllFriendsInfo>.handler += OnSAllFriendsInfo;
            MsgEx<SDelFriend>.handler += OnSDelFriend;
            MsgEx<SFriendAsk>.handler += OnSFriendAsk;
            MsgEx<SSearchFriend>.handler += OnSSearchFriend;
            MsgEx<SFriendStatusChange>.handler += OnSFriendStatusChange;
            MsgEx<SNewFriend>.handler += OnSNewFriend;
            MsgEx<SRemoveFriends>.handler += OnSRemoveFriends;
            MsgEx<SSendJunLing>.handler += OnSSendJunLingRecv;
            MsgEx<SFriendGetJunLing>.handler += OnSFriendGetJunLing;
            MsgEx<SAsyncRecvJunLing>.handler += OnSAsyncRecvJunLingRecv;
            MsgEx<SCanChallenge>.handler += OnSCanChallengeRecv;
            IsAutoSendFriendRequest = false;
            // bool.Parse accepts the "True"/"False" text that Release writes with bool.ToString; a
            // stored value of any other text throws a FormatException here.
            IsAutoSendFriendRequest = (PlayerPrefs.HasKey("IsAutoSendFriendRequest") &&
               bool.Parse(PlayerPrefs.GetString("IsAutoSendFriendRequest")));
        }

        private void OnSCanChallengeRecv(SCanChallenge msg)
        {
            if (OnSCanChallenge != null)
            {
                OnSCanChallenge(msg);
            }
        }

        private void OnSSendJunLingRecv(SSendJunLing msg)
        {
            // The listed friends are marked only on success, and ids not in the list are skipped.
            // Subscribers are notified on failure as well.
            if (msg.IsSuccess)
            {
                msg.Ids.ForEach(s =>
                {
                    var friend = _friends.Friends.Find(q => q.Id == s);
                    if (friend != null)
                    {
                        friend.CanRecvJunLing = false;
                    }
                });
            }
            if (OnSSendJunLing != null)
            {
                OnSSendJunLing(msg);
            }
        }

        private void OnSFriendGetJunLing(SFriendGetJunLing msg)
        {
            if (msg.IsSuccess)
            {
                msg.Ids.ForEach(s =>
                {
                    var friend = _friends.Friends.Find(q => q.Id == s);
                    if (friend != null)
                    {
                        // Marks the token as already collected. This is the state that
                        // OnSAsyncRecvJunLingRecv sets back to StateCanGet.
                        friend.IsGet = EnumFriendGetState.StateGeted;
                    }
                });
            }

            if (OnSFriendGetJunLingEven != null)
            {
                OnSFriendGetJunLingEven(msg);
            }
        }

        private void OnSAsyncRecvJunLingRecv(SAsyncRecvJunLing msg)
        {
            // A friend has sent a token to this player. Setting IsRecv moves that friend toward
            // the front of SendList, and IsGet makes the token collectable. Unknown ids still
            // raise the event.
            var friend = _friends.Friends.Find(s => s.Id == msg.Id);
            if (friend != null)
            {
                friend.IsRecv = true;
                friend.IsGet = EnumFriendGetState.StateCanGet;
            }
            if (OnSAsyncRecvJunLing != null)
            {
                OnSAsyncRecvJunLing(msg);
            }
        }
        private void OnSNewFriend(SNewFriend msg)
        {
            // A friend who is already listed causes the whole message to be ignored: no event is
            // raised and no tip is shown.
            if (_friends.Friends.Exists(s => s.Id == msg.Friend.Id))
            {
                return;
            }
            // Only an accepted request adds the friend. A refusal still raises SNewFriendEvent and
            // shows the refused tip below.
            if (msg.IsAgree)
            {
                _friends.Friends.Add(msg.Friend);
                if (!_idList.Contains(msg.Friend.Id)) _idList.Add(msg.Friend.Id);
            }
            if (SNewFriendEvent != null)
            {
                SNewFriendEvent(msg);
            }

            if (msg.Friend != null)
            {
                if (msg.IsAgree)
                {
                    Common.ShowSmallTips(Common.GetFriendAddInfoStr(new FriendAddInfo { FriendName = msg.Friend.Name, IsAdded = true }));
                }
                else
                {
                    Common.ShowSmallTips(Common.GetFriendAddInfoStr(new FriendAddInfo { FriendName = msg.Friend.Name, IsRefused = true }));
                }
            }
        }

        private void OnSAddFriend(SAddFriend msg)
        {
            // Raised before the result is checked, so subscribers also see failed requests. The
            // success alert is suppressed while a battle is running.
            if (SAddFriendEvent != null)
            {
                SAddFriendEvent(msg);
            }
            if (msg.Result)
            {
                if (!Singleton<BattleMgr>.Instance.IsBattleStarted())
                    AlertBox.Show(Utils.GetString(StringsConst.FRIEND_REQUEST_SEND_OK), 54, 54, 54, 255);
            }
        }

        private void OnSAgreeFriend(SAgreeFriend msg)
        {
            // For each detail, the friend is added when the request was accepted and the friend is
            // not already listed. The matching pending request is removed in every case.
            Action<AgreeDetail> agreeDetailAction = s =>
                   {

                       if (s.IsAgree && !_friends.Friends.Exists(d => d.Id == s.Friend.Id))
                       {
                           _friends.Friends.Add(s.Friend);
                           if (!_idList.Contains(s.Friend.Id))
                           {
                               _idList.Add(s.Friend.Id);
                           }
                       }
                       _friendsAsk.Friends.RemoveAll(t => t.Id == s.Friend.Id);
                   };
            if (msg.Details != null)
            {
                msg.Details.ForEach(agreeDetailAction);
            }

            // When Details is null, nothing changes and no event is raised. An empty list logs an
            // error but still raises SAgreeFriendEvent.
            if (msg.Details != null)
            {
                if (msg.Details.Count <= 0)
                {
                    GameDebug.LogError("--->FriendMgr.OnSAgreeFriend ERROR! msg.Details.Count <= 0");
                }
                if (SAgreeFriendEvent != null)
                {
                    SAgreeFriendEvent(msg);
                }
            }
            else
            {
                GameDebug.LogError("错误:没同意任何人!");
            }
        }

        public void OnSAllFriendsInfo(SAllFriendsInfo msg)
        {
            if (msg.Friends != null)
            {
                // Stores the message's list object itself, so later handler edits change that
                // object. _idList is rebuilt from scratch so it matches the new list exactly. When
                // Friends is null, the old list is kept, but MaxFriends is still overwritten.
                _friends.Friends = msg.Friends;
                _idList.Clear();
                foreach (var each in _friends.Friends)
                {
                    _idList.Add(each.Id);
                }
            }
            _friends.MaxFriends = msg.MaxFriends;
            if (SAllFriendsInfoEvent != null)
            {
                SAllFriendsInfoEvent(msg);
            }
        }

        void OnSDelFriend(SDelFriend msg)
        {
            // Removing an id that is not present changes nothing, and the event still fires.
            _friends.Friends.RemoveAll(s => s.Id == msg.Id);
            _idList.RemoveAll(id => id == msg.Id);

            if (SDelFriendEvent != null)
            {
                SDelFriendEvent(msg);
            }
        }

        public void OnSFriendAsk(SFriendAsk msg)
        {
            if (msg.Friends != null)
            {
                // Merges rather than replaces. An entry already pending keeps its old data, and
                // the request is not refreshed from the new message.
                msg.Friends.ForEach(s =>
                {
                    if (_friendsAsk.Friends.Exists(t => t.Id == s.Id) == false)
                    {
                        _friendsAsk.Friends.Add(s);
                    }
                });
            }
            if (SFriendAskEvent != null)
            {
                SFriendAskEvent(msg);
            }
        }

        void OnSSearchFriend(SSearchFriend msg)
        {
            if (SSearchFriendEvent != null)
            {
                SSearchFriendEvent(msg);
            }
        }

        private void OnSFriendStatusChange(SFriendStatusChange msg)
        {
            // Updates apply only to friends already listed; unknown ids return silently with no
            // event. Fields are copied into the existing object rather than replacing it, so lists
            // and snapshots that hold the object see the new values.
            var info = _friends.Friends.Find(s => s.Id == msg.Friend.Id);
            if (info == null)
            {
                return;
            }
            info.Avatar = msg.Friend.Avatar;
            info.CanRecvJunLing = msg.Friend.CanRecvJunLing;
            info.IsOnline = msg.Friend.IsOnline;
            info.IsRecv = msg.Friend.IsRecv;
            info.IsGet = msg.Friend.IsGet;
            info.JjcPoints = msg.Friend.JjcPoints;
            info.Level = msg.Friend.Level;
            info.LogoutTime = msg.Friend.LogoutTime;
            info.Name = msg.Friend.Name;
            info.Power = msg.Friend.Power;
            info.Sex = msg.Friend.Sex;
            info.VipLv = msg.Friend.VipLv;
            info.MarriageUserID = msg.Friend.MarriageUserID;
            info.ProposalUserID = msg.Friend.ProposalUserID;

            if (SFriendStatusChangeEvent != null)
            {
                SFriendStatusChangeEvent(msg);
            }
        }

        void OnSRemoveFriends(SRemoveFriends msg)
        {
            // A null id list returns early, so SRemoveFriendsEvent is not raised.
            if (msg.Ids == null)
            {
                return;
            }
            msg.Ids.ForEach(s =>
            {
                 _friends.Friends.RemoveAll(t => t.Id == s);
                 _idList.RemoveAll(id => id == s);
            });
            if (SRemoveFriendsEvent != null)
            {
                SRemoveFriendsEvent(msg);
            }
        }

        /// <summary>
        /// Like the other send methods, this leaves local state unchanged; OnSAddFriend handles the
        /// reply.
        /// </summary>
        public void AddFriend(long id)
        {
            var cmd = new CAddFriend();
            cmd.SetData(new GameServer.Proto.Protocol.Friends.CAddFriend { Id = id });
            OnlineMgr.Ins.Send(cmd);
        }

        public void DelFriend(long id)
        {
            var cmd = new CDelFriend();
            cmd.SetData(new GameServer.Proto.Protocol.Friends.CDelFriend { Id = id });
            OnlineMgr.Ins.Send(cmd);
        }

        public void AgreeFriend(long id, bool isAgree = true)
        {
            var cmd = new CAgreeFriend();
            var c_msg = new GameServer.Proto.Protocol.Friends.CAgreeFriend
            {
                Infos = new List<AgreeInfo>()
            };
            c_msg.Infos.Add(new AgreeInfo { Id = id, IsAgree = isAgree });
            cmd.SetData(c_msg);
            OnlineMgr.Ins.Send(cmd);
        }

        /// <summary>
        /// Sends one command per pending request. AgreeFriendList batches all ids into a single
        /// command instead. The loop enumerates _friendsAsk.Friends directly, and that list is
        /// pruned only when SAgreeFriend replies are handled.
        /// </summary>
        public void AutoAllAgree(bool isAgree = true)
        {
            foreach (var each in AllFriendsAsk)
            {
                var cmd = new CAgreeFriend();
                var c_msg = new GameServer.Proto.Protocol.Friends.CAgreeFriend
                {
                    Infos = new List<AgreeInfo>()
                };
                c_msg.Infos.Add(new AgreeInfo { Id = each.Id, IsAgree = isAgree });
                cmd.SetData(c_msg);
                OnlineMgr.Ins.Send(cmd);
            }
        }

        public void AgreeFriendList(List<long> idList,bool isAgree = true)
        {
            var cmd = new CAgreeFriend();
            var c_msg = new GameServer.Proto.Protocol.Friends.CAgreeFriend
            {
                Infos = new List<AgreeInfo>()
            };
            // An empty idList still sends a command that contains no entries.
            foreach (var each in idList)
            {
                c_msg.Infos.Add(new AgreeInfo { Id = each, IsAgree = isAgree });
            }
            cmd.SetData(c_msg);
            OnlineMgr.Ins.Send(cmd);
        }

        public void SearchFriend(long id)
        {
            var cmd = new CSearchFriend();
            cmd.SetData(new GameServer.Proto.Protocol.Friends.CSearchFriend { Id = id });
            OnlineMgr.Ins.Send(cmd);
        }

        public void FriendJunLing(List<long> ids)
        {
            var cmd = new CSendJunLing();
            // The caller's list object is placed in the message as is, without copying it.
            cmd.SetData(new GameServer.Proto.Protocol.Friends.CSendJunLing() { Ids = ids });
            OnlineMgr.Ins.Send(cmd);
        }

        public void FriendGetJunLing(List<long> ids)
        {
            var cmd = new CFriendGetJunLing();
            cmd.SetData(new GameServer.Proto.Protocol.Friends.CFriendGetJunLing() {Ids = ids});
            OnlineMgr.Ins.Send(cmd);
        }

        public bool IsFriend(long id)
        {
            // Correct only while _idList is kept in step with _friends.Friends by the handlers
            // above.
            bool result = _idList.Contains(id);
            return result;
        }

        /// <summary>
        /// The events below are raised from the message handlers, after local state has been
        /// updated, except SAddFriendEvent, which carries no state change.
        /// </summary>
        public event Action<SAddFriend> SAddFriendEvent;

        public event Action<SAgreeFriend> SAgreeFriendEvent;

        public event Action<SAllFriendsInfo> SAllFriendsInfoEvent;

        public event Action<SDelFriend> SDelFriendEvent;

        public event Action<SFriendAsk> SFriendAskEvent;

        public event Action<SSearchFriend> SSearchFriendEvent;

        public event Action<SFriendStatusChange> SFriendStatusChangeEvent;

        public event Action<SRemoveFriends> SRemoveFriendsEvent;

        public event Action<SNewFriend> SNewFriendEvent;

        public event Action<SCanChallenge> OnSCanChallenge;

        public event Action<SSendJunLing> OnSSendJunLing;

        public event Action<SFriendGetJunLing> OnSFriendGetJunLingEven;

        public event Action<SAsyncRecvJunLing> OnSAsyncRecvJunLing;

        public void CanChallenge(long id)
        {
            // Sets Data directly instead of calling SetData as the other send methods do.
            var cmd = new CCanChallenge(){ Data = new GameServer.Proto.Protocol.Friends.CCanChallenge() {Id = id}};
            OnlineMgr.Ins.Send(cmd);
        }

        /// <summary>
        /// Declared with new, so this version runs only when called through a FriendMgr-typed
        /// reference; a call through the base type runs the base Release instead. Save writes the
        /// prefs to disk so the flag survives a restart.
        /// </summary>
        public new void Release()
        {
            PlayerPrefs.DeleteKey("IsAutoSendFriendRequest");
            PlayerPrefs.SetString("IsAutoSendFriendRequest", IsAutoSendFriendRequest.ToString());
            PlayerPrefs.Save();
        }

        public void CheckAndSendFriendRequest()
        {
            // Handles the ally from the last battle. An ally who is already a friend is cleared. A
            // non-friend is sent a request only when the auto flag is on and the list is below the
            // cap. Otherwise FriendAmry is kept, so a later call can retry.
            if (Singleton<BattleMgr>.Instance.FriendAmry != null)
            {
                if (Singleton<BattleMgr>.Instance.FriendAmry.IsFirend == false)
                {
                    // For example, 49 friends with a cap of 50 sends the request, while 50 friends
                    // does not. Before the first SAllFriendsInfo arrives, the cap is 0, so no
                    // request is ever sent.
                    if (Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest &&
                        Singleton<FriendMgr>.Instance.AllFriends.Count < Singleton<FriendMgr>.Instance.FriendsMax)
                    {
                        Singleton<FriendMgr>.Instance.AddFriend(Singleton<BattleMgr>.Instance.FriendAmry.RoleId);
                        Singleton<BattleMgr>.Instance.FriendAmry = null;
                    }
                }
                else
                {
                    Singleton<BattleMgr>.Instance.FriendAmry = null;
                }
            }
        }

        /// <summary>
        /// Fills a friend row whose children follow the paths used below: PlayerIcon,
        /// Level/txt_Level, Vip/txt_Vip, Male and Female. The avatar sprite is looked up in
        /// AvatarCfg by info.Avatar.
        /// </summary>
        public static void LoadFriendIcon(UnityEngine.GameObject tab, SFriend info)
        {
            var sp_icon = tab.transform.FindChild("PlayerIcon").GetComponent<UISprite>();

            var txt_level = tab.FindChildGameObject("Level/txt_Level");

            var txt_vip = tab.FindChildGameObject("Vip/txt_Vip");

            var male = tab.FindChildGameObject("Male");

            var female = tab.FindChildGameObject("Female");

            var avatarCfg = CfgGenericity<AvatarCfg>.Get(info.Avatar);

            View.SetUiSpriteName(sp_icon, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            var lbl = txt_vip.GetComponent<UILabel>();
            lbl.text = info.VipLv.ToString();

            var lba = txt_level.GetComponent<UILabel>();
            lba.text = info.Level.ToString();

            // Exactly one of the two gender objects is shown: Male when Sex is true, Female when
            // it is false.
            male.SetActive(info.Sex);
            female.SetActive(!info.Sex);
        }
    }
}
