/*
 * Keeps the local player's marriage state on the client and keeps it in step with the game server.
 * The Quest methods only send requests, and every state change happens later in the matching OnS
 * reply handler that Init registers. Each handler checks the local RoleId against the message's
 * SourID or TargetID to tell which side of the action this client is on. It then updates the
 * shared fields, shows an alert and fires the Action callbacks that open views subscribe to.
 * UpdateAddPro turns the couple's combined love points into a level and pushes that level to every
 * hero.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using cfg;
using GameServer.Proto.Protocol;
using Assets.Scripts.Avatar;
using Assets.Scripts.Equipment;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using GameServer.Proto.Public;
using CMarriageDivorce = Assets.Scripts.NetMsg.CMarriageDivorce;
using CMarriageProposal = Assets.Scripts.NetMsg.CMarriageProposal;
using CMarriageProposalAgree = Assets.Scripts.NetMsg.CMarriageProposalAgree;
using CMarriageProposalReject = Assets.Scripts.NetMsg.CMarriageProposalReject;
using CMarriageSendGift = Assets.Scripts.NetMsg.CMarriageSendGift;
using SMarriageAllData = GameServer.Proto.Protocol.SMarriageAllData;
using SMarriageDivorce = GameServer.Proto.Protocol.SMarriageDivorce;
using SMarriageProposal = GameServer.Proto.Protocol.SMarriageProposal;
using SMarriageProposalAgree = GameServer.Proto.Protocol.SMarriageProposalAgree;
using SMarriageProposalReject = GameServer.Proto.Protocol.SMarriageProposalReject;
using SMarriageRefresh = GameServer.Proto.Protocol.SMarriageRefresh;
using SMarriageSendGift = GameServer.Proto.Protocol.SMarriageSendGift;
using SMarriageUpdateLovePoint = GameServer.Proto.Protocol.SMarriageUpdateLovePoint;
namespace Assets.Scripts.MarriageMgr
{
    public class MarriageMgr : Singleton<MarriageMgr>
    {
        /// <summary>
        /// Only the private setter of LovePointMarriage writes this field; the getter never reads
        /// it.
        /// </summary>
        private int _LovePointMarriage = 0;
        #region MarriageDataSetting
        /// <summary>
        /// ID为0则为没有结婚，！=0则为拥有配偶
        /// </summary>
		public long MarriageID { get; set; }
        /// <summary>
        /// Read as DateTime ticks by IsCanSentGift, and set from the server only when this client
        /// was the one who sent the gift.
        /// </summary>
        public long LastSendGiftTime { get; set; }
        /// <summary>
        /// Holds incoming proposals, keyed by proposer id with the local role id as the value. Init
        /// creates it empty, and OnSMarriageAllData replaces it with the server's dictionary.
        /// </summary>
        public Dictionary<long, long> QuestList = null;
        /// <summary>
        /// 自己爱情值
        /// </summary>
        public int LovePointSelf { get; set; }

        public EnumMarriageState State { get; set; }

        public long CurStateTime { get; set; }

        public long LastProposalID { get; set; }
        /// <summary>
        /// 配偶爱情值
        /// </summary>
        public int LovePointTarget { get; set; }
        /// <summary>
        /// 累计爱情值 
        /// </summary>
        public int LovePointMarriage
        {
            // Always recomputed from the two stored point values, so it tracks both setters with
            // no extra work.
            get { return LovePointSelf + LovePointTarget; }
            private set { _LovePointMarriage = value; }
        } 
        #endregion

        /// <summary>
        /// Last level applied to the heroes. UpdateAddPro compares against it to skip refreshes
        /// when the level is unchanged.
        /// </summary>
        public int LoveLevel { get; set; }

        /// <summary>
        /// Each callback is invoked only after a null check. A view subscribes to the one it needs
        /// and must unsubscribe when it is destroyed.
        /// </summary>
        public Action ActionSendGiftNotify;
        public Action ActionProposalNotify;
        public Action ActionDivorceNofity;
        public Action ActionAcceptProposalNotify;
        public Action ActionRejectProposalNotify;
        public Action ActionRequestListChangeNotify;
        public Action ActionNotifyRedDotTipChange;
        /// <summary>
        /// 24小时内是否可再次赠送礼物
        /// </summary>
        public bool IsCanSentGift
        {
            get
            {
                // The tick value becomes a DateTime. A value of 0 gives year 1, so a player who
                // has never sent a gift can always send one.
                DateTime end = new DateTime(LastSendGiftTime);
                TimeSpan delta = DateTime.Now - end;
                // The check is strict: 25 hours since the last gift returns true, and exactly 24.0
                // hours returns false.
                return delta.TotalHours > 24;
            }
        }
        public void Init()
        {
            // Init must run before any marriage message arrives, because the proposal handler adds
            // to this dictionary. Each call adds the handlers again, so a second call would run
            // every reply twice.
            QuestList = new Dictionary<long, long>();
            MsgEx<SMarriageAllData>.handler += OnSMarriageAllData;
            MsgEx<SMarriageProposal>.handler += OnSMarriageProposal;
            MsgEx<SMarriageProposalAgree>.handler += OnSMarriageProposalAgree;
            MsgEx<SMarriageProposalReject>.handler += OnSMarriageProposalReject;
            MsgEx<SMarriageSendGift>.handler += OnSMarriageSendGift;
            MsgEx<SMarriageUpdateLovePoint>.handler += OnSMarriageUpdateLovePoint;
            MsgEx<SMarriageRefresh>.handler += OnSMarriageRefresh;
            MsgEx<SMarriageDivorce>.handler += OnSMarriageDivorce;
        } 
        #region QuestPart

        /// <summary>
        /// Sends the request and returns at once. The result, success or failure, comes back
        /// through OnSMarriageProposal.
        /// </summary>
        public void QuestProposal(long targetID)
        {
            CMarriageProposal msg = new CMarriageProposal();
            msg.SetData(new GameServer.Proto.Protocol.CMarriageProposal
            {
                TargetID = targetID
            });
            OnlineMgr.Ins.Send(msg);
        }
        public void QuestProposalAgree(long targetID)
        {
            CMarriageProposalAgree msg = new CMarriageProposalAgree();
            msg.SetData(new GameServer.Proto.Protocol.CMarriageProposalAgree
            {
                TargetID = targetID
            });
            OnlineMgr.Ins.Send(msg);
        }
        public void QuestProposalReject(long targetID)
        {
            CMarriageProposalReject msg = new CMarriageProposalReject();
            msg.SetData(new GameServer.Proto.Protocol.CMarriageProposalReject
            {
                TargetID = targetID
            });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// Nothing checks IsCanSentGift here. The server's SMarriageSendGift reply reports whether
        /// the gift went through.
        /// </summary>
        public void QuestSendGift(int giftID)
        {
            CMarriageSendGift msg = new CMarriageSendGift();
            msg.SetData(new GameServer.Proto.Protocol.CMarriageSendGift
            {
                GiftID = giftID
            });
            OnlineMgr.Ins.Send(msg);
        }

        public void QuestDivorce()
        {
            CMarriageDivorce msg = new CMarriageDivorce();
            // The divorce request carries no fields, so the server picks the marriage from the
            // sender's session.
            msg.SetData(new GameServer.Proto.Protocol.CMarriageDivorce()
            {
            });
            OnlineMgr.Ins.Send(msg);
        } 
        #endregion

        #region ReplyPart
        /// <summary>
        /// 初始化婚姻数据
        /// </summary>
        /// <param name="msg"></param>
        public void OnSMarriageAllData(SMarriageAllData msg)
        {
            // Every field is overwritten from the server snapshot, including QuestList. The
            // message's dictionary becomes the shared instance.
            MarriageID = msg.MarriageID;
            LastSendGiftTime = msg.LastSendGiftTime;
            LovePointSelf = msg.LovePointSelf;
            State = msg.State;
            CurStateTime = msg.CurStateTime;
            LastProposalID = msg.LastProposalID;
            QuestList = msg.QuestList;
            LovePointTarget = msg.LovePointTarget;
            // Runs after both point values are set, so the hero bonus matches the restored
            // marriage.
            UpdateAddPro();
            if (ActionNotifyRedDotTipChange != null)
            {
                ActionNotifyRedDotTipChange();
            }
        }
        /// <summary>
        /// 结婚请求返回
        /// </summary>
        /// <param name="msg"></param>
        public void OnSMarriageProposal(SMarriageProposal msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("求婚请求发送失败");
                return;
            }
            // Both sides of a proposal move into the Propose state with the server's timestamp,
            // before the branch that tells proposer from recipient.
            State = EnumMarriageState.EnumMarriageState_Propose;
            CurStateTime = msg.ProposalTime;

            if (Singleton<RoleMgr>.Instance.RoleId == msg.SourID)
            {
                LastProposalID = msg.TargetID;
                AlertBox.Show("结婚请求发送成功，等待对方接受");
                if (ActionProposalNotify != null)
                {
                    ActionProposalNotify();
                }
            }
            else
            {
                // Dictionary.Add throws if this proposer is already a key. Nothing past this line
                // would run in that case, including the list-change notification.
                QuestList.Add(msg.SourID, msg.TargetID);
                if (ActionRequestListChangeNotify != null)
                {
                    ActionRequestListChangeNotify();
                }
                AlertBox.Show("收到结婚请求");
                if (ActionNotifyRedDotTipChange != null)
                {
                    ActionNotifyRedDotTipChange();
                }
            }
        }
        /// <summary>
        /// 接受请求
        /// </summary>
        /// <param name="msg"></param>
        public void OnSMarriageProposalAgree(SMarriageProposalAgree msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("接受失败");
                return;
            }
            // State and the time are written before the friend lookup. A missing friend therefore
            // skips only the alert, the bonus refresh and the hall update.
            State = EnumMarriageState.EnumMarriageState_Married;
            CurStateTime = msg.CurStateTime;
            // The alert text treats the TargetID side as the original proposer and the SourID side
            // as the friend who accepted.
            if (Singleton<RoleMgr>.Instance.RoleId == msg.TargetID)
            {
                MarriageID = msg.SourID;
                LovePointSelf = msg.LovePointSour;
                LovePointTarget = msg.LovePointTarget;
                var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == msg.SourID);
                if (friend == null)
                {
                    Debug.LogError("wrong friend id");
                    return;
                }
                AlertBox.Show(string.Format("你的求婚被好友{0}接受", friend.Name));
                UpdateAddPro();
                UpdateUIWeddingHall();
            }
            else
            {
                MarriageID = msg.TargetID;
                LovePointSelf = msg.LovePointTarget;
                LovePointTarget = msg.LovePointSour;
                UpdateAddPro();
                AlertBox.Show("接受成功");
                if (ActionAcceptProposalNotify != null)
                {
                    ActionAcceptProposalNotify();
                }
            }


        }
        /// <summary>
        /// 拒绝请求
        /// </summary>
        /// <param name="msg"></param>
        public void OnSMarriageProposalReject(SMarriageProposalReject msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("拒绝失败");
                return;
            }
            // Every successful reject clears the pending proposal for both sides, whichever branch
            // runs next.
            State = EnumMarriageState.EnumMarriageState_Single;
            CurStateTime = 0;
            LastProposalID = 0;
            if (Singleton<RoleMgr>.Instance.RoleId == msg.TargetID)
            {
                var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == msg.SourID);
                if (friend == null)
                {
                    Debug.LogError("wrong friend id");
                    return;
                }
                AlertBox.Show(string.Format("你的求婚被好友{0}拒绝", friend.Name));
                UpdateUIWeddingHall();
            }
            else
            {
                AlertBox.Show("拒绝成功");
                // Removes by msg.TargetID, while OnSMarriageProposal adds proposals keyed by
                // SourID.
                QuestList.Remove(msg.TargetID);
                if (ActionRequestListChangeNotify != null)
                {
                    ActionRequestListChangeNotify();
                }
                if (ActionRejectProposalNotify != null)
                {
                    ActionRejectProposalNotify();
                }
                if (ActionNotifyRedDotTipChange != null)
                {
                    ActionNotifyRedDotTipChange();
                }
            }
        }

        private void UpdateUIWeddingHall()
        {
            // The hall is refreshed only if it is open. With no view, the new data is shown the
            // next time the hall calls ShowData.
            var view = ViewManager.Ins.GetView<UIMarriageHall>();
            if (view != null)
            {
                view.ShowData();
            }
        }
        /// <summary>
        /// 赠送礼物结果 
        /// </summary>
        /// <param name="msg"></param>
        public void OnSMarriageSendGift(SMarriageSendGift msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("赠送礼物失败");
                return;
            }
            // Only the sender records the new gift time. The receiver just gets an alert and a
            // hall refresh.
            if (Singleton<RoleMgr>.Instance.RoleId == msg.SourID)
            {
                LastSendGiftTime = msg.LastSendGiftTime;
                AlertBox.Show("赠送礼物成功");
                if (ActionSendGiftNotify != null)
                {
                    ActionSendGiftNotify();
                }
            }
            else
            {
                AlertBox.Show("接收到赠送的礼物");
                UpdateUIWeddingHall();
            }

        }

        //提升爱情值
        public void OnSMarriageUpdateLovePoint(SMarriageUpdateLovePoint msg)
        {
            // The assignment is flipped when this client is not the source, so LovePointSelf
            // always holds the local player's points and LovePointTarget the spouse's.
            if(Singleton<RoleMgr>.Instance.RoleId == msg.SourID)
            {
                LovePointSelf = msg.LovePointSour;
                LovePointTarget = msg.LovePointTarget;
            }
            else
            {
                LovePointSelf = msg.LovePointTarget;
                LovePointTarget = msg.LovePointSour;
            }
            UpdateAddPro();
            UpdateUIWeddingHall();
        }

        public void OnSMarriageRefresh(SMarriageRefresh msg)
        {
        }

        public void OnSMarriageDivorce(SMarriageDivorce msg)
        {
            if (!msg.bSuccess)
            {
                AlertBox.Show("离婚失败");
                return;
            }
            // MarriageID is cleared before UpdateAddPro runs further down, so the love level drops
            // to 0 and every hero loses its bonus.
            MarriageID = 0;
            State = EnumMarriageState.EnumMarriageState_Single;
            CurStateTime = msg.Time;
            if (Singleton<RoleMgr>.Instance.RoleId == msg.SourID)
            {
                AlertBox.Show("离婚成功");
                if (ActionDivorceNofity != null)
                {
                    ActionDivorceNofity();
                }
            }
            else
            {
                AlertBox.Show(string.Format("你已被离婚"));
                UpdateUIWeddingHall();
            }
            // The avatar is restored on both sides of the divorce, after the side-specific alert.
            Singleton<AvatarMgr>.Instance.RestoreCommonAvator();
            UpdateAddPro();
        }
        #endregion
        #region Method
        /// <summary>
        /// 获取可求婚的对象的列表 需为异性、达到等级要求、未结婚且未向自己求婚
        /// </summary>
        /// <returns></returns>
        public List<SFriend> GetMateList()
        {
            // The friend list is copied into an array first, so the query below works on a
            // snapshot rather than the live collection.
            var array = new SFriend[FriendMgr.Instance.AllFriends.Count];
            FriendMgr.Instance.AllFriends.CopyTo(array);
            // Constant 40000 holds the minimum friend level as text. int.Parse throws if that
            // content is not a number.
            int roleLevelLimit = int.Parse(CfgGenericity<Consts>.Get(40000).content);
            // Keeps friends of the opposite sex who meet the level limit, have a MarriageUserID of
            // 0 and have not already proposed to this player.
            return array.Where(s => s.Sex != RoleMgr.Instance.Sex && s.Level >= roleLevelLimit && s.MarriageUserID == 0 && s.ProposalUserID != RoleMgr.Instance.RoleId).ToList();
        }
        /// <summary>
        /// 获取戒指数量
        /// </summary>
        /// <returns></returns>
        public int GetDiamondRingNum()
        {
            // Constant 40001 holds the ring's item id. The ContainsKey check makes an item missing
            // from the backpack count as 0 rings.
            int ringID = int.Parse(CfgGenericity<Consts>.Get(40001).content);
            if (!BackpackMgr.Instance.Items.ContainsKey(ringID))
            {
                return 0;
            }
            return BackpackMgr.Instance.Items[ringID].Count;
        }
        /// <summary>
        /// 更新加成属性
        /// </summary>
        public void UpdateAddPro()
        {
            int level = 0;
            if (MarriageID == 0)
            {
                level = 0;
            }
            else
            {
                int lovePoint = LovePointSelf + LovePointTarget;
                // The loop assumes AllList is sorted by ascending MinPoint. It keeps the last
                // level whose threshold has been reached. For example, with thresholds 0, 100 and
                // 300, a total of 150 stops at 300 and keeps the 100 entry's CfgId. A total below
                // the first threshold keeps level 0.
                foreach (var cfg in CfgGenericity<MarriageLevel>.AllList)
                {
                    if (lovePoint < cfg.MinPoint)
                    {
                        break;
                    }
                    level = cfg.CfgId;
                }
            }
            // If the level has not changed, the method returns early, so the heroes' card info is
            // rebuilt only when the level moves.
            if (LoveLevel == level)
            {
                return;
            }
            LoveLevel = level;
            var list = HeroMgr.Instance.GetAllList();
            foreach (var hero in list)
            {
                // Every hero gets the same level, and RefreshCardInfo is then called so the bonus
                // shows at once.
                hero.MarriageLevel = level;
                hero.RefreshCardInfo();
            }
        }
        #endregion
    }
}
