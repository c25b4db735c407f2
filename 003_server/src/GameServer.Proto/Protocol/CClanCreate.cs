/*
 * Pairs an int image id with a string name as protobuf fields 1 and 2; the tag numbers, not the
 * property names, identify the values on the wire.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class CClanCreate
  {
    private int clanImageId;
    private string clanName;

    [ProtoMember(1)]
    public int ClanImageID
    {
      get
      {
        return this.clanImageId;
      }
      set
      {
        this.clanImageId = value;
      }
    }

    /// <summary>
    /// A null name is skipped when written and reads back as null.
    /// </summary>
    [ProtoMember(2)]
    public string strClanName
    {
      get
      {
        return this.clanName;
      }
      set
      {
        this.clanName = value;
      }
    }
  }
}
