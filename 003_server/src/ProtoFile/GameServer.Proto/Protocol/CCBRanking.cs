/*
 * Protobuf request with three fields: a camp enum, a page index and a page size.
 */
using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    //国战排行(按阵营分页)
    [ProtoContract]
    public class CCBRanking
    {
        [ProtoMember(1)]
        public EnumCBCamp eCamp { get; set; }

        [ProtoMember(2)]
        public int PageIndex { get; set; }

        [ProtoMember(3)]
        public int PageSize { get; set; }
    }
}
