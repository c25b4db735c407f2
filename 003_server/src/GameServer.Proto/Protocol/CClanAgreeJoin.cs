/*
 * Holds one long, UserTarget, which protobuf-net writes as field 1; zero is the default and is
 * omitted.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class CClanAgreeJoin
  {
    private long userTarget;

    [ProtoMember(1)]
    public long UserTarget
    {
      get
      {
        return this.userTarget;
      }
      set
      {
        this.userTarget = value;
      }
    }
  }
}
