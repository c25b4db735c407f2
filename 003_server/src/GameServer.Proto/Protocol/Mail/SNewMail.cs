/*
 * Declares SNewMail, a protobuf-net contract wrapping a single MailInfo as field 1. Data stays
 * null when the field is absent.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.Mail
{

  
  [global::ProtoBuf.ProtoContract(Name=@"SNewMail")]
  public class SNewMail
  {
    public SNewMail() {}
    
    private MailInfo _Data;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public MailInfo Data
    {
      get { return _Data; }
      set { _Data = value; }
    }

  }
}
