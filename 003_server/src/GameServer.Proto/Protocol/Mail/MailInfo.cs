/*
 * Describes one mail as sent to the client, together with its attachments. Each attachment wraps
 * an award item with its own Id and picked flag. This lets a mail have some attachments claimed
 * while others are still pending. The mail and each attachment are named by string Ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.Mail
{
    /// <summary>
    /// 邮件
    /// </summary>
    [ProtoContract]
    public class MailInfo
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string Content { get; set; }

        //发件人
        [ProtoMember(4)]
        public string From { get; set; }

        /// <summary>
        /// protobuf-net writes DateTime in its own encoding rather than as a plain integer, so any
        /// reader outside .NET must decode it the same way.
        /// </summary>
        [ProtoMember(5)]
        public DateTime Time { get; set; }

        [ProtoMember(6)]
        public MailType Type { get; set; }

        [ProtoMember(7)]
        public EnumMailStatus Status { get; set; }

        //附件
        [ProtoMember(8)]
        public List<MailItems> Itemses { get; set; } = new List<MailItems>();
    }

    //邮件附件
    [ProtoContract]
    public class MailItems
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public bool IsPicked { get; set; }

        [ProtoMember(3)]
        public AwardItem MailAwardItem { get; set; }
    }
}
