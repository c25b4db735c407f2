/*
 * Holds the requests and replies for mail actions: claiming attachments, deleting a mail and
 * marking a mail read. Requests name a mail by its string Id. Replies echo that Id next to a
 * result flag, so the client can match each reply to the mail it acted on.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Mail
{
    //领取邮件附件的结果
    [ProtoContract]
    public class SReadMail
    {
        [ProtoMember(1)]
        public bool Result { get; set; }

        [ProtoMember(2)]
        public string Id { get; set; }

        /// <summary>
        /// Attachment Ids reported back by the claim; the list starts empty rather than null.
        /// </summary>
        [ProtoMember(3)]
        public List<string> PickedItems { get; set; } = new List<string>();
    }

    [ProtoContract]
    public class CDelMail
    {
        [ProtoMember(1)]
        public string Id { get; set; }
    }

    [ProtoContract]
    public class SDelMail
    {
        [ProtoMember(1)]
        public bool Result { get; set; }

        [ProtoMember(2)]
        public string Id { get; set; }
    }

    //只读邮件(标记已读)
    [ProtoContract]
    public class CReadOnly
    {
        [ProtoMember(1)]
        public string MailId { get; set; }
    }

    [ProtoContract]
    public class SReadOnly
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public string MailId { get; set; }
    }
}
