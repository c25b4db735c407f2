/*
 * Carries the new formation caps, the maximum hero count and the maximum hero level. SBtResult
 * nests it as ExtraChange.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 上阵武将数量、武将等级上限变化
    /// </summary>
    [ProtoContract]
    public class SFormationExtraChange
    {
        [ProtoMember(1)]
        public int CurrentMaxHeroNum { get; set; }

        [ProtoMember(2)]
        public int CurrentMaxLv { get; set; }
    }
}
