/*
 * Carries one int clan id as protobuf field 1; a zero id is the default and is not written.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class CClanFind
  {
    private int idClan;

    [ProtoMember(1)]
    public int IDClan
    {
      get
      {
        return this.idClan;
      }
      set
      {
        this.idClan = value;
      }
    }
  }
}
