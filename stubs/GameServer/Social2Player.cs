// Stand-in game server: the player state of marriage (F2).
using System.Collections.Generic;
using GameServer.Proto.Public;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 婚姻：状态、配偶 Id、状态开始时刻 / 上次送礼时刻（ticks）、自己的恩爱点、正在求婚的对象 </summary>
        public EnumMarriageState MarriageState = EnumMarriageState.EnumMarriageState_Single;
        public long MarriageID, MarriageStateTime, LastSendGiftTime, LastProposalID;
        public int LovePoint;
        /// <summary> 向我求婚的玩家 Id → 我的 Id </summary>
        public Dictionary<long, long> MarriageQuests = new Dictionary<long, long>();
    }
}
