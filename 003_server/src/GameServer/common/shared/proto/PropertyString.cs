/*
 * Pairs an int property id with a string value. The second type pairs the same kind of id with a
 * bool value, giving one property entry per object.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class PropertyString
    {
        [ProtoMember(1)]
        public int PropertyId { get; set; }

        [ProtoMember(2)]
        public string Value { get; set; }
    }

    [ProtoContract]
    public class PropertyBool
    {
        [ProtoMember(1)]
        public int PropertyId { get; set; }

        [ProtoMember(2)]
        public bool Value { get; set; }
    }
}
