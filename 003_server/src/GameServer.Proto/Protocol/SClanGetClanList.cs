/*
 * Answers a clan list query with a success flag, page number, an int count, a map of clan
 * snapshots keyed by long, and the filter flag, as protobuf fields 1 to 5.
 */
using ProtoBuf;
using System.Collections.Generic;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class SClanGetClanList
  {
    private bool success;
    private int idPage;
    private int clanCount;
    private Dictionary<long, MsgClanSnapshot> items;
    private bool filterAllowJoin;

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

    /// <summary>
    /// IDPage and bFilterAllowJoin share names and types with CClanGetClanList but use tags 2 and 5
    /// here instead of 1 and 2, so the values must be copied property by property.
    /// </summary>
    [ProtoMember(2)]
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

    [ProtoMember(3)]
    public int ClanCount
    {
      get
      {
        return this.clanCount;
      }
      set
      {
        this.clanCount = value;
      }
    }

    /// <summary>
    /// No constructor creates Items, so it is null until assigned; set it before adding entries.
    /// </summary>
    [ProtoMember(4)]
    public Dictionary<long, MsgClanSnapshot> Items
    {
      get
      {
        return this.items;
      }
      set
      {
        this.items = value;
      }
    }

    [ProtoMember(5)]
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
