using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 联盟列表中的一项
    /// </summary>
    [ProtoContract]
    public class MsgClanSnapshot
    {
        /// <summary>
        /// This is one row of the clan list. A null StrNotice is not written and arrives as null,
        /// so readers must allow a missing notice.
        /// </summary>
        [ProtoMember(1)]
        public long ClanID { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }

        [ProtoMember(4)]
        public int ImageID { get; set; }

        //加入条件
        [ProtoMember(5)]
        public EnumClanJoinCondition LimitAllowApply { get; set; }

        //加入需要的等级
        [ProtoMember(6)]
        public int LimitLevel { get; set; }

        [ProtoMember(7)]
        public int CurMemberCount { get; set; }

        //公告
        [ProtoMember(8)]
        public string StrNotice { get; set; }
    }
}
