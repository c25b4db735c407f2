/*
 * Holds a page number and a join filter flag as protobuf fields 1 and 2; the defaults, page 0 and
 * false, are not sent.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class CClanGetClanList
  {
    private int idPage;
    private bool filterAllowJoin;

    [ProtoMember(1)]
    public int IDPage
    {
      get
      {
        return this.idPage;
      }
      set
      {
        this.idPage = value;
      }
    }

    [ProtoMember(2)]
    public bool bFilterAllowJoin
    {
      get
      {
        return this.filterAllowJoin;
      }
      set
      {
        this.filterAllowJoin = value;
      }
    }
  }
}
