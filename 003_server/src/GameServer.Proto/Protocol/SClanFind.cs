/*
 * Returns a success flag, an int clan id and a MsgClanSnapshot as protobuf fields 1 to 3.
 */
using ProtoBuf;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class SClanFind
  {
    private bool success;
    private int idClan;
    private MsgClanSnapshot itemResult;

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

    [ProtoMember(2)]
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

    /// <summary>
    /// ItemResult starts null; if left null it is not written and reads back as null, so check it
    /// before use.
    /// </summary>
    [ProtoMember(3)]
    public MsgClanSnapshot ItemResult
    {
      get
      {
        return this.itemResult;
      }
      set
      {
        this.itemResult = value;
      }
    }
  }
}
