/*
 * Keeps the client's copy of the player's marriage state in sync with the server and sends the
 * player's marriage requests. Init subscribes one handler per server message type; each handler
 * copies the message's fields into the properties and then updates the UI through alerts, the
 * optional Action callbacks and the wedding hall view. Several handlers compare the local role id
 * with the message's SourID or TargetID, because the same message type reaches both parties and
 * each side maps the fields differently. UpdateAddPro turns the summed love points into a level
 * and pushes it to every hero, and it runs after most state changes.
 */
namespace Assets.Scripts.FriendShipMgr
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using cfg;
    using Assets.Scripts;
    using Assets.Scripts.Avatar;
    using Assets.Scripts.Equipment;
    using Assets.Scripts.Friend;
    using Assets.Scripts.MsgAlert;
    using Assets.Scripts.NetMsg;
    using Assets.Scripts.NetMsg.Online;
    using Assets.Scripts.Role;
    using Assets.Scripts.UI;
    using GameServer.Proto.Protocol;
    using GameServer.Proto.Protocol.Friends;
    using UnityEngine;
    using SFriendShipAllData = GameServer.Proto.Protocol.SFriendShipAllData;
    using SFriendShipDivorce = GameServer.Proto.Protocol.SFriendShipDivorce;
    using SFriendShipProposal = GameServer.Proto.Protocol.SFriendShipProposal;
    using SFriendShipProposalAgree = GameServer.Proto.Protocol.SFriendShipProposalAgree;
    using SFriendShipProposalReject = GameServer.Proto.Protocol.SFriendShipProposalReject;
    using SFriendShipRefresh = GameServer.Proto.Protocol.SFriendShipRefresh;
    using SFriendShipSendGift = GameServer.Proto.Protocol.SFriendShipSendGift;
    using SFriendShipUpdateLovePoint = GameServer.Proto.Protocol.SFriendShipUpdateLovePoint;
    
    public class FriendShipMgr : Singleton<FriendShipMgr>
    {
        /// <summary>
        /// Pending incoming proposals, keyed by the proposing role's id with the target id as
        /// value; replaced wholesale by the full-data message.
        /// </summary>
        public Dictionary<long, long> QuestList;
        private int _LovePointFriendShip;
        /// <summary>
        /// Optional UI callbacks; each is invoked only after the matching handler has already
        /// updated the state, so listeners read fresh values.
        /// </summary>
        public Action ActionProposalNotify;
        public Action ActionAcceptProposalNotify;
        public Action ActionRejectProposalNotify;
        public Action ActionSendGiftNotify;
        public Action ActionDivorceNofity;
        public Action ActionRequestListChangeNotify;
        public Action ActionNotifyRedDotTipChange;

        /// <summary>
        /// Must run once before any friendship message arrives: it creates QuestList and adds each
        /// handler with +=, so a second call would subscribe every handler again and each message
        /// would be handled twice.
        /// </summary>
        public void Init()
        {
            this.QuestList = new Dictionary<long, long>();
            MsgEx<SFriendShipAllData>.handler += new MsgEx<SFriendShipAllData>.Handler(this.OnSFriendShipAllData);
            MsgEx<SFriendShipProposal>.handler += new MsgEx<SFriendShipProposal>.Handler(this.OnSFriendShipProposal);
            MsgEx<SFriendShipProposalAgree>.handler += new MsgEx<SFriendShipProposalAgree>.Handler(this.OnSFriendShipProposalAgree);
            MsgEx<SFriendShipProposalReject>.handler += new MsgEx<SFriendShipProposalReject>.Handler(this.OnSFriendShipProposalReject);
            MsgEx<SFriendShipSendGift>.handler += new MsgEx<SFriendShipSendGift>.Handler(this.OnSFriendShipSendGift);
            MsgEx<SFriendShipUpdateLovePoint>.handler += new MsgEx<SFriendShipUpdateLovePoint>.Handler(this.OnSFriendShipUpdateLovePoint);
            MsgEx<SFriendShipRefresh>.handler += new MsgEx<SFriendShipRefresh>.Handler(this.OnSFriendShipRefresh);
            MsgEx<SFriendShipDivorce>.handler += new MsgEx<SFriendShipDivorce>.Handler(this.OnSFriendShipDivorce);
        }

        /// <summary>
        /// Full snapshot from the server: every field is overwritten, including the QuestList
        /// reference, so a dictionary created by Init is dropped in favour of the message's one.
        /// </summary>
        public void OnSFriendShipAllData(SFriendShipAllData msg)
        {
            this.FriendShipID = msg.FriendShipID;
            this.LastSendGiftTime = msg.LastSendGiftTime;
            this.LovePointSelf = msg.LovePointSelf;
            this.State = msg.State;
            this.CurStateTime = msg.CurStateTime;
            this.LastProposalID = msg.LastProposalID;
            this.QuestList = msg.QuestList;
            this.LovePointTarget = msg.LovePointTarget;
            // Level is recomputed only after both love point fields are set, since it depends on
            // their sum and on FriendShipID.
            this.UpdateAddPro();
            if (this.ActionNotifyRedDotTipChange != null)
            {
                this.ActionNotifyRedDotTipChange();
            }
        }

        /// <summary>
        /// Sent to both partners; on success both clear FriendShipID and return to Single with the
        /// server's time.
        /// </summary>
        public void OnSFriendShipDivorce(SFriendShipDivorce msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("离婚失败", 0x36, 0x36, 0x36, 0xff);
            }
            else
            {
                this.FriendShipID = 0L;
                this.State = GameServer.Proto.Public.EnumFriendShipState.EnumFriendShipState_Single;
                this.CurStateTime = msg.Time;
                // The role that started the divorce gets the callback; the other partner only gets
                // its hall view redrawn.
                if (RoleMgr.Instance.RoleId == msg.SourID)
                {
                    AlertBox.Show("离婚成功", 0x36, 0x36, 0x36, 0xff);
                    if (this.ActionDivorceNofity != null)
                    {
                        this.ActionDivorceNofity();
                    }
                }
                else
                {
                    AlertBox.Show("你已被离婚", 0x36, 0x36, 0x36, 0xff);
                    this.UpdateUIWeddingHall();
                }
                // FriendShipID is already 0 here, so UpdateAddPro drops the level to 0 and pushes
                // that to every hero.
                AvatarMgr.Instance.RestoreCommonAvator();
                this.UpdateAddPro();
            }
        }

        /// <summary>
        /// Reaches both proposer and target; both move to the Proposaling state with the proposal
        /// time.
        /// </summary>
        public void OnSFriendShipProposal(SFriendShipProposal msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("求婚请求发送失败", 0x36, 0x36, 0x36, 0xff);
            }
            else
            {
                this.State = GameServer.Proto.Public.EnumFriendShipState.EnumFriendShipState_Proposaling;
                this.CurStateTime = msg.ProposalTime;
                if (RoleMgr.Instance.RoleId == msg.SourID)
                {
                    // Only the proposer remembers whom it asked.
                    this.LastProposalID = msg.TargetID;
                    AlertBox.Show("结婚请求发送成功，等待对方接受", 0x36, 0x36, 0x36, 0xff);
                    if (this.ActionProposalNotify != null)
                    {
                        this.ActionProposalNotify();
                    }
                }
                else
                {
                    // The target records the proposer; Dictionary.Add throws if this proposer id
                    // is already present, so one pending proposal per sender is assumed.
                    this.QuestList.Add(msg.SourID, msg.TargetID);
                    if (this.ActionRequestListChangeNotify != null)
                    {
                        this.ActionRequestListChangeNotify();
                    }
                    AlertBox.Show("收到结婚请求", 0x36, 0x36, 0x36, 0xff);
                    if (this.ActionNotifyRedDotTipChange != null)
                    {
                        this.ActionNotifyRedDotTipChange();
                    }
                }
            }
        }

        /// <summary>
        /// On success both sides become Mated. The branch taken depends on whether the local role
        /// is the message's TargetID or not, and the two branches swap which love point field is
        /// stored as self.
        /// </summary>
        public void OnSFriendShipProposalAgree(SFriendShipProposalAgree msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("接受失败", 0x36, 0x36, 0x36, 0xff);
            }
            else
            {
                this.State = GameServer.Proto.Public.EnumFriendShipState.EnumFriendShipState_Mated;
                this.CurStateTime = msg.CurStateTime;
                if (RoleMgr.Instance.RoleId == msg.TargetID)
                {
                    this.FriendShipID = msg.SourID;
                    this.LovePointSelf = msg.LovePointSour;
                    this.LovePointTarget = msg.LovePointTarget;
                    // Looks up the partner's name for the alert; if the partner is not in the
                    // friend list, the error is logged and the level update and hall refresh are
                    // skipped, although state and FriendShipID were already set above.
                    SFriend sFriend = FriendMgr.Instance.AllFriends.FirstOrDefault<SFriend>(s => s.Id == msg.SourID);
                    if (sFriend == null)
                    {
                        Debug.LogError("wrong friend id");
                    }
                    else
                    {
                        AlertBox.Show(string.Format("你的求婚被好友{0}接受", sFriend.Name), 0x36, 0x36, 0x36, 0xff);
                        this.UpdateAddPro();
                        this.UpdateUIWeddingHall();
                    }
                }
                else
                {
                    this.FriendShipID = msg.TargetID;
                    this.LovePointSelf = msg.LovePointTarget;
                    this.LovePointTarget = msg.LovePointSour;
                    this.UpdateAddPro();
                    AlertBox.Show("接受成功", 0x36, 0x36, 0x36, 0xff);
                    if (this.ActionAcceptProposalNotify != null)
                    {
                        this.ActionAcceptProposalNotify();
                    }
                }
            }
        }

        /// <summary>
        /// On success both sides drop back to Single and clear the proposal time and last proposal
        /// id.
        /// </summary>
        public void OnSFriendShipProposalReject(SFriendShipProposalReject msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("拒绝失败", 0x36, 0x36, 0x36, 0xff);
            }
            else
            {
                this.State = GameServer.Proto.Public.EnumFriendShipState.EnumFriendShipState_Single;
                this.CurStateTime = 0L;
                this.LastProposalID = 0L;
                // When the local role is the TargetID, it is told by name whose proposal this was
                // and the hall is redrawn.
                if (RoleMgr.Instance.RoleId == msg.TargetID)
                {
                    SFriend sFriend = FriendMgr.Instance.AllFriends.FirstOrDefault<SFriend>(s => s.Id == msg.SourID);
                    if (sFriend == null)
                    {
                        Debug.LogError("wrong friend id");
                    }
                    else
                    {
                        AlertBox.Show(string.Format("你的求婚被好友{0}拒绝", sFriend.Name), 0x36, 0x36, 0x36, 0xff);
                        this.UpdateUIWeddingHall();
                    }
                }
                else
                {
                    AlertBox.Show("拒绝成功", 0x36, 0x36, 0x36, 0xff);
                    // The rejecting side removes an entry from its pending list and then fires the
                    // list, reject and red-dot callbacks in that order.
                    this.QuestList.Remove(msg.TargetID);
                    if (this.ActionRequestListChangeNotify != null)
                    {
                        this.ActionRequestListChangeNotify();
                    }
                    if (this.ActionRejectProposalNotify != null)
                    {
                        this.ActionRejectProposalNotify();
                    }
                    if (this.ActionNotifyRedDotTipChange != null)
                    {
                        this.ActionNotifyRedDotTipChange();
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the hall only when ViewManager returns an open instance; otherwise nothing
        /// happens.
        /// </summary>
        private void UpdateUIWeddingHall()
        {
            UIFriendshipHall view = ViewManager.Ins.GetView<UIFriendshipHall>();
            if (view != null)
            {
                view.ShowData();
            }
        }

        public void OnSFriendShipRefresh(SFriendShipRefresh msg)
        {
        }

        /// <summary>
        /// The sender stores the server's gift time, which IsCanSentGift later reads; the receiver
        /// just refreshes its hall view.
        /// </summary>
        public void OnSFriendShipSendGift(SFriendShipSendGift msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("赠送礼物失败", 0x36, 0x36, 0x36, 0xff);
            }
            else if (RoleMgr.Instance.RoleId == msg.SourID)
            {
                this.LastSendGiftTime = msg.LastSendGiftTime;
                AlertBox.Show("赠送礼物成功", 0x36, 0x36, 0x36, 0xff);
                if (this.ActionSendGiftNotify != null)
                {
                    this.ActionSendGiftNotify();
                }
            }
            else
            {
                AlertBox.Show("接收到赠送的礼物", 0x36, 0x36, 0x36, 0xff);
                this.UpdateUIWeddingHall();
            }
        }

        /// <summary>
        /// The message carries source and target points; the role that is the source keeps them in
        /// order, any other role swaps them, so LovePointSelf always holds the local player's
        /// points.
        /// </summary>
        public void OnSFriendShipUpdateLovePoint(SFriendShipUpdateLovePoint msg)
        {
            if (RoleMgr.Instance.RoleId == msg.SourID)
            {
                this.LovePointSelf = msg.LovePointSour;
                this.LovePointTarget = msg.LovePointTarget;
            }
            else
            {
                this.LovePointSelf = msg.LovePointTarget;
                this.LovePointTarget = msg.LovePointSour;
            }
            this.UpdateAddPro();
            this.UpdateUIWeddingHall();
        }

        /// <summary>
        /// Each Quest method wraps a protocol object in the matching client message class and sends
        /// it through OnlineMgr; the results come back through the handlers above.
        /// </summary>
        public void QuestDivorce()
        {
            Assets.Scripts.NetMsg.CFriendShipDivorce data = new Assets.Scripts.NetMsg.CFriendShipDivorce();
            data.SetData(new GameServer.Proto.Protocol.CFriendShipDivorce());
            OnlineMgr.Ins.Send(data, true, new Type[0]);
        }

        public void QuestProposal(long targetID)
        {
            Assets.Scripts.NetMsg.CFriendShipProposal data = new Assets.Scripts.NetMsg.CFriendShipProposal();
            data.SetData(new GameServer.Proto.Protocol.CFriendShipProposal { TargetID = targetID });
            OnlineMgr.Ins.Send(data, true, new Type[0]);
        }

        public void QuestProposalAgree(long targetID)
        {
            Assets.Scripts.NetMsg.CFriendShipProposalAgree data = new Assets.Scripts.NetMsg.CFriendShipProposalAgree();
            data.SetData(new GameServer.Proto.Protocol.CFriendShipProposalAgree { TargetID = targetID });
            OnlineMgr.Ins.Send(data, true, new Type[0]);
        }

        public void QuestProposalReject(long targetID)
        {
            Assets.Scripts.NetMsg.CFriendShipProposalReject data = new Assets.Scripts.NetMsg.CFriendShipProposalReject();
            data.SetData(new GameServer.Proto.Protocol.CFriendShipProposalReject { TargetID = targetID });
            OnlineMgr.Ins.Send(data, true, new Type[0]);
        }

        public void QuestSendGift(int giftID)
        {
            Assets.Scripts.NetMsg.CFriendShipSendGift data = new Assets.Scripts.NetMsg.CFriendShipSendGift();
            data.SetData(new GameServer.Proto.Protocol.CFriendShipSendGift { GiftID = giftID });
            OnlineMgr.Ins.Send(data, true, new Type[0]);
        }

        /// <summary>
        /// The ring item id is read as text from config constant 40001 and parsed with int.Parse,
        /// which throws if the content is not an integer. A missing backpack entry counts as 0.
        /// </summary>
        public int GetDiamondRingNum()
        {
            int diamondRingId;
            diamondRingId = int.Parse(CfgGenericity<cfg.Consts>.Get(40001).content);
            return (BackpackMgr.Instance.Items.ContainsKey(diamondRingId) ? BackpackMgr.Instance.Items[diamondRingId].Count : 0);
        }

        /// <summary>
        /// Works on a copy of the friend list and keeps friends who are of the other sex, at or
        /// above the configured level limit, not already mated (FriendShipUserID 0) and not already
        /// proposed to by the local role.
        /// </summary>
        public List<SFriend> GetMateList()
        {
            SFriend[] array = new SFriend[FriendMgr.Instance.AllFriends.Count];
            FriendMgr.Instance.AllFriends.CopyTo(array);
            int roleLevelLimit = int.Parse(CfgGenericity<cfg.Consts>.Get(40000).content);
            return (from s in array
                where (((s.Sex != RoleMgr.Instance.Sex) && (s.Level >= roleLevelLimit)) && (s.FriendShipUserID == 0L)) && (s.ProposalUserID != RoleMgr.Instance.RoleId)
                select s).ToList<SFriend>();
        }

        /// <summary>
        /// Level stays 0 while unmarried; otherwise it is the CfgId of the last config row whose
        /// MinPoint the summed points reach.
        /// </summary>
        public void UpdateAddPro()
        {
            int num = 0;
            int lovePointFriendShip;
            if (this.FriendShipID == 0L)
            {
                num = 0;
            }
            else
            {
                lovePointFriendShip = this.LovePointSelf + this.LovePointTarget;
                // The loop stops at the first row above the sum, so rows must be in ascending
                // MinPoint order. With rows (MinPoint 0, id 1), (100, 2), (300, 3) and points 80 +
                // 70 = 150, rows 1 and 2 match, row 3 breaks the loop and the level is 2.
                foreach (cfg.FriendShipLevel current in CfgGenericity<cfg.FriendShipLevel>.AllList)
                {
                    if (lovePointFriendShip >= current.MinPoint)
                    {
                        num = current.CfgId;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Heroes are touched only when the level actually changes, which avoids refreshing
            // every card on each love point update.
            if (this.LoveLevel != num)
            {
                this.LoveLevel = num;
                foreach (HeroInfo current2 in HeroMgr.Instance.GetAllList())
                {
                    current2.FriendShipLevel = num;
                    current2.RefreshCardInfo();
                }
            }
        }

        public long FriendShipID { get; set; }

        public long LastSendGiftTime { get; set; }

        public int LovePointSelf { get; set; }

        public GameServer.Proto.Public.EnumFriendShipState State { get; set; }

        public long CurStateTime { get; set; }

        public long LastProposalID { get; set; }

        public int LovePointTarget { get; set; }

        /// <summary>
        /// The getter always recomputes the sum of both sides' points rather than reading a stored
        /// value.
        /// </summary>
        public int LovePointFriendShip
        {
            get
            {
                return (this.LovePointSelf + this.LovePointTarget);
            }
            private set
            {
                this._LovePointFriendShip = value;
            }
        }

        public int LoveLevel { get; set; }

        /// <summary>
        /// LastSendGiftTime is read as DateTime ticks and compared with local time; a value of 0
        /// means year 1, so a player who never sent a gift can send one. True only once more than
        /// 24 hours have passed.
        /// </summary>
        public bool IsCanSentGift
        {
            get
            {
                DateTime time = new DateTime(this.LastSendGiftTime);
                return ((DateTime.Now - time).TotalHours > 24.0);
            }
        }
    }
}
