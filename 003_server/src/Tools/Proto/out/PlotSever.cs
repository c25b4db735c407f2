/*
 * Declares message contracts that protobuf-net serializes by the ProtoMember numbers, not by
 * property or Name values, so each number must match what the other side of the connection
 * expects. The types hold data only and nest: SFormation carries a Formation and a FormationExtra,
 * a Formation carries Troop entries, and SEmperorInfo carries an EmperorInfo. Every property is a
 * plain get/set over a backing field with no checks.
 */
namespace GameServer.Proto.Protocol
{
  [global::ProtoBuf.ProtoContract()]
  public class CSetHero
  {
    private long _HeroId;
    /// <summary>
    /// IsRequired makes protobuf-net write the field even when it holds its default, so a HeroId of
    /// 0 is still sent rather than dropped.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public long HeroId
    {
      get { return _HeroId; }
      set { _HeroId = value; }
    }
    private int _PositionId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public int PositionId
    {
      get { return _PositionId; }
      set { _PositionId = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class CStartStageBattle
  {
    private long _FriendRoleId;
    /// <summary>
    /// All three fields are required, so each is always written; a FriendRoleId of 0 is sent the
    /// same as any other value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public long FriendRoleId
    {
      get { return _FriendRoleId; }
      set { _FriendRoleId = value; }
    }
    private int _StageId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public int StageId
    {
      get { return _StageId; }
      set { _StageId = value; }
    }
    private long _UserId;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public long UserId
    {
      get { return _UserId; }
      set { _UserId = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class KeepAlive
  {
    private int _Time;
    /// <summary>
    /// Time is sent even when 0, because the field is required.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public int Time
    {
      get { return _Time; }
      set { _Time = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class SAllHeroes
  {
    /// <summary>
    /// No initial list here. protobuf-net writes an empty list as no entries at all. On the
    /// receiving side Heroes therefore stays null when no heroes were sent, and readers must check
    /// for null.
    /// </summary>
    private global::System.Collections.Generic.List<Hero> _Heroes;
    [global::ProtoBuf.ProtoMember(1, Name = @"Heroes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Hero> Heroes
    {
      get { return _Heroes; }
      set { _Heroes = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class SChapterInfo
  {
    /// <summary>
    /// The list is created up front and deserialization appends into it. A message with no Info
    /// entries therefore yields an empty list, not null.
    /// </summary>
    private global::System.Collections.Generic.List<ChapterInfo> _Info = new global::System.Collections.Generic.List<ChapterInfo>();
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ChapterInfo> Info
    {
      get { return _Info; }
      set { _Info = value; }
    }

    /// <summary>
    /// Same up-front creation as Info, so DifficultChapter is never null after deserialization
    /// unless it is set to null.
    /// </summary>
    private global::System.Collections.Generic.List<ChapterInfo> _DifficultChapter = new global::System.Collections.Generic.List<ChapterInfo>();
    [global::ProtoBuf.ProtoMember(2, Name = @"DifficultChapter", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ChapterInfo> DifficultChapter
    {
      get { return _DifficultChapter; }
      set { _DifficultChapter = value; }
    }

    /// <summary>
    /// protobuf-net writes a Dictionary as repeated key/value entries. The field is not
    /// initialized, so it stays null when none arrive.
    /// </summary>
    private global::System.Collections.Generic.Dictionary<int, int> _ZhanYiProgress;
    [global::ProtoBuf.ProtoMember(3, Name = @"ZhanYiProgress")]
    public global::System.Collections.Generic.Dictionary<int, int> ZhanYiProgress
    {
      get { return _ZhanYiProgress; }
      set { _ZhanYiProgress = value; }
    }

  }

  [global::ProtoBuf.ProtoContract()]
  public class SCommonError
  {
    private int _ErrorCode;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public int ErrorCode
    {
      get { return _ErrorCode; }
      set { _ErrorCode = value; }
    }
    private string _ErrorInfo;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string ErrorInfo
    {
      get { return _ErrorInfo; }
      set { _ErrorInfo = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class SEmperorInfo
  {
    private EmperorInfo _Info;
    /// <summary>
    /// With IsRequired false, protobuf-net skips default values on write. A null Info is simply
    /// absent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public EmperorInfo Info
    {
      get { return _Info; }
      set { _Info = value; }
    }
    private int _Avatar;
    /// <summary>
    /// An Avatar of 0 is not written. The reader then also sees 0, so "unset" and 0 cannot be told
    /// apart.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Avatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int Avatar
    {
      get { return _Avatar; }
      set { _Avatar = value; }
    }
    private global::System.Collections.Generic.List<int> _AllAvatar;
    [global::ProtoBuf.ProtoMember(3, Name = @"AllAvatar")]
    public global::System.Collections.Generic.List<int> AllAvatar
    {
      get { return _AllAvatar; }
      set { _AllAvatar = value; }
    }

    private bool _IsShowFormation;
    /// <summary>
    /// Both bool flags are skipped when false. A missing flag reads back as false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"IsShowFormation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsShowFormation
    {
      get { return _IsShowFormation; }
      set { _IsShowFormation = value; }
    }
    private bool _IsAllowChallenge;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"IsAllowChallenge", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsAllowChallenge
    {
      get { return _IsAllowChallenge; }
      set { _IsAllowChallenge = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class EmperorInfo
  {
    /// <summary>
    /// The array is built during deserialization and stays null when no values were sent.
    /// </summary>
    private int[] _Propertys;
    [global::ProtoBuf.ProtoMember(1, Name = @"Propertys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int[] Propertys
    {
      get { return _Propertys; }
      set { _Propertys = value; }
    }

  }

  [global::ProtoBuf.ProtoContract()]
  public class SFormation
  {
    /// <summary>
    /// Created at construction, so a new SFormation already has a non-null Formation and Extra even
    /// if neither field is on the wire.
    /// </summary>
    private Formation _Formation = new Formation();
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Formation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Formation Formation
    {
      get { return _Formation; }
      set { _Formation = value; }
    }
    private FormationExtra _Extra = new FormationExtra();
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Extra", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public FormationExtra Extra
    {
      get { return _Extra; }
      set { _Extra = value; }
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class Formation
  {
    /// <summary>
    /// Created at construction and filled by appending during deserialization. An empty formation
    /// reads back as an empty list rather than null.
    /// </summary>
    private global::System.Collections.Generic.List<Troop> _Troops = new global::System.Collections.Generic.List<Troop>();
    [global::ProtoBuf.ProtoMember(1, Name = @"Troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Troop> Troops
    {
      get { return _Troops; }
      set { _Troops = value; }
    }

  }

}
