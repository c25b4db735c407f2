/*
 * Rank board kinds: normal stages are 1 and difficult stages are 2. Combat1 and Combat2 alias
 * them, and 0 is unnamed.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Rank
{
    public enum CommonRankType
    {
        /// <summary>
        /// 普通关卡排行榜类型
        /// </summary>
        RankTypeNormalStage = 1,

        /// <summary>
        /// 困难关卡排行榜类型
        /// </summary>
        RankTypeDifficultStage = 2,

        Combat1 = RankTypeNormalStage,
        Combat2 = RankTypeDifficultStage,
    }
}
