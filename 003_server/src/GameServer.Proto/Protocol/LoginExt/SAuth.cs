/*
 * Declares three protobuf-net contracts for the login flow. SAuth wraps a nested SLoginExtern
 * message, SExistName reports a single bool, and SCreateRoleExt returns a success flag together
 * with a 64-bit UserId. Each field is optional, so a receiver sees the type's default value (null,
 * false or 0) for any field the sender left out.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.LoginExt
{
  
  [global::ProtoBuf.ProtoContract(Name=@"SAuth")]
  public class SAuth
  {
    public SAuth() {}
    
    /// <summary>
    /// Starts null. protobuf-net writes no field 1 while it is null, and a message without field 1
    /// leaves it null, so readers must check for null.
    /// </summary>
    private SLoginExtern _LoginExtern = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LoginExtern", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public SLoginExtern LoginExtern
    {
      get { return _LoginExtern; }
      set { _LoginExtern = value; }
    }
  }
  
  [global::ProtoBuf.ProtoContract(Name=@"SExistName")]
  public class SExistName
  {
    public SExistName() {}
    
    private bool _IsExist;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsExist", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsExist
    {
      get { return _IsExist; }
      set { _IsExist = value; }
    }
  }
  
  [global::ProtoBuf.ProtoContract(Name=@"SCreateRoleExt")]
  public class SCreateRoleExt
  {
    public SCreateRoleExt() {}
    
    private bool _IsSuccess;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsSuccess", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsSuccess
    {
      get { return _IsSuccess; }
      set { _IsSuccess = value; }
    }
    
    private long _UserId;
    /// <summary>
    /// TwosComplement stores the long as a plain varint, so a negative UserId always takes ten
    /// bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"UserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long UserId
    {
      get { return _UserId; }
      set { _UserId = value; }
    }
  }
}
