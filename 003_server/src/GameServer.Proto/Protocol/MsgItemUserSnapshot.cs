using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 玩家快照（联盟成员、申请列表、聊天发送者）
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(MsgItemClanMember))]
    public class MsgItemUserSnapshot
    {
        /// <summary>
        /// Tag 100 belongs to the ProtoInclude for MsgItemClanMember. New fields here must avoid
        /// it, or the subtype data would be misread.
        /// </summary>
        [ProtoMember(1)]
        public long UserID { get; set; }

        [ProtoMember(2)]
        public string NickName { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }

        //true 为男性
        [ProtoMember(4)]
        public bool Sex { get; set; }

        [ProtoMember(5)]
        public int VipLv { get; set; }

        //头像
        [ProtoMember(6)]
        public int ImageHeadID { get; set; }

        //战斗力
        [ProtoMember(7)]
        public int Power { get; set; }
    }
}
