// Stand-in game server: the player state of sworn friendship (F2).
using System.Collections.Generic;
using GameServer.Proto.Public;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 结盟：状态、盟友 Id、状态开始时刻 / 上次送礼时刻（ticks）、正在请求的对象、自己的情义点 </summary>
        public EnumFriendShipState FriendShipState = EnumFriendShipState.EnumFriendShipState_Single;
        public long FriendShipID, FriendShipStateTime, FriendShipGiftTime, FriendShipProposalID;
        public int FriendShipPoint;
        /// <summary> 向我请求结盟的玩家 Id → 我的 Id </summary>
        public Dictionary<long, long> FriendShipQuests = new Dictionary<long, long>();
    }
}
