/*
 * Holds one long clan id, serialized by protobuf-net as field 1; a zero id is omitted on the wire.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class CClanQuestJoin
  {
    private long idClan;

    [ProtoMember(1)]
    public long IDClan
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
