/*
 * Declares SAllMails, a protobuf-net contract that carries a repeated list of MailInfo entries as
 * field 1.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.Mail
{
    [global::ProtoBuf.ProtoContract(Name = @"SAllMails")]
    public class SAllMails
    {
        public SAllMails()
        {
            // Creating the list here means AllMails is non-null after construction, and
            // deserialized entries are appended into it. An empty list writes nothing to the wire.
            this.AllMails = new global::System.Collections.Generic.List<MailInfo>();
        }

        private global::System.Collections.Generic.List<MailInfo> _AllMails;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"AllMails", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MailInfo> AllMails
        {
            get { return _AllMails; }
            set { _AllMails = value; }
        }
    }
}
