/*
 * Extends MsgItemUserSnapshot with clan membership data: an official rank, contribution counters
 * and times, an online flag, and a map of hire snapshots keyed by long. Tags 1 to 8 number this
 * class's own members, so a new field needs an unused number, and reusing an old one would misread
 * data written earlier.
 */
using ProtoBuf;
using System.Collections.Generic;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class MsgItemClanMember : MsgItemUserSnapshot
  {
    private EnumClanOfficial official;
    private long lastContributeTime;
    private int curContribute;
    private int hisContribute;
    private long lastLoginTime;
    private bool online;
    private int surplusContribute;

    [ProtoMember(1)]
    public EnumClanOfficial Official
    {
      get
      {
        return this.official;
      }
      set
      {
        this.official = value;
      }
    }

    /// <summary>
    /// LastContributeTime and LastLoginTime are plain longs; their unit and epoch are set by the
    /// code that fills them.
    /// </summary>
    [ProtoMember(2)]
    public long LastContributeTime
    {
      get
      {
        return this.lastContributeTime;
      }
      set
      {
        this.lastContributeTime = value;
      }
    }

    /// <summary>
    /// CurContriBute, HisContriBute and SurplusContriBute are independent ints on the wire, and
    /// nothing in this class keeps any relation between them.
    /// </summary>
    [ProtoMember(3)]
    public int CurContriBute
    {
      get
      {
        return this.curContribute;
      }
      set
      {
        this.curContribute = value;
      }
    }

    [ProtoMember(4)]
    public int HisContriBute
    {
      get
      {
        return this.hisContribute;
      }
      set
      {
        this.hisContribute = value;
      }
    }

    [ProtoMember(5)]
    public long LastLoginTime
    {
      get
      {
        return this.lastLoginTime;
      }
      set
      {
        this.lastLoginTime = value;
      }
    }

    /// <summary>
    /// False is the protobuf default, so an offline member has no bytes for this field and reads
    /// back as false.
    /// </summary>
    [ProtoMember(6)]
    public bool bOnline
    {
      get
      {
        return this.online;
      }
      set
      {
        this.online = value;
      }
    }

    [ProtoMember(7)]
    public int SurplusContriBute
    {
      get
      {
        return this.surplusContribute;
      }
      set
      {
        this.surplusContribute = value;
      }
    }

    private Dictionary<long, MsgItemCardSnapshotHire> itemsHire;

    [ProtoMember(8)]
    public Dictionary<long, MsgItemCardSnapshotHire> ItemsHire
    {
      get
      {
        return this.itemsHire;
      }
      set
      {
        this.itemsHire = value;
      }
    }

    /// <summary>
    /// Creating ItemsHire here means a new member never starts with a null map, and an empty map
    /// adds no bytes.
    /// </summary>
    public MsgItemClanMember()
    {
      this.ItemsHire = new Dictionary<long, MsgItemCardSnapshotHire>();
    }
  }
}
