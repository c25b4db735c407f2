/*
 * Declares two protobuf-net contracts, CChangeSex and SChangeSex, with the same shape: each
 * carries one bool, NewSex, as field 1.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol
{
    [global::ProtoBuf.ProtoContract(Name = @"CChangeSex")]
    public class CChangeSex
    {
        public CChangeSex()
        {
        }

        private bool _NewSex;
        /// <summary>
        /// The field is optional, so a message without field 1 deserializes with NewSex false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"NewSex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool NewSex
        {
            get { return _NewSex; }
            set { _NewSex = value; }
        }

    }

    [global::ProtoBuf.ProtoContract(Name = @"SChangeSex")]
    public class SChangeSex
    {
        public SChangeSex()
        {
        }

        private bool _NewSex;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"NewSex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool NewSex
        {
            get { return _NewSex; }
            set { _NewSex = value; }
        }

    }
}

#pragma warning restore 1591, 0612, 3021
