/*
 * Defines protobuf-net message contracts for two areas: a clan log response (SClanGetClanLog with
 * its MsgCLogInfo entries) and camp battle state. SCBAllData nests per-camp clan dictionaries, a
 * power list and stronghold entries. Each stronghold entry in turn holds its own list of per-camp
 * actor snapshot dictionaries, while SCBSelfData carries one actor's flat state. The numbers in
 * ProtoMember are the wire tags, so renumbering or reusing one breaks compatibility with peers
 * built against the old numbering. Constructors pre-create collections so a received message whose
 * repeated field was empty still has an empty collection rather than null.
 */
using pback = ProtoBuf;

namespace GameServer.Proto.Protocol
{

    [pback::ProtoContract()]
    public class SClanGetClanLog
    {
        /// <summary>
        /// protobuf-net runs this parameterless constructor when deserializing, so received log
        /// entries are appended into the list created here.
        /// </summary>
        public SClanGetClanLog()
        {
            this.logs = new System.Collections.Generic.List<MsgCLogInfo>();
        }

        /// <summary>
        /// Starts false. A default value is not written to the wire, so an unset and an explicit
        /// false look the same to the receiver.
        /// </summary>
        private bool _bSuccess = default(bool);
        [pback::ProtoMember(1)]
        public bool bSuccess
        {
            get
            {
                return this._bSuccess;
            }
            set
            {
                _bSuccess = value;
            }
        }

        /// <summary>
        /// Copied as a plain long with no unit conversion. Its meaning comes from whichever code
        /// fills it.
        /// </summary>
        private long _LastLogTime = default(long);
        [pback::ProtoMember(2)]
        public long LastLogTime
        {
            get
            {
                return this._LastLogTime;
            }
            set
            {
                _LastLogTime = value;
            }
        }

        /// <summary>
        /// Has no field initializer and relies on the constructor. The public setter can still
        /// replace it with null afterwards.
        /// </summary>
        private System.Collections.Generic.List<MsgCLogInfo> _logs;

        /// <summary>
        /// Repeated field with tag 3. Element order in the list is kept on the wire.
        /// </summary>
        [pback::ProtoMember(3)]
        public System.Collections.Generic.List<MsgCLogInfo> logs
        {
            get
            {
                return this._logs;
            }
            set
            {
                _logs = value;
            }
        }
    }

    [pback::ProtoContract()]
    public class MsgCLogInfo
    {
        /// <summary>
        /// Needed so protobuf-net can create instances while deserializing. It leaves TimeWrite at
        /// 0 and Item null.
        /// </summary>
        public MsgCLogInfo() { }

        /// <summary>
        /// Stores the caller's time unchanged. Use this overload when the timestamp must match a
        /// value recorded elsewhere.
        /// </summary>
        public MsgCLogInfo(long time, string strLog)
        {
            TimeWrite = time;
            Item = strLog;
        }

        public MsgCLogInfo(string strLog)
        {
            // DateTime.Now.Ticks is local wall-clock time in 100-nanosecond steps since year 1, so
            // one second adds 10,000,000. Values from this overload are therefore only comparable
            // with other tick values.
            TimeWrite = System.DateTime.Now.Ticks;
            Item = strLog;
        }

        private long _TimeWrite = default(long);
        [pback::ProtoMember(1)]
        public long TimeWrite
        {
            get
            {
                return this._TimeWrite;
            }
            set
            {
                _TimeWrite = value;
            }
        }

        /// <summary>
        /// Stays null unless set. protobuf-net does not write a null string, so the receiver also
        /// sees null.
        /// </summary>
        private string _Item;
        [pback::ProtoMember(2)]
        public string Item
        {
            get
            {
                return this._Item;
            }
            set
            {
                _Item = value;
            }
        }
    }
    [pback::ProtoContract()]
    public class MsgCampActorSnapshotList
    {
        public MsgCampActorSnapshotList()
        {
            // The map is sent as repeated key/value pairs keyed by a long. Pre-creating it lets
            // deserialization add entries into an existing dictionary.
            this.Items = new System.Collections.Generic.Dictionary<long, MsgItemUserSnapshot>();
        }

        private System.Collections.Generic.Dictionary<long, MsgItemUserSnapshot> _Items;

        [pback::ProtoMember(1)]
        public System.Collections.Generic.Dictionary<long, MsgItemUserSnapshot> Items
        {
            get
            {
                return this._Items;
            }
            set
            {
                _Items = value;
            }
        }
    }

    [pback::ProtoContract()]
    public class MsgItemCBStronghold
    {
        public MsgItemCBStronghold()
        {
            // Both lists are created empty here and filled by the caller or by deserialization.
            // Nothing in this class keeps lstPower and ItemsCamp the same length.
            this.lstPower = new System.Collections.Generic.List<long>();
            this.ItemsCamp = new System.Collections.Generic.List<MsgCampActorSnapshotList>();
        }

        /// <summary>
        /// Not initialized, so a new instance starts at the enum's zero value until it is assigned.
        /// </summary>
        private GameServer.Proto.Public.EnumCBCamp _eCamp;

        [pback::ProtoMember(1)]
        public GameServer.Proto.Public.EnumCBCamp eCamp
        {
            get
            {
                return this._eCamp;
            }
            set
            {
                _eCamp = value;
            }
        }

        private System.Collections.Generic.List<long> _lstPower;

        [pback::ProtoMember(2)]
        public System.Collections.Generic.List<long> lstPower
        {
            get
            {
                return this._lstPower;
            }
            set
            {
                _lstPower = value;
            }
        }

        /// <summary>
        /// Each element is a separate per-camp dictionary of actor snapshots. Position in this list
        /// is the only link between an element and anything else.
        /// </summary>
        private System.Collections.Generic.List<MsgCampActorSnapshotList> _ItemsCamp;

        [pback::ProtoMember(3)]
        public System.Collections.Generic.List<MsgCampActorSnapshotList> ItemsCamp
        {
            get
            {
                return this._ItemsCamp;
            }
            set
            {
                _ItemsCamp = value;
            }
        }
    }

    /// <summary>
    /// Has no members, so it serializes to an empty body. It still needs ProtoContract to be
    /// accepted by the serializer.
    /// </summary>
    [pback::ProtoContract()]
    public class CCBAllData
    {

    }

    /// <summary>
    /// Wrapper needed because protobuf-net cannot send a list of dictionaries directly. SCBAllData
    /// keeps a list of these instead.
    /// </summary>
    [pback::ProtoContract()]
    public class MsgCampClanList
    {

        public MsgCampClanList()
        {
            this.Items = new System.Collections.Generic.Dictionary<long, SClanSnapshot>();
        }

        private System.Collections.Generic.Dictionary<long, SClanSnapshot> _Items;

        [pback::ProtoMember(1)]
        public System.Collections.Generic.Dictionary<long, SClanSnapshot> Items
        {
            get
            {
                return this._Items;
            }
            set
            {
                _Items = value;
            }
        }
    }

    [pback::ProtoContract()]
    public class SCBAllData
    {
        public SCBAllData()
        {
            this.itemsClan = new System.Collections.Generic.List<MsgCampClanList>();
            this.itemsPower = new System.Collections.Generic.List<long>();

            // CBSHCount only reserves capacity: the list still has Count 0 until items are added.
            // A negative constant would make this constructor throw ArgumentOutOfRangeException.
            this.itemsStronghold = new System.Collections.Generic.List<MsgItemCBStronghold>
                    (cfg.Consts.CBSHCount);
        }

        /// <summary>
        /// Zero is both the default and what the receiver sees when no ID was set.
        /// </summary>
        private long _BattleID = default(long);
        [pback::ProtoMember(1)]
        public long BattleID
        {
            get
            {
                return this._BattleID;
            }
            set
            {
                _BattleID = value;
            }
        }

        private GameServer.Proto.Public.EnumCBState _eState;

        [pback::ProtoMember(2)]
        public GameServer.Proto.Public.EnumCBState eState
        {
            get
            {
                return this._eState;
            }
            set
            {
                _eState = value;
            }
        }

        private System.Collections.Generic.List<MsgCampClanList> _itemsClan;

        /// <summary>
        /// Each element carries its own clan dictionary keyed by a long. The list order is
        /// preserved, but no code here ties an index to a camp value.
        /// </summary>
        [pback::ProtoMember(3)]
        public System.Collections.Generic.List<MsgCampClanList> itemsClan
        {
            get
            {
                return this._itemsClan;
            }
            set
            {
                _itemsClan = value;
            }
        }

        private System.Collections.Generic.List<long> _itemsPower;

        /// <summary>
        /// Repeated long values with tag 4, kept separate from itemsClan. The two lists are not
        /// forced to line up.
        /// </summary>
        [pback::ProtoMember(4)]
        public System.Collections.Generic.List<long> itemsPower
        {
            get
            {
                return this._itemsPower;
            }
            set
            {
                _itemsPower = value;
            }
        }

        /// <summary>
        /// Deserialization appends to the list pre-sized in the constructor. Assigning a new list
        /// through the setter discards that reserved capacity.
        /// </summary>
        private System.Collections.Generic.List<MsgItemCBStronghold> _itemsStronghold;

        [pback::ProtoMember(5)]
        public System.Collections.Generic.List<MsgItemCBStronghold> itemsStronghold
        {
            get
            {
                return this._itemsStronghold;
            }
            set
            {
                _itemsStronghold = value;
            }
        }
    }

    [pback::ProtoContract()]
    public class SCBSelfData
    {
        /// <summary>
        /// Empty constructor: every field starts at its type's default, so all flags are false and
        /// all numbers 0.
        /// </summary>
        public SCBSelfData() { }

        private GameServer.Proto.Public.EnumCBActorState _eState;

        [pback::ProtoMember(1)]
        public GameServer.Proto.Public.EnumCBActorState eState
        {
            get
            {
                return this._eState;
            }
            set
            {
                _eState = value;
            }
        }

        /// <summary>
        /// Sent as a raw long. Whether it is ticks or another time unit depends on the code that
        /// sets it.
        /// </summary>
        private long _LastMove = default(long);
        [pback::ProtoMember(2)]
        public long LastMove
        {
            get
            {
                return this._LastMove;
            }
            set
            {
                _LastMove = value;
            }
        }

        private bool _bFastMove;

        [pback::ProtoMember(3)]
        public bool bFastMove
        {
            get
            {
                return this._bFastMove;
            }
            set
            {
                _bFastMove = value;
            }
        }

        /// <summary>
        /// Zero is the default and is not written. A receiver cannot tell an unset value from an
        /// explicit 0.
        /// </summary>
        private int _IDStronghold = default(int);
        [pback::ProtoMember(4)]
        public int IDStronghold
        {
            get
            {
                return this._IDStronghold;
            }
            set
            {
                _IDStronghold = value;
            }
        }

        private long _LastDieTime = default(long);
        [pback::ProtoMember(5)]
        public long LastDieTime
        {
            get
            {
                return this._LastDieTime;
            }
            set
            {
                _LastDieTime = value;
            }
        }

        /// <summary>
        /// Plain int with no range check here. Any clamping must happen where it is assigned.
        /// </summary>
        private int _TiredLevel = default(int);
        [pback::ProtoMember(6)]
        public int TiredLevel
        {
            get
            {
                return this._TiredLevel;
            }
            set
            {
                _TiredLevel = value;
            }
        }

        private bool _bPlay;

        [pback::ProtoMember(7)]
        public bool bPlay
        {
            get
            {
                return this._bPlay;
            }
            set
            {
                _bPlay = value;
            }
        }

        private int _TitleLevel = default(int);
        [pback::ProtoMember(8)]
        public int TitleLevel
        {
            get
            {
                return this._TitleLevel;
            }
            set
            {
                _TitleLevel = value;
            }
        }

        /// <summary>
        /// Plain int with no overflow guard in this class. Callers that add to it are responsible
        /// for staying within int range.
        /// </summary>
        private int _CBContribution = default(int);
        [pback::ProtoMember(9)]
        public int CBContribution
        {
            get
            {
                return this._CBContribution;
            }
            set
            {
                _CBContribution = value;
            }
        }
    }
}
