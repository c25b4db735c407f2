/*
 * Holds a single bool reply as field 1; IsRequired makes protobuf-net write it even when false, so
 * an explicit false reaches the receiver.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SAddFriend
    {
        bool result;
        [ProtoMember(1, IsRequired = true)]
        public bool Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
    }
}
