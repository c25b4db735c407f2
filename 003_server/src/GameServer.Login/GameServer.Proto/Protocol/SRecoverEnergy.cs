/*
 * Declares two protobuf-net contracts, CRecoverEnergy and SRecoverEnergy, each with a single byte
 * field named bPlaceholder at tag 1. No other data travels in these messages, so whatever the
 * receiver does is set off by the message type itself and not by its contents.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol
{

    [global::ProtoBuf.ProtoContract(Name=@"CRecoverEnergy")]
    public class CRecoverEnergy
    {
        public CRecoverEnergy()
        {
        }
        private byte _bPlaceholder;
        /// <summary>
        /// TwosComplement writes the byte as a plain varint: values 0–127 take one byte and 128–255
        /// take two. A message without field 1 reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"bPlaceholder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public byte bPlaceholder
        {
            get { return _bPlaceholder; }
            set { _bPlaceholder = value; }
        }

    }

    [global::ProtoBuf.ProtoContract(Name=@"SRecoverEnergy")]
    public class SRecoverEnergy
    {
        public SRecoverEnergy()
        {
        }
        private byte _bPlaceholder;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"bPlaceholder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public byte bPlaceholder
        {
            get { return _bPlaceholder; }
            set { _bPlaceholder = value; }
        }

    }
}

#pragma warning restore 1591, 0612, 3021
