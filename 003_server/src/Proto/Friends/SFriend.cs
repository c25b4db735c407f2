/*
 * Protobuf contract for one friend entry. It holds profile and online state, power and arena
 * points, JunLing gift flags, logout time, the marriage, proposal and friendship partner ids, and
 * whether the formation is public.
 */
using System;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    /// <summary>
    /// 好友信息
    /// </summary>
    [ProtoContract]
    public class SFriend
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        //头像
        [ProtoMember(3)]
        public int Avatar { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        [ProtoMember(5)]
        public int VipLv { get; set; }

        [ProtoMember(6)]
        public bool Sex { get; set; }

        [ProtoMember(7)]
        public bool IsOnline { get; set; }

        //战斗力
        [ProtoMember(8)]
        public int Power { get; set; }

        [ProtoMember(9)]
        public int JjcPoints { get; set; }

        //能否赠送军令
        [ProtoMember(10)]
        public bool CanRecvJunLing { get; set; }

        //是否收到军令
        [ProtoMember(11)]
        public bool IsRecv { get; set; }

        //军令领取状态
        [ProtoMember(12)]
        public EnumFriendGetState IsGet { get; set; }

        //下线时间(Ticks)
        [ProtoMember(13)]
        public long LogoutTime { get; set; }

        [ProtoMember(14)]
        public long MarriageUserID { get; set; }

        [ProtoMember(15)]
        public long ProposalUserID { get; set; }

        [ProtoMember(16)]
        public long FriendShipUserID { get; set; }

        //是否公开阵容
        [ProtoMember(17)]
        public bool IsShowFormation { get; set; }

        //最后聊天时间，客户端记录
        public DateTime LastTalkTime { get; set; }
    }
}
