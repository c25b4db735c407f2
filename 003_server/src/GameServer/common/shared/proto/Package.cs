/*
 * protobuf-net contracts for messages about heroes, equipment and role properties. SAddHero
 * carries one Hero and SUpdateRoleCards a list of them. SSetHero places a hero at a position and
 * formation slot, optionally naming the hero it replaces and the resulting Troop. SAllEquipments
 * pairs owned items with an int-to-int piece map. SUpdateRoleProperty batches changed properties
 * into one list per value type, each entry being a PropertyId with its value.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class SAddHero
    {
         /// <summary>
         /// A nested message; when null it is not written and deserializes as null.
         /// </summary>
         private Hero _Hero;
        [ProtoMember(1, IsRequired = false, Name = @"Hero", DataFormat = DataFormat.Default)]
        public Hero Hero
        {
            get { return _Hero; }
            set { _Hero = value; }
        }

    }

    [ProtoContract]
    public class SSetHero
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _HeroId;
        /// <summary>
        /// IsRequired = true makes protobuf-net write the field even when the value is 0.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"HeroId", DataFormat = DataFormat.TwosComplement)]
        public long HeroId
        {
            get { return _HeroId; }
            set { _HeroId = value; }
        }

        /// <summary>
        /// [1~12]
        /// </summary>
        private int _PositionId;
        /// <summary>
        /// The 1~12 range is not enforced here; any int is serialized as is.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"PositionId", DataFormat = DataFormat.TwosComplement)]
        public int PositionId
        {
            get { return _PositionId; }
            set { _PositionId = value; }
        }

        /// <summary>
        /// [1~4]
        /// </summary>
        private int _PositionBuZhen;
        /// <summary>
        /// Like PositionId, the 1~4 range is only documented, not checked.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"PositionBuZhen", DataFormat = DataFormat.TwosComplement)]
        public int PositionBuZhen
        {
            get { return _PositionBuZhen; }
            set { _PositionBuZhen = value; }
        }


        /// <summary>
        /// 被替换的HID
        /// </summary>
        private long _OriginalHeroId;
        /// <summary>
        /// Optional, so an ID of 0 is not written, and a missing ID cannot be told apart from 0.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"OriginalHeroId", DataFormat = DataFormat.TwosComplement)]
        public long OriginalHeroId
        {
            get { return _OriginalHeroId; }
            set { _OriginalHeroId = value; }
        }

        private Troop _NewTroop;
        /// <summary>
        /// Null leaves the field out of the message.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"NewTroop", DataFormat = DataFormat.Default)]
        public Troop NewTroop
        {
            get { return _NewTroop; }
            set { _NewTroop = value; }
        }

        /// <summary>
        /// 客户端上传
        /// </summary>
        private bool _bFirst;
        /// <summary>
        /// False is the default, so it is sent only when true.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"bFirst", DataFormat = DataFormat.Default)]
        public bool bFirst
        {
            get { return _bFirst; }
            set { _bFirst = value; }
        }

    }

    [ProtoContract]
    public class SUpdateRoleCards
    {
        private List<Hero> _Heroes;
        /// <summary>
        /// Written with fully qualified ProtoBuf names, but uses the same field settings as the
        /// other contracts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Heroes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Hero> Heroes
        {
            get { return _Heroes; }
            set { _Heroes = value; }
        }
    }


    /// <summary>
    /// 玩家拥有的装备信息
    /// </summary>
    [ProtoContract]
    public class SAllEquipments
    {
        private List<SItem> _Items;
        /// <summary>
        /// Optional repeated field of nested SItem messages.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Items", DataFormat = DataFormat.Default)]
        public List<SItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }


        private Dictionary<int, int> _EquipPieces;
        /// <summary>
        /// Sent as repeated key/value entries; what the keys and counts mean is set by the code
        /// that fills it.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"EquipPieces", DataFormat = DataFormat.Default)]
        public Dictionary<int, int> EquipPieces
        {
            get { return _EquipPieces; }
            set { _EquipPieces = value; }
        }

    }


    /// <summary>
    /// 通知客户端属性变化,通过判断该包中具体属性值
    /// </summary>
    [ProtoContract]
    public class SUpdateRoleProperty
    {
        /// <summary>
        /// Only this list is optional; the string, bool and long lists below are marked required.
        /// </summary>
        private List<PropertyInt> _ListInt;
        [ProtoMember(1, IsRequired = false, Name = @"ListInt", DataFormat = DataFormat.Default)]
        public List<PropertyInt> ListInt
        {
            get { return _ListInt; }
            set { _ListInt = value; }
        }

        private List<PropertyString> _ListString;
        /// <summary>
        /// Required like the next two lists, unlike ListInt above.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"ListString", DataFormat = DataFormat.Default)]
        public List<PropertyString> ListString
        {
            get { return _ListString; }
            set { _ListString = value; }
        }

        private List<PropertyBool> _ListBool;
        [ProtoMember(3, IsRequired = true, Name = @"ListBool", DataFormat = DataFormat.Default)]
        public List<PropertyBool> ListBool
        {
            get { return _ListBool; }
            set { _ListBool = value; }
        }

        private List<PropertyLong> _ListLong;
        [ProtoMember(4, IsRequired = true, Name = @"ListLong", DataFormat = DataFormat.Default)]
        public List<PropertyLong> ListLong
        {
            get { return _ListLong; }
            set { _ListLong = value; }
        }

    }

    //具体属性信息
    [ProtoContract]
    public class PropertyInt
    {
        private int _PropertyId;
        /// <summary>
        /// Optional here, so property 0 with value 0 sends an empty entry, while PropertyLong marks
        /// both fields required.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"PropertyId", DataFormat = DataFormat.TwosComplement)]
        public int PropertyId
        {
            get { return _PropertyId; }
            set { _PropertyId = value; }
        }


        private int _Value;
        /// <summary>
        /// A negative int still takes 10 bytes as a two's-complement varint, because it is
        /// sign-extended to 64 bits.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"Value", DataFormat = DataFormat.TwosComplement)]
        public int Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    [ProtoContract]
    public class PropertyLong
    {
        private int _PropertyId;
        [ProtoMember(1, IsRequired = true, Name = @"PropertyId", DataFormat = DataFormat.TwosComplement)]
        public int PropertyId
        {
            get { return _PropertyId; }
            set { _PropertyId = value; }
        }


        private long _Value;
        /// <summary>
        /// A negative long such as -1 also encodes as 10 bytes; small positive values take 1 to 2
        /// bytes.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"Value", DataFormat = DataFormat.TwosComplement)]
        public long Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

}
