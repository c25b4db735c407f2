// Stand-in game server: the player state of the social area (friends, friend requests, JunLing gifts, mail).
using System.Collections.Generic;
using GameServer.Proto.Protocol.Friends;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 好友之间的一条关系（从本玩家一方看） </summary>
        public class FriendLink
        {
            /// <summary> 今天已给对方送过军令 </summary>
            public bool Sent;
            /// <summary> 对方送来的军令：未收到 / 可领 / 已领 </summary>
            public EnumFriendGetState Get;
        }

        public int Power = 1000;
        public bool ShowFormation, AllowChallenge = true;
        /// <summary> 好友 Id → 关系 </summary>
        public Dictionary<long, FriendLink> Friends = new Dictionary<long, FriendLink>();
        /// <summary> 向我申请加好友的玩家 Id </summary>
        public List<long> FriendAsks = new List<long>();
        /// <summary> 活动：今日登录奖励已领、礼包码已兑换、七日登录已领 / 可领的天 </summary>
        public bool DailyRewardPicked, LiBaoPicked;
        public List<int> SvDaysPicked = new List<int>(), SvDaysCanPick = new List<int> { 1 };
        /// <summary> 邮件箱 </summary>
        public List<global::GameServer.Proto.Protocol.Mail.MailInfo> Mails = new List<global::GameServer.Proto.Protocol.Mail.MailInfo>();
    }
}
