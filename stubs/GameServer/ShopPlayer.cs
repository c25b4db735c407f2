// Stand-in game server: the player state of shops, mine and arena.
using System.Collections.Generic;
using GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class Player
    {
        /// <summary> 普通商店：ShopCommonCfg id → 今日已购买次数 </summary>
        public Dictionary<int, int> ShopBuyLog = new Dictionary<int, int>();
        /// <summary> 军需商店的货架与付费刷新次数 </summary>
        public List<MsgGoodMunitions> Munitions = new List<MsgGoodMunitions>();
        public int MunitionRefreshCount;
        /// <summary> 矿场：6 个分矿（1 号已开），管理武将、掠夺次数、仇人 </summary>
        public global::GameServer.Proto.Protocol.Factory.SFactoryData Mine;
        /// <summary> 竞技场：挑战次数、换对手的次数、战报 </summary>
        public int JjcChances = 10, JjcRefreshes;
        public List<global::GameServer.Proto.Protocol.JJC.SBattleLog> JjcLogs = new List<global::GameServer.Proto.Protocol.JJC.SBattleLog>();
    }
}
