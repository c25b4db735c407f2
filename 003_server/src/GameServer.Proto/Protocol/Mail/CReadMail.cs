/*
 * Declares CReadMail, a protobuf-net contract that names one mail by its string MailId at field 1.
 * It also carries a repeated list of strings, PickedItems, at field 2.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.Mail
{
  
    [global::ProtoBuf.ProtoContract(Name=@"CReadMail")]
    public class CReadMail
    {
        public CReadMail() {}
    
        private string _MailId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MailId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string MailId
        {
            get { return _MailId; }
            set { _MailId = value; }
        }
  
        /// <summary>
        /// Starts null. On reading, protobuf-net creates the list only when the first item arrives,
        /// so a message with no picked items leaves it null rather than empty.
        /// </summary>
        private global::System.Collections.Generic.List<string> _PickedItems = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PickedItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> PickedItems
        {
            get { return _PickedItems; }
            set { _PickedItems = value; }
        }
    }
}
