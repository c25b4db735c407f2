/*
 * Protobuf contracts for the common rank request and reply. The client sends a CommonRankType, and
 * the server returns a list of rank entries plus the requester's own entry; each entry carries
 * user id, position, value, level, VIP level, nickname, head config id and sex.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Rank
{
    //通用排行榜请求 (协议表中名为 CCommonRank)
    [ProtoContract]
    public class CCommandRank
    {
        /// <summary>
        /// ProtoMember numbers are the wire tags, so renumbering a field breaks decoding by peers
        /// that use the current numbers.
        /// </summary>
        [ProtoMember(1)]
        public CommonRankType RankType { get; set; }
    }

    [ProtoContract]
    public class SCommandRank
    {
        [ProtoMember(1)]
        public List<SCommonRankItem> Items { get; set; } = new List<SCommonRankItem>();

        //自己的排名
        [ProtoMember(2)]
        public SCommonRankItem Self { get; set; }

        public SCommandRank()
        {
            Items = new List<SCommonRankItem>();
        }
    }

    [ProtoContract]
    public class SCommonRankItem
    {
        [ProtoMember(1)]
        public long UserId { get; set; }

        [ProtoMember(2)]
        public int RankIdx { get; set; }

        //星数
        [ProtoMember(3)]
        public int RankValue { get; set; }

        [ProtoMember(4)]
        public int Lv { get; set; }

        [ProtoMember(5)]
        public int VipLv { get; set; }

        [ProtoMember(6)]
        public string NickName { get; set; }

        [ProtoMember(7)]
        public int HeadCfgId { get; set; }

        //true 为男
        [ProtoMember(8)]
        public bool Sex { get; set; }
    }
}
