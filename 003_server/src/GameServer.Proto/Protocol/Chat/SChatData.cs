using System;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.Chat
{
    /// <summary>
    /// 一条聊天消息（系统/世界/联盟/好友私聊）
    /// </summary>
    [ProtoContract]
    public class SChatData
    {
        /// <summary>
        /// The Type field decides which of the later fields matter. SysMsg is only filled for
        /// System messages.
        /// </summary>
        [ProtoMember(1)]
        public EnumChatType Type { get; set; }

        [ProtoMember(2)]
        public DateTime Time { get; set; }

        [ProtoMember(3)]
        public long FromUserId { get; set; }

        [ProtoMember(4)]
        public long ToUserId { get; set; }

        [ProtoMember(5)]
        public string FromName { get; set; }

        [ProtoMember(6)]
        public int FromAvatarId { get; set; }

        [ProtoMember(7)]
        public string Content { get; set; }

        //发送者战斗力
        [ProtoMember(8)]
        public int Power { get; set; }

        /// <summary>
        /// A false bool is the default. protobuf-net leaves it off the wire, so an absent IsRead
        /// reads back as false.
        /// </summary>
        [ProtoMember(9)]
        public bool IsRead { get; set; }

        //系统消息内容，Type为System时有效
        [ProtoMember(10)]
        public SysMsg SysMsg { get; set; }

        //发送者快照（等级、VIP、性别）
        [ProtoMember(11)]
        public MsgItemUserSnapshot SenderSnapshot { get; set; }
    }

    /// <summary>
    /// 系统广播
    /// </summary>
    [ProtoContract]
    public class SysMsg
    {
        /// <summary>
        /// Any string field left null is not written and arrives as null, not as an empty string.
        /// </summary>
        [ProtoMember(1)]
        public SysMsgType MsgType { get; set; }

        [ProtoMember(2)]
        public string UsrName { get; set; }

        [ProtoMember(3)]
        public int ItemCfgId { get; set; }

        [ProtoMember(4)]
        public EnumRewardType Type { get; set; }

        //获得的地点
        [ProtoMember(5)]
        public string Place { get; set; }

        //临时公告内容
        [ProtoMember(6)]
        public string GongGaoString { get; set; }
    }
}
