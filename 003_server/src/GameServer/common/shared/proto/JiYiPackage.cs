/*
 * protobuf-net messages for the JiYi feature. CJiYiData asks for data by RoleId, and the server
 * answers with SJiYiData, a map from EnumJiYiType to level. CJiYiUpgrade asks for an upgrade by
 * JiYiId. SJiYiUpgrade reports whether it succeeded, together with the ID, the new level and the
 * type.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace GameServer.Proto.Protocol.JiYiSuo
{
    [ProtoContract]
    public class SJiYiData
    {
        public SJiYiData()
        {
            // Creating the map here means a message with no entries still yields an empty
            // dictionary rather than null.
            TechLevels = new Dictionary<EnumJiYiType, int>();
        }

        Dictionary<EnumJiYiType, int> _TechLevels;
        [ProtoMember(1, IsRequired = false, Name = @"TechLevels", DataFormat = DataFormat.Default)]
        public Dictionary<EnumJiYiType, int> TechLevels
        {
            get { return _TechLevels; }
            set { _TechLevels = value; }
        }
    }

    [ProtoContract]
    public class SJiYiUpgrade
    {
        private bool _ActionResult;
        /// <summary>
        /// Optional and false by default, so a failed result sends nothing on the wire and reads
        /// back as false.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"ActionResult", DataFormat = DataFormat.Default)]
        public bool ActionResult
        {
            get { return _ActionResult; }
            set { _ActionResult = value; }
        }

        private int _JiYiId;
        [ProtoMember(2, IsRequired = false, Name = @"JiYiId", DataFormat = DataFormat.TwosComplement)]
        public int JiYiId
        {
            get { return _JiYiId; }
            set { _JiYiId = value; }
        }

        private int _CurrentLv;
        [ProtoMember(3, IsRequired = false, Name = @"CurrentLv", DataFormat = DataFormat.TwosComplement)]
        public int CurrentLv
        {
            get { return _CurrentLv; }
            set { _CurrentLv = value; }
        }

        private EnumJiYiType _JiYiType;
        /// <summary>
        /// The enum is written as a two's-complement varint of its underlying value.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"JiYiType", DataFormat = DataFormat.TwosComplement)]
        public EnumJiYiType JiYiType
        {
            get { return _JiYiType; }
            set { _JiYiType = value; }
        }

    }
}

namespace GameServer.Proto.Protocol.JiYiSuo
{
    [ProtoContract]
    public class CJiYiData
    {
        /// <summary>
        /// Uses protobuf-net defaults: field 1, optional, varint encoding.
        /// </summary>
        [ProtoMember(1)]
        public long RoleId { get; set; }
    }

    //JiYiId = 10000 + 类型*100 + 目标等级
    [ProtoContract]
    public class CJiYiUpgrade
    {
        /// <summary>
        /// Following the formula above, type 3 with target level 5 gives 10000 + 300 + 5 = 10305.
        /// </summary>
        [ProtoMember(1)]
        public int JiYiId { get; set; }
    }
}
