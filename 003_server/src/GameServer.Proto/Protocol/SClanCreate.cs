/*
 * Reports one result flag as protobuf field 1; false is the default, so a failure sends an empty
 * message.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class SClanCreate
  {
    private bool success;

    [ProtoMember(1)]
    public bool bSuccess
    {
      get
      {
        return this.success;
      }
      set
      {
        this.success = value;
      }
    }
  }
}
