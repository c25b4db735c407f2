/*
 * Protobuf-net message contracts for a loot battlefield and for clan logs, where names starting
 * with C mark client requests and names starting with S mark server replies. Most requests pair
 * with a reply of the same suffix: joining a camp, reading a stronghold, moving between
 * strongholds and reviving. The other S messages carry only server data: state, camp, title and
 * battle-start changes. None of the classes hold logic.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;
using MsgCLogInfo = GameServer.Proto.Protocol.MsgCLogInfo;
using MsgItemUserSnapshot = GameServer.Proto.Protocol.MsgItemUserSnapshot;

namespace GameServer.Proto.Protocol
{
    //战利品战场
    [ProtoContract]
    public class SCBStateChange
    {
        /// <summary>
        /// The ProtoMember numbers, not the property names, identify fields on the wire, so
        /// renumbering a member breaks compatibility with peers built on the old numbers, while
        /// renaming it does not.
        /// </summary>
        [ProtoMember(1)]
        public long BattleID { get; set; }

        [ProtoMember(2)]
        public EnumCBState eState { get; set; }
    }

    [ProtoContract]
    public class CCBJoin
    {
        [ProtoMember(1)]
        public EnumCBCamp eCamp { get; set; }
    }

    [ProtoContract]
    public class SCBJoin
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long CBLastBattleID { get; set; }

        [ProtoMember(3)]
        public EnumCBCamp eCamp { get; set; }
    }

    [ProtoContract]
    public class CCBGetStrongholdData
    {
        [ProtoMember(1)]
        public EnumCBCamp eCamp { get; set; }
    }

    [ProtoContract]
    public class SCBGetStrongholdData
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int IDStronghold { get; set; }

        [ProtoMember(3)]
        public EnumCBCamp eCamp { get; set; }

        /// <summary>
        /// Protobuf-net encodes this dictionary as repeated key/value entries; since no constructor
        /// sets it, it stays null after deserializing a message that carries no entries.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<long, MsgItemUserSnapshot> Items { get; set; }
    }

    [ProtoContract]
    public class CCBMove
    {
        [ProtoMember(1)]
        public int IDStronghold { get; set; }

        [ProtoMember(2)]
        public bool bCost { get; set; }
    }

    [ProtoContract]
    public class SCBMove
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int IDStrongholdSour { get; set; }

        [ProtoMember(3)]
        public int IDStrongholdTarget { get; set; }
    }

    [ProtoContract]
    public class CCBRevive
    {
        [ProtoMember(1)]
        public bool bCost { get; set; }
    }

    [ProtoContract]
    public class SCBRevive
    {
        [ProtoMember(2)]
        public bool bSuccess { get; set; }
    }

    [ProtoContract]
    public class SCBStrongholdCamp
    {
        [ProtoMember(1)]
        public int IDStronghold { get; set; }

        [ProtoMember(2)]
        public EnumCBCamp eCamp { get; set; }
    }

    [ProtoContract]
    public class SCBTitleChange
    {
        [ProtoMember(1)]
        public int IDRank { get; set; }
    }

    [ProtoContract]
    public class SCBBtStartResult
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int IDStronghold { get; set; }

        [ProtoMember(3)]
        public long IDTarget { get; set; }
    }

    //公会日志
    [ProtoContract]
    public class CCBGetClanLog
    {
        [ProtoMember(1)]
        public long LastLogTime { get; set; }
    }

    [ProtoContract]
    public class SCBGetClanLog
    {
        /// <summary>
        /// Setting logs here means a deserialized reply with no log entries still yields an empty
        /// list instead of null, because protobuf-net runs this constructor before filling fields.
        /// </summary>
        public SCBGetClanLog()
        {
            logs = new List<MsgCLogInfo>();
        }

        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long LastLogTime { get; set; }

        [ProtoMember(3)]
        public List<MsgCLogInfo> logs { get; set; }
    }
}
